/*
 * Drives a shield hit effect: OnHit stores a hit point in the shield mesh's local space with an
 * alpha in w, and FadeMask eases that alpha toward zero and writes it to the shader property
 * _Pos_0. In Continuous mode, Update places a hit at continuousModePlayTrans and, in Spanning
 * mode, repeats it every playInterval seconds. In PlayOnce mode, PlayEffectOnce places a hit,
 * Update deactivates the GameObject after playInterval, and OnDisable then resets the timer and
 * flags. Start must run before any hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponQualityCapsule : MonoBehaviour
{

    public enum PlayMode
    {
        PlayOnce,
        Continuous,
    }
    public enum EffectMode
    {
        Streaming,
        Spanning,
    }


    //品质改变脚本
    public List<Material> qualityMatList;
    public PlayMode ePlayMode;
    public EffectMode eEffectMode;

    public float playInterval = 3f;
    private bool bCanStartUpdate = false;
    private bool bStartContPlay = true;
    [HideInInspector]
    public bool bStartNextOncePlay = true;
    private float passedPlayTime = 0f;
    public Transform continuousModePlayTrans;




    private Material mat;
    private MeshFilter mesh;
    private int[] shaderPropsID;
    private Vector4[] shaderProps;
    private int interpolators = 1;
    private int curProp = 0;
    public float DecaySpeed = 2.0f;
    public float ReactSpeed = 0.1f;
    public GameObject shield;

    void OnDisable()
    {
        passedPlayTime = 0f;
        bStartContPlay = true;
        bStartNextOncePlay = true;
    }

    void Start()
    {
        mat = shield.renderer.material;
        mesh = shield.GetComponent<MeshFilter>();
        shaderPropsID = new int[interpolators];
        for (int i = 0; i < interpolators; i++)
        {
            shaderPropsID[i] = Shader.PropertyToID("_Pos_" + i);
        }

        shaderProps = new Vector4[interpolators];
        bCanStartUpdate = true;
    }

    /// <summary>
    /// qualityLevel is 1-based, so level 1 uses qualityMatList[0]; mat is read back so FadeMask
    /// writes to the material now on the renderer.
    /// </summary>
    public void RefreshQualityMat(int qualityLevel)
    {
        shield.renderer.material = qualityMatList[qualityLevel - 1];
        mat = shield.renderer.material;
        shield.SetActive(true);
    }

    public void PlayEffectOnce()
    {
        if (!bCanStartUpdate)
            return;
        if (ePlayMode != PlayMode.PlayOnce)
            return;
        OnHit(continuousModePlayTrans.position);
        bStartNextOncePlay = false;
    }

    public void OnHit(Vector3 hitPoint, float hitAlpha = 1.0f)
    {
        // The world point is converted into the mesh's local space and the alpha is clamped to
        // 0..1, so a hitAlpha of 1.5 is stored as 1.
        Vector4 t = mesh.transform.InverseTransformPoint(hitPoint);
        t.w = Mathf.Clamp(hitAlpha, 0.0f, 1.0f);
        shaderProps[curProp] = t;
        if (curProp == interpolators) curProp = 0;
    }

    void FadeMask()
    {
        for (int i = 0; i < interpolators; i++)
        {
            Vector4 target = shaderProps[i];
            target.w = 0;
            // Each call moves w toward 0 by deltaTime * DecaySpeed of what remains: at 0.016 s and
            // DecaySpeed 2 that is 3.2%, while x, y and z stay unchanged.
            shaderProps[i] = Vector4.Lerp(shaderProps[i], target, Time.deltaTime * DecaySpeed);
            mat.SetVector(shaderPropsID[i], shaderProps[i]);
        }
    }

    void Update()
    {
        if (!bCanStartUpdate)
            return;
        if (ePlayMode == PlayMode.Continuous)
        {
            if (bStartContPlay)
            {
                OnHit(continuousModePlayTrans.position);
                // In Streaming mode, the fade is written only on this hit frame, whereas Spanning
                // fades every frame below.
                if (eEffectMode == EffectMode.Streaming)
                {
                    FadeMask();
                }
                bStartContPlay = false;
            }
            // Only Spanning re-arms the hit after playInterval; Streaming keeps its single hit
            // until OnDisable resets bStartContPlay.
            if(eEffectMode == EffectMode.Spanning && passedPlayTime > playInterval)
            {
                passedPlayTime = 0f;
                bStartContPlay = true;
            }
        }
        else
        {
            if (ePlayMode == PlayMode.PlayOnce)
            {
                if (passedPlayTime > playInterval)
                {
                    passedPlayTime = 0f;
                    bStartNextOncePlay = true;
                    gameObject.SetActive(false);
                }
            }
        }
        // Time is added after the checks, so each check compares against the total up to the
        // previous frame.
        passedPlayTime += Time.deltaTime;

        if (eEffectMode == EffectMode.Spanning)
        {
            FadeMask();
        }
    }
}
