/*
 * Drives the startup screen. Start sets the global volume, hooks the enter button and launches a
 * coroutine that fades the warning labels in and out, plays the opening on first startup, runs
 * every config loader behind a progress bar and then shows the enter button. Update runs alongside
 * that coroutine and turns a held mouse button into a fill gauge. After about two seconds of
 * holding it sets m_IsActGO, which the coroutine polls to cut the opening short. Clicking the
 * enter button sends a login request.
 */
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGameLogo : UIBase
{

    [SerializeField]
    private GameObject uiRootStart;
    [SerializeField]
    private GameObject uiRootWarning;
    [SerializeField]
    private UILabel[] uiWarningLabel;
    [SerializeField]
    private GameObject uiRootOpening;
    [SerializeField]
    private UICamera uiGameLogoCamera;
    [SerializeField]
    private Camera uiLogoCamear;//插入视频的摄像机
    [SerializeField]
    private GameObject m_FuckTheOpening;
    [SerializeField]
    public GameObject m_TipsLabel;
    [SerializeField]
    public UISprite m_TipsSprite;

    [SerializeField]
    private UISlider uiSlider;
    [SerializeField]
    private UILabel uiPrompt;
    [SerializeField]
    private UIButton btnEnterGame;
    [SerializeField]
    private GameObject enterGameRotate;
    [SerializeField]
    private AudioClip[] enterGameAudio;

    /// <summary>
    /// Seconds since the tip label was last touched while the mouse is up; every pressed frame
    /// resets it to 0.
    /// </summary>
    float m_TipsLabelActiveTime;
    /// <summary>
    /// Hold progress in seconds. It grows while the button is pressed, stops growing at 2 and
    /// drains five times faster on release.
    /// </summary>
    float m_HoldTime;
    /// <summary>
    /// Only Update sets this, and only to true. Nothing in this class clears it, so once set it
    /// also skips any later check.
    /// </summary>
    bool m_IsActGO;
    void Start()
    {
        m_TipsLabelActiveTime = 0;
        m_HoldTime = 0;

        // Volume is all or nothing: a stored NGUI volume above 0.9 gives full listener volume, and
        // anything else (for example 0.5) mutes it.
        if (NGUITools.soundVolume > 0.9f)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }

        SoundManager.SetVolume(AudioListener.volume);

        UIHelper.AddBtnClickEventListener(btnEnterGame, OnClickEnterGameBtn);

        // Update is already running while this coroutine is in its warning fade, so a hold made
        // during the fade can set the skip flag before the opening starts.
        StartCoroutine(delayStartGame());
    }

    IEnumerator delayStartGame()
    {
        yield return new WaitForSeconds(0.1f);

        uiLogoCamear.nearClipPlane = 0;

        float fadein_time = 0.01f;
        float fadeout_time = 2;
        float stay_time = 2.5f;

        Color c = new Color(1, 1, 1, 0);
        float passed_time = 0;
        while(passed_time < fadein_time)
        {
            c.a = passed_time / fadein_time;
            foreach(var lb in uiWarningLabel)
            {
                lb.color = c;
            }
            passed_time += Time.deltaTime;
            yield return null;
        }
        // The fade-in lasts only 0.01 s, so the loop usually ends after one frame having written
        // alpha 0 (passed_time goes 0 to about 0.0167). Full opacity is therefore set here
        // explicitly.
        c.a = 1;
        foreach (var lb in uiWarningLabel)
        {
            lb.color = c;
        }
        yield return new WaitForSeconds(stay_time);

        passed_time = 0;
        while(passed_time < fadeout_time)
        {
            // Alpha falls linearly over two seconds: at 1.5 s it is 1 - 1.5/2 = 0.25. The labels
            // are never set exactly to 0; the root is hidden right after the loop instead.
            c.a = 1 - passed_time / fadeout_time;
            foreach (var lb in uiWarningLabel)
            {
                lb.color = c;
            }
            passed_time += Time.deltaTime;
            yield return null;
        }
        UIHelper.SetVisible(uiRootWarning, false);

        yield return new WaitForSeconds(0.1f);

        // The opening runs only on first startup. It switches the logo camera to perspective with
        // a small near plane and disables the NGUI camera until the sequence ends.
        if (LS.LocalServer.Inst.isFirstStartup == true)
        {
            float m_ACTTIME = 0;
            uiLogoCamear.nearClipPlane = 0.01f;
            uiLogoCamear.orthographic = false;
            uiGameLogoCamera.enabled = false;
            uiRootOpening.SetActive(true);
            // The voice starts after a 3.5 s lead-in. The loop then ends either when the
            // accumulated frame time reaches the limit or when the skip flag is seen.
            yield return new WaitForSeconds(3.5f);
            AudioSource m_Begin = SoundManager.PlaySFX(SoundManager.Load("game_begin_voice"));
            while (m_ACTTIME < 46)//46秒
            {
                if (m_IsActGO == false)
                    m_ACTTIME += Time.deltaTime;
                else
                {
                    // Only a skip stops the voice here.
                    SoundManager.StopSFXObject(m_Begin);
                    uiRootOpening.SetActive(false);
                    break;
                }
                yield return null;
            }
            // The opening root is deactivated again because the timeout path reaches this line
            // without it having been turned off.
            uiRootOpening.SetActive(false);
            uiGameLogoCamera.enabled = true;
        }


        UIHelper.SetVisible(uiRootWarning, false);
        yield return new WaitForSeconds(0.1f);
        // Undo the opening's camera settings. This runs whether the opening played, was skipped or
        // never ran.
        uiLogoCamear.orthographic = true;
        uiLogoCamear.nearClipPlane = 0;

        UIHelper.SetVisible(uiRootStart, true);

        IChannel.instance.Init();

        IChannel.instance.OnVersionNewest();

        // LanguageParser.ReadFile comes first, which the progress text depends on: each step
        // formats the "Loading" string through TranslateLanguageID after its loader has run.
        List<Action> listDoReadFile = new List<Action>();
        listDoReadFile.Add(LanguageParser.ReadFile);
        listDoReadFile.Add(Item.ReadFile);
        listDoReadFile.Add(Level.ReadFile);
        listDoReadFile.Add(Error.ReadFile);
        listDoReadFile.Add(TaskInfo.ReadFile);
        listDoReadFile.Add(BattleAliveConfig.ReadFile);
        listDoReadFile.Add(SignInInfo.ReadFile);
        listDoReadFile.Add(Shop.Instance.ReadShopConfig);
        listDoReadFile.Add(PVELevelInfo.ReadFile);
        listDoReadFile.Add(EntityAttrData.ReadFile);
        listDoReadFile.Add(SensitiveWords.ReadFile);
        listDoReadFile.Add(PlayerInfo_Armor.ReadConfig);
        listDoReadFile.Add(MonthSign.ReadFile);
        listDoReadFile.Add(VipConfig.InitVipData);
        listDoReadFile.Add(Mall.ReadFile);
        listDoReadFile.Add(PlayerInfo_Skill.ReadFile);
        listDoReadFile.Add(DestroyBattleConfigRead.ReadFile);
        listDoReadFile.Add(CrazyBattleConfigRead.ReadFile);
        listDoReadFile.Add(LevelAwardInfo.ReadFile);
        listDoReadFile.Add(GunInheritConfig.ReadFile);
        listDoReadFile.Add(ChestConfig.ReadFile);
        listDoReadFile.Add(RTConfig.ReadFile);
        listDoReadFile.Add(PlayerInfo_IAP.ReadFile);
        listDoReadFile.Add(PlayerInfo_Welfare.ReadFile);

        LS.LocalServer.Inst.Init(listDoReadFile);

        int nReadConfigProgress = 0;
        for (int a = 0; a < listDoReadFile.Count; a++)
        {
            listDoReadFile[a]();
            // Integer percent of loaders done. With the 24 actions above, the first step gives
            // 100*1/24 = 4 and the twelfth gives 50. One loader runs per frame, so the bar can
            // redraw between them.
            nReadConfigProgress = 100 * (a + 1) / listDoReadFile.Count;
            uiPrompt.text = string.Format(LanguageParser.TranslateLanguageID("Loading"), nReadConfigProgress);
            uiSlider.value = nReadConfigProgress / 100.0f;
            yield return null;
        }
      
        uiPrompt.text = string.Format(LanguageParser.TranslateLanguageID("Loading"), 100);
        uiSlider.value = 1.0f;

        yield return new WaitForSeconds(0.3f);

        UIHelper.SetVisible(uiSlider.gameObject, false);
        UIHelper.SetVisible(uiPrompt.gameObject, false);

        // The enter button appears only after every loader has run, so a login request cannot come
        // before the config is read.
        UIHelper.SetVisible(btnEnterGame.gameObject, true);
    }


    /// <summary>
    /// Replaces the enter button with the rotating object and plays every clip in enterGameAudio in
    /// the same frame, so they overlap.
    /// </summary>
    public void StartEnterGameWorld()
    {
        UIHelper.SetVisible(enterGameRotate, true);
        UIHelper.SetVisible(btnEnterGame.gameObject, false);

        if (enterGameAudio != null)
            for (int i = 0; i < enterGameAudio.Length; ++i)
                NGUITools.PlaySound(enterGameAudio[i]);
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // The first pressed frame only shows the tip and zeroes the hold time, so counting
            // starts on the next pressed frame.
            if (!m_TipsLabel.activeSelf)
            {
                m_HoldTime = 0;
                UIHelper.SetVisible(m_TipsLabel, true);
            }
            else
            {
                // Once m_HoldTime reaches 2 it stops growing, and each further pressed frame sets
                // m_IsActGO.
                if (m_HoldTime < 2.0f)
                {
                    m_HoldTime += Time.deltaTime;
                }
                else
                {
                    m_IsActGO = true;
                }
            }
            m_TipsLabelActiveTime = 0;
        }
        else
        {
            if (m_HoldTime > 0)
            {
                // Draining at five times speed empties a full 2 s gauge in 0.4 s. The last step
                // can leave the value slightly below zero.
                m_HoldTime -= Time.deltaTime * 5;
            }
            // The tip hides after more than 2 s without a press. The timer keeps counting while
            // the tip is hidden, but any press resets it.
            if (m_TipsLabel.activeSelf && m_TipsLabelActiveTime > 2.0f)
            {
                m_TipsLabelActiveTime = 0;
                UIHelper.SetVisible(m_TipsLabel, false);
            }
            else
            {
                m_TipsLabelActiveTime += Time.deltaTime;
            }
        }

        // Fill is held seconds over 2: holding for 1 s gives 0.5.
        m_TipsSprite.fillAmount = m_HoldTime / 2.0f;
    }

    /// <summary>
    /// The enter button's only action is this login request; nothing in the UI changes here.
    /// </summary>
    void OnClickEnterGameBtn(GameObject go)
    {
        LS.LocalServer.Inst.Request(new LS.MsgLogin());
    }
}
