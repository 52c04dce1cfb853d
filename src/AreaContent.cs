/*
 * Drives the stage-selection panel: a horizontally scrolled list of areas, the detail view for the
 * chosen level, the normal/hard difficulty switch and the tutorial prompts shown over it.
 * UIScrollPanel callbacks hide the shared selection markers while scrolling, then refresh the area
 * name, the AreaDot dots and the entrance panel. BattleEntrance objects register in
 * listBattleEntrance and call SetContent when clicked. SetContent stores the selected area and
 * level, which OnScrollFinished, TryToShowPanel and OnEnterClick later compare against.
 * C_AreaConten points at the live instance between Start and OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AreaContent : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before the first Start and after the
    /// panel is destroyed.
    /// </summary>
    public static AreaContent C_AreaConten;

    [System.Serializable]
    public class TutorialClick
    {
        public GameObject m_TutorialClickRoot;
        public UISprite m_Dot;
        public UISprite m_Sng;
    };
    /// <summary>
    /// Click hint that InitTutorialUI and OnClickContinueText show together with m_BoxCollider.
    /// </summary>
    public TutorialClick m_TutorialClick;

    [System.Serializable]
    public class Tutorial
    {
        public GameObject m_ClickBtn;
        public UISprite m_Commond;
        public UILabel m_Des;
        public GameObject m_TutorialRoot;
    }

    /// <summary>
    /// Text prompt for the weapon-part tutorials: InitTutorialUI shows m_TutorialRoot, WaitTime
    /// types m_Des, and OnWriterFinished reveals m_Commond and hooks m_ClickBtn.
    /// </summary>
    public Tutorial m_Tutorial;

    /// <summary>
    /// 模型
    /// </summary>
    public GameObject Rotate;
    /// <summary>
    /// Rotate, Position and their boss variants are shared markers that
    /// BattleEntrance.ShowSelectEffect re-parents onto the clicked entrance; OnScrollPreStart hides
    /// all four.
    /// </summary>
    public GameObject rotateBoss;
    public GameObject Position;
    public GameObject positionBoss;
    public GameObject uiParent;
    public UIScrollPanel scrollPanel;
    public AreaDot areaDot;
    public GameObject unlockObject;
    public UILabel areaName;
    public UILabel taskName;
    public UILabel recoPower;
	public UILabel consumeLabor;
    public UILabel exp;
    public UILabel money;
    /// <summary>
    /// Used for the area name whenever the current difficulty is not 1; AreaNameColorNormal is read
    /// from the label in Awake.
    /// </summary>
    public Color AreaNameColorHard;
    Color AreaNameColorNormal;

    public UILabel m_stageLimit;
    public GameObject stageLimitRoot;
    public UIButton m_enter_Btn;
    public UISprite m_enterBtn_sprite;
    public GameObject entranceInfoRoot;
    public MayDropItem mayDropItem;
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;

    public UILabel des1;
    public UILabel des2;
    public UILabel des3;
    public UISlider processSlider;
    /// <summary>
    /// Whether the first level of the area currently scrolled to can be entered. TryToShowPanel
    /// writes it and OnEnterClick reads it, so it describes the scrolled area rather than the
    /// stored selection.
    /// </summary>
    private bool isAreaOpen = false;
    public ManualDownload downloadScript;

    /// <summary>
    /// Translated area names indexed by 0-based scroll position.
    /// </summary>
    private List<string> lstAreaNames;

    public GameObject m_MopBtn;
    public GameObject m_BoxCollider;
    public UIImageButtonSupportSelect DifficultyButtonNormal;
    public UIImageButtonSupportSelect DifficultyButtonHard;

    /// <summary>
    /// 1-based area and level of the last level passed to SetContent, -1 until then; code compares
    /// curSelectArea - 1 with the 0-based CurItemIdx.
    /// </summary>
    [HideInInspector]
    public int curSelectArea = -1;
    [HideInInspector]
    public int curSelectLevel = -1;
    /// <summary>
    /// OnEnterClick calls Enter only while this is true; CancelDownloadScene clears it and
    /// OnManualLoadSceneFinished sets it.
    /// </summary>
    private bool isAreaDownload = true;
    Color starOn = new Color(1, 1, 1);
    Color starOff = new Color(0.2f, 0.2f, 0.2f);
    [HideInInspector]
    private UITeach_Click m_UITeach_Click;
    private DownloadBundleData downloadBundleData;
    private bool downLoading;
    /// <summary>
    /// Raised at the end of Start; OnEnable here and BattleEntrance.OnEnable skip their refresh
    /// until then, so it only runs after the callbacks and tutorial UI are set up.
    /// </summary>
    [HideInInspector]
    public bool isStarted;

    /// <summary>
    /// Each BattleEntrance adds itself in its Awake; OnScrollFinished and SwitchDifficulty iterate
    /// the list.
    /// </summary>
    [HideInInspector]
    public List<BattleEntrance> listBattleEntrance = new List<BattleEntrance>();

    /// <summary>
    /// Builds one translated name per area of the current difficulty. With count 3 the ids
    /// formatted are 02900001, 02900002 and 02900003, since D2 pads to two digits.
    /// </summary>
    private void Awake() {
        var count = Level.GetDifficultyAreaCount(PlayerInfo.CurrentDifficulty);
        lstAreaNames = new List<string>(count);
        for (int i = 1; i <= count; i++)
        {
            lstAreaNames.Add(LanguageParser.TranslateLanguageID(string.Format("029000{0:D2}", i)));
        }
        // Captured before any difficulty colouring, so switching back to normal restores the
        // inspector colour.
        AreaNameColorNormal = areaName.color;
    }

    /// <summary>
    /// Wires the scroll callbacks and difficulty buttons, runs the tutorial setup, and raises
    /// isStarted last.
    /// </summary>
    void Start()
    {
        C_AreaConten = this;
        scrollPanel.OnScrollPreStart = OnScrollPreStart;
        scrollPanel.OnScrollFinished = OnScrollFinished;
        scrollPanel.OnItemChange.Add(new EventDelegate(OnItemChange));

        UIHelper.AddBtnClickEventListener(DifficultyButtonNormal.gameObject, (GameObject go) => {
            SwitchToNormal();
        });
        UIHelper.AddBtnClickEventListener(DifficultyButtonHard.gameObject, (GameObject go) => {
            SwitchToHard();
        });
        InitTutorialUI();
        isStarted = true;
    }

    private void OnDestroy()
    {
        C_AreaConten = null;
    }

    /// <summary>
    /// After the first Start, re-enabling scrolls back to the selected area (area 3 → index 2) and
    /// resyncs the difficulty buttons with PlayerInfo.
    /// </summary>
    void OnEnable()
    {
        if (isStarted)
        {
            int areaIndex = curSelectArea - 1;
            scrollPanel.SetPanelPosition(areaIndex);
        }
        RefreshDifficultyButtons();
    }

    /// <summary>
    /// With ScrollItemCount 5, CurItemIdx 5 gives 6 &gt; 5 and the panel jumps back to index 0;
    /// indices 0 to 4 pass untouched.
    /// </summary>
    void OnItemChange()
    {
        // scroll上限时，重置panel
        if (scrollPanel.CurItemIdx + 1 > scrollPanel.ScrollItemCount)
        {
            scrollPanel.SetPanelPosition(0);
        }
    }

    // 滚动开始 不显示区域物件
    public void OnScrollPreStart()
    {
        // TryToShowPanel and BattleEntrance.ShowSelectEffect show these again once the scroll
        // settles.
        entranceInfoRoot.SetActive(false);
        Rotate.SetActive(false);
        rotateBoss.SetActive(false);
        Position.SetActive(false);
        positionBoss.SetActive(false);
    }

    //设置区域名称/设置区域显示
    public void OnScrollFinished(bool bIndexChanged) {
        // A scroll that ends on the same item leaves everything as it is; SetContent and
        // SwitchDifficulty pass true to force the refresh.
        if (!bIndexChanged)
        {
            return;
        }
        // 动态调整圆点
        // 使areaDot中的索引从0开始
        areaDot.SetSelectDot(scrollPanel.CurItemIdx);

        // The scroll index must stay below lstAreaNames.Count, the area count read in Awake.
        areaName.text = lstAreaNames[scrollPanel.CurItemIdx];
        // Difficulty 1 uses the captured normal colour; any other value uses AreaNameColorHard.
        areaName.color = PlayerInfo.CurrentDifficulty == 1 ? AreaNameColorNormal : AreaNameColorHard;
        TryToShowPanel();

		// An entrance is re-highlighted only when the scrolled area holds it: area 2 is shown at
		// index 1, so the entrance with area 2 and the stored level matches there.
		foreach(var battleEntrance in listBattleEntrance)
		{
			if(scrollPanel.CurItemIdx == battleEntrance.area -1 && curSelectArea == battleEntrance.area && curSelectLevel == battleEntrance.level)
			{
				battleEntrance.ShowSelectEffect();
			}
		}
        GameObject uiSelect = UIManager.GetUIObject("UISelect");
		// UISelect takes a 1-based area number here.
		uiSelect.GetComponent<UISelect>().UpdateAreaStarAward(scrollPanel.CurItemIdx + 1);
    }

    //点某关卡，设置内容
    public bool SetContent(int difficulty_area_level_id) {
        var levelInfo = Level.GetLevelInfo(difficulty_area_level_id);
        if (levelInfo == null)
        {
            return false;
        }
        int difficulty;
        int area;
        int level;
        Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level);

        // Must be set before OnScrollFinished below, which compares them with each entrance.
        curSelectArea = area;
        curSelectLevel = level;

        UISelect.sLevelInfo = levelInfo;
        PlayerInfo.CurrentDifficultyAreaLevelId = difficulty_area_level_id;

        // Area 2, level 3 gives a title of 2–3 followed by the translated level name.
        taskName.text = string.Format("{0}–{1} {2}", area, level, LanguageParser.TranslateLanguageID(levelInfo.name));
        taskName.gameObject.AddComponent<TypewriterEffect>();

        // Up to three mission names fill des1 to des3; labels past the mission count keep their
        // current text.
        List<MissionInfo> mss = levelInfo.allMissionInfo;
        if (mss != null)
        {
            if (mss.Count > 0) des1.text = mss[0].name;
            if (mss.Count > 1) des2.text = mss[1].name;
            if (mss.Count > 2) des3.text = mss[2].name;
        }
        des1.gameObject.AddComponent<TypewriterEffect>();
        des2.gameObject.AddComponent<TypewriterEffect>();
        des3.gameObject.AddComponent<TypewriterEffect>();

        //从leveltemplate表读取关卡奖励
        exp.text = levelInfo.exp_reward.ToString();
        money.text = levelInfo.cash_reward.ToString();

        // Converts the 1-based area to its 0-based scroll index.
        scrollPanel.SetPanelPosition(area - 1);
        OnScrollFinished(true);

        // Rank is a bit mask: 1 lights star1, 2 star2, 4 star3. Rank 5 lights star1 and star3 and
        // dims star2.
        int rank = PlayerInfo.GetLevelRank(difficulty_area_level_id);
        if ((rank & 1) == 1) star1.color = starOn;
        else star1.color = starOff;
        if ((rank & 2) == 2) star2.color = starOn;
        else star2.color = starOff;
        if ((rank & 4) == 4) star3.color = starOn;
        else star3.color = starOff;

        List<TweenAlpha> comps = new List<TweenAlpha> (5);
        comps.Add (star1.GetComponent<TweenAlpha>());
        comps.Add (star2.GetComponent<TweenAlpha>());
        comps.Add (star3.GetComponent<TweenAlpha>());
        comps.Add (exp.GetComponent<TweenAlpha> ());
        comps.Add (money.GetComponent<TweenAlpha> ());

        // Each tween restarts from 0 to 1, so the stars and rewards fade in again on every
        // selection.
        for (int i=0; i<comps.Count; i++) {
            comps [i].Reset ();
            comps [i].from = 0f;
            comps [i].to = 1f;
            comps [i].enabled = true;
        }

        // true makes the drop icons fade in as well.
        mayDropItem.CreateItem (levelInfo.sweep_drop, true);
        return true;
    }

    //设置状态显示
    void TryToShowPanel()
    {
        // Holds the 1-based area number of the scrolled item; the id packed below is level 1 of
        // that area.
        int level = scrollPanel.CurItemIdx + 1;

		int difficulty_area_level_id = Level.pack_difficulty_area_level(PlayerInfo.CurrentDifficulty, level, 1);
        isAreaOpen = PlayerInfo.CanEnterLevel(difficulty_area_level_id);
		isAreaDownload = !NeedManualDownloadScene();

		// For an open area, entrance info shows only when it is the selected area; for a closed
		// area, it shows only when a download is needed.
		if (isAreaOpen)
		{
			if (level == curSelectArea)
			{
                entranceInfoRoot.SetActive(true);
			}
			else
			{
                entranceInfoRoot.SetActive(false);
			}
		}
		else 
		{
			if(isAreaDownload)
			{//区域关卡显示
                entranceInfoRoot.SetActive(false);
			}
			else
			{//区域需下载显示
				entranceInfoRoot.SetActive(true);
			}
		}
    }

    /// <summary>
    /// 检查区域地图是否下载
    /// </summary>
    private bool NeedManualDownloadScene()
    {
        return false;
    }

    /// <summary>
    /// Shows the slider's parent and mirrors downloadScript.progress each frame until it reaches
    /// 0.999, then pins the slider at 1.
    /// </summary>
    IEnumerator UpdateProcess()
    {
        GameObject loading = processSlider.gameObject.transform.parent.gameObject;
        loading.SetActive(true);
        while (downloadScript.progress < 0.999)
        {
            processSlider.value = downloadScript.progress;
            yield return null;
        }
        processSlider.value = 1;
    }

    /// <summary>
    /// The area stays marked as not downloaded afterwards, so OnEnterClick will not enter it.
    /// </summary>
    public void CancelDownloadScene()
    {
        downloadScript.StopDownload();
        isAreaDownload = false;
        downLoading = false;
        processSlider.gameObject.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Unhooks the finish callback, marks the area downloaded and hides the progress bar.
    /// </summary>
    void OnManualLoadSceneFinished()
    {
		if (downloadScript != null && downloadScript.OnLoadeFinished != null)
        {
		    downloadScript.OnLoadeFinished = null;
        }
        isAreaDownload = true;
        downLoading = false;
        processSlider.gameObject.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens UIStandBy under the function root with UISelect.returnCallback as its return action,
    /// then hides UISelect.
    /// </summary>
    void Enter()
    {
        UIStandBy.caller = "AreaContent";
        GameObject standBy = UIHelper.ShowUI (UIFunctionRoot.sFuncUIRootNode, "UIStandBy");
        standBy.GetComponent<UIBase> ().setReturn (new ReturnCallback (UISelect.returnCallback));
		UIManager.SetUIVisible ("UISelect", false);

    }
    //点出战按钮
    public void OnEnterClick() {
        if (   (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper)) 
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor)) 
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3105_Crazy)) 
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3103_PVP))
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_SynthesisWeapon))
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3104_PVE_Difficult)) 
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3202_PVE_Elite)) 
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4304_PVE_Professional)) 
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2205_Destroy))
            || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1305_Tower)))
        {
			string title = LanguageParser.TranslateLanguageID("06900043");
			string cancelLabel = string.Empty;
			string okLabel = string.Empty;

			// When several listed tutorials are active, the first match in this chain picks the
			// labels.
			if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#481");//马上装备
				okLabel = LanguageParser.TranslateLanguageID("id#482");//自己强化
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#483");//立即装备
				okLabel = LanguageParser.TranslateLanguageID("id#484");//请返回继续操作
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3105_Crazy))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#696");//狂暴PVE
				okLabel = LanguageParser.TranslateLanguageID("id#697");//与虫族对决
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3103_PVP))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#495");//攻城掠地
				okLabel = LanguageParser.TranslateLanguageID("id#496");//北海观潮
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4102_SynthesisWeapon))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#485");//立即打造
				okLabel = LanguageParser.TranslateLanguageID("id#486");//请返回继续操作
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3104_PVE_Difficult))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#504");//获取武器零件的方式
				okLabel = LanguageParser.TranslateLanguageID("id#505");//请返回继续操作
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_3202_PVE_Elite))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#506");//远程武器的强化
				okLabel = LanguageParser.TranslateLanguageID("id#507");//请返回继续操作
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_4304_PVE_Professional))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#508");//近战武器的强化
				okLabel = LanguageParser.TranslateLanguageID("id#509");//请返回继续操作
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2205_Destroy))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#497");//点击这里
				okLabel = LanguageParser.TranslateLanguageID("id#498");//直接开始咯，真的没毛病
			}
			else if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1305_Tower))
			{
				cancelLabel = LanguageParser.TranslateLanguageID("id#499");//现在就去确认新手大礼
				okLabel = LanguageParser.TranslateLanguageID("id#500");//返回
			}


			UIHelper.showMessageBox(null,
			                        title,
			                        cancelLabel,
			                        okLabel,
			                        null,
			                        null,
			                        new Callback(()=>{
				UIManager.backToHome();
			}), Vector3.zero);
			return;
		}

        // Checked against the selection stored in PlayerInfo, not the scrolled area.
        LocalTaskItem stageLock = Level.checkLevelLimit(PlayerInfo.CurrentDifficultyAreaLevelId);
        if (stageLock != null)
        {
            // With a guide, one callback only hides UITip; the other hides UISelect, runs the
            // guide, and re-shows UISelect when the guide calls back.
            if (stageLock.HasGuide)
            {
                UIHelper.showMessageBox("id#157", "id#42", "id#463", stageLock.NotEnoughString, null, delegate() {
                    UIManager.HideUI("UITip");
                }, delegate() {
                    UIManager.HideUI("UISelect");
                    stageLock.Guide(() =>
                    {
                        UIManager.ShowUI("UISelect", true);
                    });
                    UIManager.HideUI("UITip");
                }, Vector3.zero);
            }
            else
            {
                UIHelper.showMessageBox(null, "id#157", "id#463", stageLock.NotEnoughString, null, null, delegate() {
                    UIManager.HideUI("UITip");
                }, Vector3.zero);
            }
            return;
        }

		// Reflects the area TryToShowPanel last evaluated.
		if (isAreaOpen) //区域开放
		{//转入搜索
			if(isAreaDownload)
			{
				Enter(); 
			}
		}
    }
	
	public void OnTutorialEnterClick()
	{
		OnEnterClick();
	}
	
	//设置新手教程UI信息
	public void InitTutorialUI()
	{ 
		
		// Asks for the next tutorial only when none is running; if still none, nothing is shown.
		if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
		{
			PlayerInfo_Tutorial.NextAvailableTutorial("AreaContent");
		}
		
		if (PlayerInfo_Tutorial.NoTutorialTypeActiving())
		{
			return;
		}
		
		// Tutorials 1101 to 1103 show the click hint at once, and the chest variants leave the UI
		// untouched. The weapon-part variants start the chain WaitTime → OnWriterFinished →
		// OnClickContinueText.
		if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102)||PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103))
		{
			UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);
			UIHelper.SetVisible(m_BoxCollider, true);
		}
		else if(   (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest))
		        || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest))
		        || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest)))
		{
			//nothing to do
		}
		else if(   (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_WeaponPart))
		        || (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_WeaponPart)))
		{
			UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, false);
			// Hidden first so WaitTime can reveal the label, and later OnWriterFinished the
			// command sprite, in sequence.
			if (m_Tutorial.m_Des.gameObject.activeSelf)
				UIHelper.SetVisible<UILabel>(m_Tutorial.m_Des, false);
			if (m_Tutorial.m_Commond.gameObject.activeSelf)
				UIHelper.SetVisible<UISprite>(m_Tutorial.m_Commond, false);
			UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, true);

			m_Tutorial.m_Des.text = LanguageParser.TranslateLanguageID("guild014");
			StartCoroutine(WaitTime(0.5f));
		}
	}
	
	/// <summary>
	/// After the delay, shows the label and types it at 60 characters per second; OnWriterFinished
	/// runs when typing ends.
	/// </summary>
	IEnumerator WaitTime(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		m_Tutorial.m_Des.gameObject.SetActive(true);
		//显示新手教程文字描述
		TypewriterEffect TwEffect = null;
		m_Tutorial.m_Des.gameObject.AddComponent<TypewriterEffect>();		
		TwEffect = m_Tutorial.m_Des.GetComponent<TypewriterEffect>();
		
		TwEffect.OnWriterFinished = OnWriterFinished;
		TwEffect.charsPerSecond = 60;
		TwEffect.enabled = true;
		
	}
	
	void OnWriterFinished(GameObject obj)
	{		
		m_Tutorial.m_Commond.gameObject.SetActive(true);
		// The continue button is hooked only after the text has finished typing.
		UIHelper.AddBtnClickEventListener(m_Tutorial.m_ClickBtn, OnClickContinueText);
	}
	
	/// <summary>
	/// Swaps the text prompt for the click hint, the state tutorials 1101 to 1103 start in.
	/// </summary>
	void OnClickContinueText(GameObject go)
	{

		UIHelper.SetVisible(m_TutorialClick.m_TutorialClickRoot, true);
		UIHelper.SetVisible(m_BoxCollider, true);
		UIHelper.SetVisible(m_Tutorial.m_TutorialRoot, false);
    }

    /// <summary>
    /// Does nothing when the difficulty is already current.
    /// </summary>
    void SwitchDifficulty(int difficulty)
    {
        if (PlayerInfo.CurrentDifficulty == difficulty)
        {
            return;
        }

        var target_area = scrollPanel.CurItemIdx;
		var difficultyAreaLevelId = BattleEntrance.target_difficulty_area_level_id;
        // Keeps the thousands-and-up digits and the last digit, writes difficulty into the
        // hundreds and zeroes the tens: 1234 with difficulty 2 gives 1000 + 200 + 4 = 1204.
        difficultyAreaLevelId = difficultyAreaLevelId / 1000 * 1000 + difficulty * 100 + difficultyAreaLevelId % 10;
        // Hides the markers before the entrances are rebuilt for the new difficulty.
        OnScrollPreStart();
        PlayerInfo.ShowUISelect_ByDifficulty(difficulty);
        // The static target id is cleared, then toggling fires OnEnable, which re-evaluates the
        // entrance and re-clicks the stored stage.
        BattleEntrance.target_difficulty_area_level_id = 0;
        foreach (var battleEntrance in listBattleEntrance)
        {
            battleEntrance.gameObject.SetActive(false);
            battleEntrance.gameObject.SetActive(true);
        }
        // Forces the area name colour and highlight refresh for the new difficulty.
        OnScrollFinished(true);
        // target_area is the index shown before switching; if the re-clicked stage lies in another
        // area, the panel is moved back to that earlier index.
        if (curSelectArea - 1 != target_area)
        {
            scrollPanel.SetPanelPosition(target_area);
            //SetPanelPosition 之后 OnScrollFinished 还没执行，就手动更新curitemIdx
            scrollPanel.CurItemIdx = curSelectArea - 1;
        }
        RefreshDifficultyButtons();

        // Advances the openHardPVE teaching step after the switch.
        List<StepInfo> stepinfos = new List<StepInfo>();
        stepinfos.Add(new StepInfo(E_Teach.openHardPVE, string.Empty, false));
        TeachController.ExecutionNextStep(stepinfos, this.gameObject, false);
    }

    public void SwitchToNormal()
    {
        SwitchDifficulty(1);
    }

    public void SwitchToHard()
    {
        SwitchDifficulty(2);
    }

    /// <summary>
    /// Index 0 is difficulty 1 and index 1 is difficulty 2. A button is enabled when its difficulty
    /// is opened. ON shows only when it is both opened and current; OFF shows in every other case,
    /// including a current difficulty that is not opened.
    /// </summary>
    public void RefreshDifficultyButtons()
    {
        UIImageButtonSupportSelect[] buttons = new UIImageButtonSupportSelect[] { DifficultyButtonNormal, DifficultyButtonHard };
        for (int index = 0; index < buttons.Length; index++)
        {
            int difficulty = 1 + index;
            bool opened = PlayerInfo.DifficultyOpened(difficulty);
            bool selected = PlayerInfo.CurrentDifficulty == difficulty;
            buttons[index].isSelected = selected;
            buttons[index].isEnabled = opened;

            UIHelper.SetVisible(buttons[index].transform.FindChild("ON"), opened && selected);
            UIHelper.SetVisible(buttons[index].transform.FindChild("OFF"), !(opened && selected));
        }
    }
}
