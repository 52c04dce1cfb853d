/*
 * Draws up to six fading impact points on a shield's material. Each hit stores a point in the
 * mesh's local space with an alpha in w, and every frame the alphas decay toward zero and are sent
 * to shader properties _Pos_0 to _Pos_5. Continuous mode makes a hit at continuousModePlayTrans
 * every playInterval seconds. In PlayOnce mode a hit comes from PlayEffectOnce or a collision, the
 * object follows the given target, and after playInterval it deactivates itself, with OnDisable
 * resetting the timers and flags.
 */
using UnityEngine;

[AddComponentMenu("Forge3D/Force Field/Force Field")]
public class Forcefield_Mobile : MonoBehaviour
{
    [HideInInspector]
    public bool bStartNextOncePlay = true;
    private int interpolators = 6;
    public float DecaySpeed = 2f;
    public float ReactSpeed = 0.1f;
    public PlayMode ePlayMode;
    public float playInterval = 3f;
    private bool bStartContPlay = true;
    private bool bCanStartUpdate = false;
    void OnDisable()
    {
        passedPlayTime = 0f;
        bStartContPlay = true;
        bStartNextOncePlay = true;
    }

    float passedPlayTime = 0f;
    public Transform continuousModePlayTrans;
    private Material mat;
    private MeshFilter mesh;
    private int[] shaderPropsID;
    private Vector4[] shaderProps;
    private int curProp = 0;
    public GameObject shield;
    void Start()
    {
        // renderer.material gives this renderer its own material instance, so the vectors set here
        // do not change other objects that share the material.
        mat = shield.renderer.material;
        mesh = shield.GetComponent<MeshFilter>();

        shaderPropsID = new int[interpolators];
        for (int i = 0; i < interpolators; i++)
            shaderPropsID[i] = Shader.PropertyToID("_Pos_" + i);

        shaderProps = new Vector4[interpolators];
        bCanStartUpdate = true;
    }

    //碰撞检测开关
    public bool CollisionEnter = false;

    //直接拿表现内容的碰撞盒来做技能效果的碰撞盒，现在我们放一个shield。让它跟随技能表现
    public void PlayEffectOnce(GameObject _shieldPostionSyncTo)
    {
        if (!bCanStartUpdate)
        {
            return;
        }

        //只有play once模型才接受他
        if (ePlayMode != PlayMode.PlayOnce)
        {
            return;
        }

        // Only the follow target comes from the caller; the hit itself is placed at
        // continuousModePlayTrans. Unlike collisions, this call does not check bStartNextOncePlay.
        shieldPostionSyncTo = _shieldPostionSyncTo;

        OnHit(continuousModePlayTrans.position, 1.0f);
        bStartNextOncePlay = false;
    }

    //策划直接拖碰撞模式的碰撞盒来做碰撞了，like玩法规划中：护盾碰撞效果来实现
    void OnCollisionEnter(Collision collisionInfo)
    {
        if (!bCanStartUpdate)
        {
            return;
        }

        if (ePlayMode != PlayMode.PlayOnce)
        {
            return;
        }

        if (!bStartNextOncePlay)
        {
            return;
        }

        if (CollisionEnter)
        {
            foreach (ContactPoint contact in collisionInfo.contacts)//在此帧每次碰到contacts都会触发一次
                OnHit(contact.point, 1.0f);
        }

        // The flag is cleared even when CollisionEnter is false, so later collisions add nothing
        // until Update sets it again after playInterval.
        bStartNextOncePlay = false;
    }

    private GameObject shieldPostionSyncTo = null;
    void Update()
    {
        if (!bCanStartUpdate)
        {
            return;
        }

        if (ePlayMode == PlayMode.Continuous)
        {
            if (bStartContPlay)
            {
                OnHit(continuousModePlayTrans.position, 1.0f);
                bStartContPlay = false;
            }

            if (passedPlayTime > playInterval)
            {
                passedPlayTime = 0;
                bStartContPlay = true;
            }
        }
        else if (ePlayMode == PlayMode.PlayOnce)
        {
            //这种情况下，跟随，直到自己播放结束
            if (shieldPostionSyncTo != null)
            {
                this.transform.position = shieldPostionSyncTo.transform.position;
            }

            // The timer counts from when Update starts running, not from the hit; deactivating
            // here also runs OnDisable.
            if (passedPlayTime > playInterval)
            {
                passedPlayTime = 0;
                bStartNextOncePlay = true;
                this.gameObject.SetActive(false);
            }
        }

        passedPlayTime += Time.deltaTime;
        FadeMask();

    }

    public void OnHit(Vector3 hitPoint, float hitAlpha = 1.0f)
    {
        Vector4 newImpact = mesh.transform.InverseTransformPoint(hitPoint);
        newImpact.w = Mathf.Clamp(hitAlpha, 0f, 1f);
        shaderProps[curProp] = newImpact;
        // Slots are reused in a ring, so the seventh hit overwrites slot 0, the oldest.
        curProp++;

        if (curProp == interpolators) curProp = 0;
    }

    private void FadeMask()
    {
        for (int i = 0; i < interpolators; i++)
        {
            Vector4 shader = shaderProps[i];
            shader.w = 0f;

            // Lerping toward the same point with w = 0 scales w by 1 - deltaTime * DecaySpeed,
            // clamped at 0. With DecaySpeed 2 at 60 fps, each frame keeps about 97% of the alpha.
            shaderProps[i] = Vector4.Lerp(shaderProps[i], shader, Time.deltaTime * DecaySpeed);
            mat.SetVector(shaderPropsID[i], shaderProps[i]);
        }
    }

    public enum PlayMode
    {
        PlayOnce,
        Continuous,
    };
}
