/*
 * In-battle pause menu with the same mute toggle and touch-smoothing slider as the settings panel,
 * plus Continue and Leave buttons. During the newbie tutorial in a normal battle, Start locks
 * Leave and points a tutorial guide at the slider thumb. Once the slider has changed enough times,
 * the guide moves to the Continue button. Continue hides any guide, resumes the game and hides
 * this UI; Leave exits the battle.
 */
using UnityEngine;

public class UIPauseGame : UIBase
{
    public UIButton uiMusicState;
    public UILabel uiMusicOption;
    public GameObject m_ContinueBtn;
    public GameObject m_LeveBtn;

    private string mOpenText;
    private string mCloseText;
    private float mSoundVolume;

    [SerializeField]
    private UISlider touchSmoothSlider = null;
    [SerializeField]
    private Transform touchSmoothThumb = null;
    public UILabel m_TouchSmoothLable;

    private Vector2 thumbMoveRange;     // 滑块可移动区域
    private Vector3 thumbOriginPos;     // 滑块初始位置
    public UITeach_Click m_UITeach_Click;

    /// <summary>
    /// Counts slider change calls up to 2; m_IsFirst then lets the guide swap happen only once.
    /// </summary>
    private int m_IsChanged = 0;
    [HideInInspector]
    private bool m_IsFirst = true;

    public float soundVolume
    {
        get { return mSoundVolume; }
        set
        {
            mSoundVolume = value;
            NGUITools.soundVolume = mSoundVolume;
            AudioListener.volume = mSoundVolume;
            SoundManager.SetVolume(mSoundVolume);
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
        if (GameMode.CurGameMode == eGameMode.NormalBattle && PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Newbie))
        {
            // Disabling the collider stops clicks, and the gray sprite marks the button as
            // unavailable.
            m_LeveBtn.GetComponent<BoxCollider>().enabled = false;
            m_LeveBtn.GetComponentInChildren<UISprite>().spriteName = "Btn_Gray";

            // Kept in m_UITeach_Click so the slider handler and Continue can hide it later.
            m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_LoopSlider");
            m_UITeach_Click.ShowClick(touchSmoothThumb.transform, E_Teach_Click.SmoohSystem);

        }

        UIHelper.AddBtnClickEventListener(uiMusicState, OnChangeButton);
        UIHelper.AddBtnClickEventListener(m_ContinueBtn, OnClickReturnBtn);
        UIHelper.AddBtnClickEventListener(m_LeveBtn, PauseLeftBtn);
        // 文本缓存
        mOpenText = LanguageParser.TranslateLanguageID("99000014");
        mCloseText = LanguageParser.TranslateLanguageID("99000015");

        soundVolume = NGUITools.soundVolume;

        BoxCollider boxArea = touchSmoothSlider.gameObject.GetComponent<BoxCollider>();
        thumbMoveRange.x = boxArea.size.x;
        thumbMoveRange.y = boxArea.size.y;

        thumbOriginPos = touchSmoothThumb.localPosition;

        UpdateTouchSmooth();
    }

    void OnEnable()
    {
        soundVolume = NGUITools.soundVolume;
    }

    void OnDisable()
    {
        float value = touchSmoothSlider.value;

        // Same 0..1 to 50..200 mapping as the settings panel: 0.3 saves 80 and 0.8 saves 160, and
        // UpdateTouchSmooth reverses it.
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
        // Hides whichever guide is current, on the slider or on Continue, before the game resumes.
        if (m_UITeach_Click != null)
        {
            UIHelper.SetVisible<UITeach_Click>(m_UITeach_Click,false);
        }
        
        GameManager.ResumeGame();
        UIManager.SetUIVisible("UIPauseGame", false);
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
        // Thumb offset along x is (collider width - 50) x value.
        touchSmoothThumb.localPosition = thumbOriginPos + new Vector3((thumbMoveRange.x - 50) * touchSmoothSlider.value, 0, 0);

        // The first two calls only count. From the third call on, if the slider guide still exists
        // and m_IsFirst is set, it is hidden and replaced by a guide on the Continue button.
        // m_IsFirst then blocks any repeat.
        if (m_IsChanged == 2)
        {
            if (m_UITeach_Click != null&&m_IsFirst)
            {
                UIHelper.SetVisible<UITeach_Click>(m_UITeach_Click, false);

                      m_UITeach_Click = null;
                      m_UITeach_Click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
                      m_UITeach_Click.ShowClick(m_ContinueBtn.transform, E_Teach_Click.Contiune);
                        m_IsFirst = false;
            }
        }
        else
        {
            m_IsChanged++;
        }
    }

    void UpdateTouchSmooth()
    {
        float value = 0.5f;
        int savevalue = C_LocalData.GetInt("touchSmooth", 100);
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

    /// <summary>
    /// Leave button handler; exiting the battle is left to EscapeKeyHandler.
    /// </summary>
    static void PauseLeftBtn(GameObject go)
    {
        EscapeKeyHandler.ExitBattleGame();
    }
}
