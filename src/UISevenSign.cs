/*
 * Seven-day sign-in panel. Awake collects the select marker, got marker and the day and name
 * labels of children item01 to item07. Each OnEnable marks claimed days from
 * PlayerInfo.TakeSignInData. If the player has not signed since the server's day start, it
 * highlights the next day and enables Sign; otherwise it highlights the last claimed day and
 * leaves only Close. Sign sends a MsgSevenSign request to the local server; Close returns home and
 * destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;


public class UISevenSign : MonoBehaviour
{
    private class SenvenSignAward 
    {
        public GameObject Select;
        public GameObject Got;
        public UILabel Day;
        public UILabel NameNum;
    }
    public Transform AwardsNode;
    public UIButton Close;
    public UIButton Sign;
    public UISprite SignSprite;

    private List<SenvenSignAward> AwardList = new List<SenvenSignAward>();

    private void Start()
    {
        UIHelper.AddBtnClickEventListener(Close, OnClickClose);
        UIHelper.AddBtnClickEventListener(Sign, OnClickSign);
    }

	void OnClickSign(GameObject go)
    {
        LS.LocalServer.Inst.Request(new LS.MsgSevenSign());
    }

    void OnClickClose(GameObject go)
    {
        UIManager.backToHome();
        UIManager.DestroyUI("UISevenDay_signin");
    }

	// Update is called once per frame
	void Update () {
	
	}

    void Awake()
    {
        // Unity runs Awake before OnEnable, so AwardList holds all seven entries (index 0 for day
        // 1) before OnEnable indexes it.
        for (int i = 1; i < 8; i++)
        {
            Transform trans = AwardsNode.Find("item0" + i);
            SenvenSignAward item = new SenvenSignAward();
            Transform BK = trans.Find("BK");
            item.Select = trans.Find("select").gameObject;
            item.Got = trans.Find("got").gameObject;
            item.Day = BK.Find("DAY").GetComponent<UILabel>();
            item.NameNum = BK.Find("NUM").GetComponent<UILabel>();
            AwardList.Add(item);
        }
    }
    public  void OnEnable()
    {
        Dictionary<int, SignInData> AwardInfo = SignInInfo.GetSignInfoData();
        // Stays -1 when nothing is claimed, so day 1 becomes the highlighted day below.
        int lastTakeDay = -1;
        for (int i = 1; i < 8; i++)
        {
            SignInData data = null;

            if (SignInInfo.TryGetValue(i, out data))
            {
                // Bit i-1 marks day i as claimed; with flags 0b0111, days 1 to 3 show as got and
                // lastTakeDay ends at 2. Days without SignInData are skipped and keep their got
                // state.
                if ((PlayerInfo.TakeSignInData & (1 << (i-1))) > 0)
                {
                    UIHelper.SetVisible(AwardList[i - 1].Got, true);
                    lastTakeDay = i - 1;
                }
                else
                {
                    UIHelper.SetVisible(AwardList[i - 1].Got, false);

                }
            }

        }

        // A sign time earlier than the server's day-zero timestamp is treated as not signed today.
        if (PlayerInfo.SevenloginTime < PlayerInfo.getServer_day_zero_Timestamp())
        {
            for (int i = 0; i < 7; i++)
            {

                // Highlights the day after the last claimed one; with lastTakeDay 2 that is day 4,
                // at index 3.
                if ((lastTakeDay + 1) == i)
                {

                    UIHelper.SetLabelColor(AwardList[i].Day, new Color(1, 0.8f, 0.08627451f));
                    UIHelper.SetLabelColor(AwardList[i].NameNum, new Color(1, 0.8f, 0.08627451f));
                    UIHelper.SetVisible(AwardList[i].Select, true);
                }
                else
                {

                    UIHelper.SetLabelColor(AwardList[i].Day, new Color(1, 1, 1));
                    UIHelper.SetLabelColor(AwardList[i].NameNum, new Color(1, 1, 1));
                    UIHelper.SetVisible(AwardList[i].Select, false);
                }
            }
            UIHelper.SetSprite(SignSprite, "Ten_Buy", null, false);
            Sign.isEnabled = true;
            UIHelper.SetVisible<UIButton>(Close, false);
            // All seven days claimed, so Sign is grayed and disabled and Close is shown even
            // though today is unsigned.
            if (lastTakeDay == 6)
            {
                UIHelper.SetSprite(SignSprite, "Btn_Gray", null, false);
                Sign.isEnabled = false;
                UIHelper.SetVisible<UIButton>(Close, true);
            }
        }
        else
        {
            for (int i = 0; i < 7; i++)
            {

                // Already signed today, so only the last claimed day is tinted and no select
                // marker is shown.
                if ((lastTakeDay) == i)
                {

                    UIHelper.SetLabelColor(AwardList[i].Day, new Color(1, 0.8f, 0.08627451f));
                    UIHelper.SetLabelColor(AwardList[i].NameNum, new Color(1, 0.8f, 0.08627451f));
                }
                else
                {

                    UIHelper.SetLabelColor(AwardList[i].Day, new Color(1, 1, 1));
                    UIHelper.SetLabelColor(AwardList[i].NameNum, new Color(1, 1, 1));
                }
                UIHelper.SetVisible(AwardList[i].Select, false);
            }
            UIHelper.SetSprite(SignSprite, "Btn_Gray", null, false);
            Sign.isEnabled = false;
            UIHelper.SetVisible<UIButton>(Close, true);
        }
    }
}
