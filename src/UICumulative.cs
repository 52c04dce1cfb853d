/*
 * Builds a sign-in reward panel and plays the claim animation. Start calls ShowItems, which marks
 * each day slot as received, current or pending by comparing its index with
 * PlayerInfo.TakeSignInNum. It then fills the slot's icon and count from the sign-in and item
 * tables. The Receive button is wired in Awake; a click disables the button, stamps every slot
 * whose highlight is active with restarted fade and scale tweens, and calls OnConfirmReward half a
 * second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UICumulative : MonoBehaviour {
    [System.Serializable]
    public class Items
    {
        public GameObject m_ItemRoot;
        public UILabel m_ItemCount;
        public UISprite m_ItemICON;
        public UISprite m_ItemSelected;
        public UISprite m_Received;
    }

    public UIButton m_Receive;

    public List<Items> m_Items;

    void Awake()
    {
        RegisterEvent();
    }
    void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_Receive, OnClickItem);
    }

	// Use this for initialization
	void Start () {
        ShowItems();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// m_Items needs at least GetLastSignInMaxNum entries. It needs at least eight when day seven
    /// holds a non-box reward, since slot 7 is then written.
    /// </summary>
    void ShowItems()
    {
        SignInData data = null;
        int maxSignNum = SignInInfo.GetLastSignInMaxNum();
        for (int i = 0; i < maxSignNum; ++i)
        {
            // With TakeSignInNum = 3, slots 0 to 2 show the large received stamp, slot 3 is
            // highlighted as the current day, and the rest show neither.
            if (i < PlayerInfo.TakeSignInNum)
            {
                m_Items[i].m_Received.spriteName = "Have_Received_Big";
                m_Items[i].m_Received.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                m_Items[i].m_Received.height = 178;
                m_Items[i].m_Received.width = 173;
                m_Items[i].m_Received.gameObject.SetActive(true);
                m_Items[i].m_ItemSelected.gameObject.SetActive(false);
            }
            else if (i == PlayerInfo.TakeSignInNum)
            {
                m_Items[i].m_Received.gameObject.SetActive(false);
                m_Items[i].m_ItemSelected.gameObject.SetActive(true);
            }
            else
            {
                m_Items[i].m_Received.gameObject.SetActive(false);
                m_Items[i].m_ItemSelected.gameObject.SetActive(false);
            }

            // Sign-in data is keyed from 1, so slot i reads day i+1. A missing day ends the whole
            // pass, and later slots get no stamp, highlight or reward update.
            if (!SignInInfo.TryGetValue(i + 1, out data))
            {
                return;
            }
            // Only the first reward of a day is shown. A null reward, or one with no item
            // template, leaves the slot's icon and count as they were.
            ItemData itemData = data.items[0];
            if (itemData == null)
            {
                continue;
            }
            ItemTemplate item = null;
            if (!Item.GetItemTemplate(itemData.id, out item))
            {
                continue;
            }
            // Slot 6 is the seventh day. A box reward shows its icon there without a count, while
            // any other reward hides slot 6 and is drawn in slot 7 with its count.
            if (i == 6 && item.type == (int)ItemType.BOX)
            {
                m_Items[i].m_ItemRoot.SetActive(true);
                m_Items[i].m_ItemICON.spriteName = item.icon;
                m_Items[i].m_ItemCount.gameObject.SetActive(false);
            }
            else if (i == 6 && item.type != (int)ItemType.BOX)
            {
                m_Items[i].m_ItemRoot.SetActive(false);
                m_Items[7].m_ItemRoot.SetActive(true);
                m_Items[7].m_ItemICON.spriteName = item.icon;
                m_Items[7].m_ItemCount.gameObject.SetActive(true);
                m_Items[7].m_ItemCount.text = "*" + itemData.number.ToString();
            }
            else
            {
                m_Items[i].m_ItemICON.spriteName = item.icon;
                m_Items[i].m_ItemCount.gameObject.SetActive(true);
                m_Items[i].m_ItemCount.text = "*" + itemData.number.ToString();
            }
        }       
    }

    void OnClickItem(GameObject go)
    {
        m_Receive.isEnabled = false;
        for (int i = 0; i < m_Items.Count; ++i)
        {
            // ShowItems turns on the highlight only for slot TakeSignInNum, and each active
            // highlight starts its own delayed confirm.
            if (m_Items[i].m_ItemSelected.gameObject.active)
            {
                m_Items[i].m_Received.gameObject.SetActive(true);
                TweenAlpha tweenAlpha = m_Items[i].m_Received.GetComponent<TweenAlpha>();
                TweenScale tweenScale = m_Items[i].m_Received.GetComponent<TweenScale>();
                tweenAlpha.enabled = true;
                // Reset rewinds each tween, so the stamp fades and scales in from the start on
                // every claim.
                tweenAlpha.Reset();
                tweenScale.enabled = true;
                tweenScale.Reset();
                StartCoroutine(WaitTime(0.5f));
            }
        }
    }

    IEnumerator WaitTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        OnConfirmReward();
    }

    void OnConfirmReward()
    {

    }
}
