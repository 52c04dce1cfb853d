/*
 * First-login nickname form. The start button stays disabled until at least 3 characters are
 * typed. On click, names containing any SensitiveWords entry, ignoring case, are rejected before
 * LocalServer is asked to set the nickname. While the form is alive it moves the error popup
 * offset to errorInfoOffsetPos, and OnDisable puts it back to (0, 165, 0).
 */
using UnityEngine;
using System.Globalization;

public class UINickName : MonoBehaviour
{
	public UIInput nickNameInput;
	public GameObject startGameBtn;
    public UITooltips tooltips;
    public Vector3 errorInfoOffsetPos = Vector3.zero;

	public void Awake()
	{
        UIHelper.SetVisible<UITooltips>(tooltips, true);
        RegisterEvent();
        UIErrorInfo.manualCtrl = errorInfoOffsetPos;
    }

    void OnEnable()
    {
        // Caps the input at 32 characters each time the form is enabled.
        nickNameInput.characterLimit = 32;
    }

    void OnDisable()
    {
        UIErrorInfo.manualCtrl = new Vector3(0, 165, 0);
    }

    void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(startGameBtn, OnClickStartGameBtn);

        if (nickNameInput != null)
        {
            EventDelegate.Add(nickNameInput.onSelect, OnInputSelected);
            EventDelegate.Add(nickNameInput.onUnSelect, OnInputUnSelected);
            EventDelegate.Add(nickNameInput.onChange, OnInputChange);
        }
    }

    void OnClickStartGameBtn(GameObject go)
    {
        // The click acts only when the player has no nickname yet; otherwise it does nothing here.
        if (string.IsNullOrEmpty(PlayerInfo.nickname))
        {
            // request to set nickname
            string nickname = nickNameInput.value;

            CompareInfo compareInfo = CultureInfo.InvariantCulture.CompareInfo;
            for (int i = 0; i < SensitiveWords.words.Count; i++)
            {
                // Substring match using the invariant culture with case ignored, so a listed word
                // anywhere in the name blocks it. The first hit shows the error and sends nothing.
                if (compareInfo.IndexOf(nickname, SensitiveWords.words[i], CompareOptions.IgnoreCase) >= 0)
                {
                    string err = LanguageParser.TranslateLanguageID("06200024");
                    UIHelper.ShowErrorInfo(err, errorInfoOffsetPos);
                    return;
                }
            }

            LS.MsgSetNickName msg = new LS.MsgSetNickName();
            msg.nickname = nickNameInput.value;
            LS.LocalServer.Inst.Request(msg);
        }
    }

    void OnInputSelected()
    {
        UIHelper.SetVisible<UITooltips>(tooltips, true);
    }

    void OnInputUnSelected()
    {
        UIHelper.SetVisible<UITooltips>(tooltips, true);
    }

	void OnInputChange()
	{
		// Null input and 1–2 characters count as too short. For example, "ab" grays the button and
		// disables its BoxCollider so clicks are ignored, while "abc" restores both.
		if(nickNameInput.value == null || nickNameInput.value.Length < 3)
		{
            startGameBtn.GetComponentInChildren<UISprite>().spriteName = "Btn_Gray";
            startGameBtn.GetComponent<BoxCollider>().enabled = false;
            startGameBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
            startGameBtn.GetComponentInChildren<UILabel>().effectColor = new Color(1, 1, 1);
        }
		else
		{
            startGameBtn.GetComponentInChildren<UISprite>().spriteName = "Ten_Buy";
            startGameBtn.GetComponent<BoxCollider>().enabled = true;
            startGameBtn.GetComponentInChildren<UILabel>().effectStyle = UILabel.Effect.Shadow;
            // The glow color is RGB 246, 198, 27, scaled into the 0–1 range that Color expects.
            startGameBtn.GetComponentInChildren<UILabel>().effectColor = new Color(246.0f/255.0f, 198.0f/255.0f, 27.0f/255.0f);
        }
	}
}
