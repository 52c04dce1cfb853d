/*
 * Destroys this GameObject in the first LateUpdate where no listed object still has a live
 * particle system.
 */
using UnityEngine;

/// <summary>
/// 粒子特效的控制器，当多个粒子在同一个效果中播放完成后，销毁掉此效果
/// </summary>
public class ParticleItem : MonoBehaviour
{
    public GameObject[] particleList;

    void LateUpdate()
    {
        //迭代所有粒子
        bool needDestroy = true;
        foreach (var particle in particleList)
        {
            if (particle != null)
            {
                // An entry without a ParticleSystem counts as still playing and blocks
                // destruction; null entries are skipped.
                if (particle.particleSystem == null || particle.particleSystem.IsAlive()) 
                {
                    needDestroy = false;
                }
            }
           
        }
        //如果粒子都播放完了，销毁父对象
        if (needDestroy)
        {
            Destroy(gameObject);
        }
    }
}
