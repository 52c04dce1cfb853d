/*
 * Makes the unit vanish and reappear elsewhere. OnEnable spawns the disappear effect at the effect
 * point and hides the model. Once m_DisappeareTime has passed, Update moves the object to
 * m_Transform, shows the model, reports Done and spawns the tracer effect. Without a disappear
 * effect the model is never hidden and this behaviour sends no Done itself.
 */
using UnityEngine;
public class BehaviorTracerSmart : AIBehaviorSmart
{
    public float m_DisappeareTime;      //消失多长时间
    public float m_DisappeareAccTime;   //消失计时
    public Transform m_Transform;       //消失后出现位置
    public Transform m_EffectPoint;     //使用特效的位置
    public GameObject m_Model;          //模型
    public GameObject m_DisappeareEffect;   //消失特效
    public GameObject m_TracerEffect;       //闪现特效
    public bool m_IsDisappeare;             //是否消失

    public BehaviorTracerSmart(Animator animator_,
                                   AIControllerSmart aiController_,
                                   AICharacterAttributeSmart aiCharacterAttribute_,
                                   GameObject gameObject_)
        : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
    }

    public override void InitCustomizedParam(GameObject model_, Transform transform_, Transform effectPoint_, GameObject disappeareEffect_, GameObject tracerEffect_, float disappeareTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {
        m_Model = model_;
        m_Transform = transform_;
        m_EffectPoint = effectPoint_;
        m_DisappeareEffect = disappeareEffect_;
        m_TracerEffect = tracerEffect_;
        m_DisappeareTime = disappeareTime_;
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        m_DisappeareAccTime = 0.0f;
        // The whole vanish cycle depends on a disappear effect being assigned, because
        // m_IsDisappeare is set to true only here.
        if (m_DisappeareEffect != null)
        {
            m_IsDisappeare = true;
            GameObject tempObj = Instantiate(m_DisappeareEffect, m_EffectPoint.position, Quaternion.identity) as GameObject;
            m_Model.SetActive(false);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Flag and timer are reset so a later enable starts a fresh cycle.
        m_IsDisappeare = false;
        m_DisappeareAccTime = 0.0f;
    }

    public override void Update()
    {
        base.Update();
        if (bPaused)
        {
            return;
        }
        if (m_IsDisappeare)                                                 //先消失
        {
            // With m_DisappeareTime 1.0, the model stays hidden until the first frame whose
            // accumulated time reaches 1.0; the move, reveal and Done all happen in that frame.
            if (m_DisappeareAccTime >= m_DisappeareTime)                    //进入的是消失之后的状态(压在一帧中,只能这样)
            {
                gameObject.transform.position = m_Transform.position;       //替换位置
                if (m_DisappeareEffect != null)
                {
                    m_IsDisappeare = false;
                    m_DisappeareAccTime = 0.0f;
                    m_Model.SetActive(true);                                //出现
                    // Done is sent before the tracer effect spawns, and the effect uses
                    // m_EffectPoint as it stands after the move.
                    aiController.OnTrigger(BehaviorTriggerType.Done);       //消失结束
                    GameObject effectTemp = Instantiate(m_TracerEffect, m_EffectPoint.position, Quaternion.identity) as GameObject;
                }
            }
            else
            {
                m_DisappeareAccTime += Time.deltaTime;
            }
        }
    }
}
