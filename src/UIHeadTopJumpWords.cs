/*
 * Floating text that moves away from its start position, fades and destroys its own object. Start
 * chooses the motion by game mode. In DestroyBattle the parent pops to double scale and back while
 * jumping to a random offset; otherwise it drifts 30 units up. In both modes a coroutine destroys
 * the object after 0.55 s.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UIHeadTopJumpWords : MonoBehaviour 
{
    /// <summary>
    /// Used as the fade length and as the rise time outside DestroyBattle. Both outlast the 0.55 s
    /// destroy, so those tweens are cut off before they finish.
    /// </summary>
    private const float mfSuspensionRemainTime = 1.3f;

    //控制的组件
    public GameObject parent;

    //文字描述
    [SerializeField]
    private UILabel jumpWords;

    public void Start()
    {

        UIHelper.SetWidgetTweenAlpha(gameObject, mfSuspensionRemainTime, 1, 0.5f, null);
        Vector3 bPlayerHeadTopPosition = parent.transform.localPosition;

        if (GameMode.CurGameMode == eGameMode.DestroyBattle)
        {
            UIHelper.SetWidgetTweenScale(parent, 0.1f, new Vector3(1, 1, 1), new Vector3(2, 2, 2), UITweener.Style.Once);
            StartCoroutine(StayScale());

            // The offset comes from this object's world x and y (x within ±140, y plus 30 to 50)
            // and is added to the parent's local position.
            Vector3 fPlayerHeadTopPosition = bPlayerHeadTopPosition + new Vector3(UnityEngine.Random.Range(transform.position.x - 140, transform.position.x + 140), UnityEngine.Random.Range(transform.position.y + 30, transform.position.y + 50));
            UIHelper.SetWidgetTweenPosition(parent, 0.5f, bPlayerHeadTopPosition, fPlayerHeadTopPosition);
        }
        else
        {
            Vector3 fPlayerHeadTopPosition = bPlayerHeadTopPosition + new Vector3(0, 30);
            // OnSuspensionFinished is also the tween's finish callback, but the 0.55 s coroutine
            // destroys the object first.
            UIHelper.SetWidgetTweenPosition(parent, mfSuspensionRemainTime, bPlayerHeadTopPosition, fPlayerHeadTopPosition, OnSuspensionFinished);
        }
        StartCoroutine("DestroySelf");
    }

    IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(0.55f);

        OnSuspensionFinished();

    }


    private void OnSuspensionFinished()
    {
        UnityEngine.GameObject.Destroy(this.gameObject);
    }

    IEnumerator StayScale()
    {
        yield return new WaitForSeconds(0.1f);
        UIHelper.SetWidgetTweenScale(parent, 0.1f,new Vector3(2, 2, 2), new Vector3(1, 1, 1), UITweener.Style.Once);
    }

    public void SetJumpWords(string strJumpWords)
    {
        UIHelper.SetLabelText(jumpWords, strJumpWords);
    }
}
