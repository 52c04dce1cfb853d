/*
 * Pushes a shake offset into the player camera every frame. The offset is a sine and cosine wave
 * scaled by amplitude. It fades linearly over lifeTime and with the camera's distance out to
 * range, and is weighted by per-instance random factors chosen in Awake. The object destroys
 * itself when its life runs out, unless constant holds its age at zero.
 */
using System;
using UnityEngine;

public class Vibroseis : MonoBehaviour
{
    //震动范围
    public float range;
    //最大晃动幅值
    public float amplitude;
    //震动强度
    public float intensity;
    //生命时间
    public float lifeTime;
    //是否永久震动
    public bool constant;

    [HideInInspector]
    public PlayerCamera playerCamera;

    private Vector3 shakeExtent;
    private float curLifeTime;

    private float ShaderRandomX;
    private float ShaderRandomY;

    void Awake()
    {
        shakeExtent = Vector3.zero;
        // Each factor lies between -1 and 1 and stays fixed for this instance, giving each source
        // its own shake direction.
        ShaderRandomX = UnityEngine.Random.Range(-1f, 1f);
        ShaderRandomY = UnityEngine.Random.Range(-1f, 1f);
    }

    void Start()
    {
        if (playerCamera == null && PlayerController.Instance != null)
        {
            playerCamera = PlayerController.Instance.playerCamera;
        }
    }

    void OnEnable()
    {
        curLifeTime = 0f;
    }

    void OnDisable()
    {
    }
    
    void Update()
    {
        if (GameManager.isPause)
            return;

        if (!this.constant)
        {
            curLifeTime += Time.deltaTime;
        }

        // Destroy takes effect at the end of the frame, so this frame still adds its shake. With
        // constant set, only a lifeTime of 0 or less triggers it.
        if (curLifeTime >= lifeTime)
        {
            Destroy(this.gameObject);
        }

        //在生命周期内随时间衰减震动的强度
        float timeScale = 1;
        if (lifeTime > 0)
        {
            // With lifeTime 2, the shake is at 0.75 strength after 0.5 seconds.
            timeScale = 1 - (curLifeTime / lifeTime);
        }
        //根据震源范围控制震动的强度
        float rangeScale = 1f;
        float distance = 0f;
        if (playerCamera != null)
        {
            distance = Vector3.Distance(playerCamera.transform.position, transform.position);
        }
       
        if (range > 0)
        {
            // With range 10, a camera 4 units away gets 0.6; at or beyond 10 units it gets 0.
            rangeScale = 1f - Mathf.Clamp01(distance / range);
        }
        float ran1 = Mathf.Sin(Time.time * intensity) * amplitude * rangeScale * timeScale;
        float ran2 = Mathf.Cos(Time.time * intensity) * amplitude * rangeScale * timeScale;

        shakeExtent.Set(ran1 * ShaderRandomX, ran2 * ShaderRandomY, 0);

        if (playerCamera != null)
        {
            playerCamera.AddShake(shakeExtent);
        }
    }
}
