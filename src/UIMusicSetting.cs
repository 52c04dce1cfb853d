/*
 * Settings panel with a mute toggle and a touch-smoothing slider. The soundVolume property pushes
 * one volume to NGUI, the AudioListener and SoundManager, and swaps the toggle label between two
 * cached translated texts. Start loads the slider's 0..1 value from the "touchSmooth" local
 * setting, and OnDisable writes it back. The two mappings invert each other, so a value survives
 * the round trip.
 */
using UnityEngine;

public class UIMusicSetting : UIBase
{
    public UIButton uiMusicState;
    public UILabel uiMusicOption;
    public GameObject returnBtn;
    private string mOpenText;
    private string mCloseText;
    private float mSoundVolume;

    [SerializeField] private UISlider touchSmoothSlider = null;
    [SerializeField] private Transform touchSmoothThumb = null;
    public UILabel m_TouchSmoothLable;

    private Vector2 thumbMoveRange;     // 滑块可移动区域
    private Vector3 thumbOriginPos;     // 滑块初始位置

    public float soundVolume
    {
        get { return mSoundVolume; }
        set
        {
            mSoundVolume = value;
            NGUITools.soundVolume = mSoundVolume;
            AudioListener.volume = mSoundVolume;
            SoundManager.SetVolume(mSoundVolume);
            // At zero or below the label shows mOpenText, otherwise mCloseText; Start caches both
            // before its own assignment.
            if (mSoundVolume <= 0)
            {
                uiMusicOption.text = mOpenText;
            }
            else
            {
                uiMusicOption.text = mCloseText;
            }
        }
    }

    void Start()
    {
        UIHelper.AddBtnClickEventListener(uiMusicState, OnChangeButton);
        UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);

        if (UIRoot.is_16_9 == false)
        {
            returnBtn.GetComponent<BoxCollider>().enabled = false;
            returnBtn.GetComponent<UIButton>().isEnabled = false;
            returnBtn.GetComponent<BoxCollider>().enabled = true;
            returnBtn.GetComponent<UIButton>().isEnabled = true;
        }
        // 文本缓存
        mOpenText = LanguageParser.TranslateLanguageID("99000014");
        mCloseText = LanguageParser.TranslateLanguageID("99000015");

        soundVolume = NGUITools.soundVolume;

        // The collider width sets how far the thumb travels along x; see
        // OnTouchSmoothSliderValueChange.
        BoxCollider boxArea = touchSmoothSlider.gameObject.GetComponent<BoxCollider>();
        thumbMoveRange.x = boxArea.size.x;
        thumbMoveRange.y = boxArea.size.y;

        thumbOriginPos = touchSmoothThumb.localPosition;

        UpdateTouchSmooth();
    }

    void OnEnable()
    {
        // On the first enable this runs before Start has cached the label texts, so Start assigns
        // the volume again.
        soundVolume = NGUITools.soundVolume;
    }

    void OnDisable()
    {
        float value = touchSmoothSlider.value;

        // Maps 0..1 onto a stored 50..200: values up to 50 percent add 50 (0.3 gives 80), and
        // higher values double (0.8 gives 160).
        int setvalue = (int)(value * 100);
        if (setvalue <= 50)
        {
            setvalue = setvalue + 50;
        }
        else if (setvalue > 50)
        {
            setvalue = setvalue + setvalue;
        }

        C_LocalData.SetInt("touchSmooth", setvalue);
    }

    void OnChangeButton(GameObject go)
    {
        // Any nonzero volume mutes; only exactly zero restores full volume 1.
        if (soundVolume == 0)
        {
            soundVolume = 1f;
        }
        else
        {
            soundVolume = 0f;
        }
    }

    void OnClickReturnBtn(GameObject go)
    {
        HandleReturnLogic();
    }

    public override void HandleReturnLogic()
    {
        base.HandleReturnLogic();

        UIManager.SetUIVisible("UIMusicSetting", false);
    }

    public void OnTouchSmoothSliderValueChange()
    {
        if ((int)(touchSmoothSlider.value * 100) == 0)
        {
            UIHelper.SetLabelColor(m_TouchSmoothLable, Color.red);
        }
        else
        {
            UIHelper.SetLabelColor(m_TouchSmoothLable, Color.black);
        }
        UIHelper.SetLabelText(m_TouchSmoothLable, ((int)(touchSmoothSlider.value * 100)).ToString());
        // Moves the thumb right by (collider width - 50) x value; with a 300-wide collider and
        // value 0.5 that is 125.
        touchSmoothThumb.localPosition = thumbOriginPos + new Vector3((thumbMoveRange.x - 50) * touchSmoothSlider.value, 0, 0);
    }

    void UpdateTouchSmooth()
    {
        float value = 0.5f;
        int savevalue = C_LocalData.GetInt("touchSmooth", 100);
        // Inverse of OnDisable: 80 gives (80-50)/100 = 0.3, 160 gives 0.5x160/100 = 0.8, and the
        // default 100 gives 0.5.
        if (savevalue <= 100)
        {
            value = (savevalue - 50) / 100f;
        }
        else if (savevalue > 100)
        {
            value = (0.5f * savevalue) / 100f;
        }

        touchSmoothSlider.value = value;
    }
}
