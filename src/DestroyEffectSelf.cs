/*
 * Destroys its own GameObject m_DestroyTime seconds after Start runs.
 */
using UnityEngine;
/// <summary>
/// 破坏战场动画销毁脚本
/// </summary>
public class DestroyEffectSelf : MonoBehaviour 
{
    public float m_DestroyTime; //销毁时间
	void Start () 
    {
        Destroy(gameObject, m_DestroyTime);
	}
    void Update()
    {
	
	}
}
