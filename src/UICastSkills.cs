/*
 * Runs the active-skill panel of a battle screen. On Start it shows the pop-up skill list, hides
 * the toggle list and wires the toggle button, which then shows or hides the pop-up list.
 * CreateSkillIcon loads one UISkillIcon per call into the first free of five slots. It parents the
 * icon under the matching entry of uiSkillIconParent and links the icon and the SkillComponent to
 * each other.
 */
using UnityEngine;

//显示战斗场景中，使用的主动技能界面
public class UICastSkills : MonoBehaviour {

	/// <summary>
	/// 战斗游戏界面中技能菜单与技能按钮的父节点
	/// </summary>
	public Transform uiPopUpSkillListParent;
	public Transform uiToggleSkillListParent;

	/// <summary>
	/// 战斗游戏界面中，技能图标所在节点
	/// </summary>
	public Transform[] uiSkillIconParent;

	/// <summary>
	/// 点击此按钮，弹出修改技能装备的界面
	/// </summary>
	public UIButton uiToggleSkillList;

	/// <summary>
	/// Found in Awake under the scene object named "Player"; it stays null when no such object
	/// exists.
	/// </summary>
	PlayerController playerController;

    //技能图标
    UISkillIcon[] mSkillIcons = new UISkillIcon[5];

    void Awake()
    {
        GameObject mPlayer = GameObject.Find("Player");
        if (mPlayer != null) {
			playerController = mPlayer.transform.GetComponentInChildren<PlayerController>();
        }
    }

    void Start()
    {
        InitMember();
		RegisterCtrlEvent();
    }

	/// <summary>
	/// 初始化
	/// </summary>
	void InitMember()
	{
		//技能的列表界面开启
		if (uiPopUpSkillListParent != null)		uiPopUpSkillListParent.gameObject.SetActive(true);
		//技能按钮的界面关闭
		if (uiToggleSkillListParent != null)	uiToggleSkillListParent.gameObject.SetActive(false);
	}

    /// <summary>
    /// 创建技能图标
    /// </summary>
    public void CreateSkillIcon(SkillComponent skillComponent)
    {
        // A null component or missing skillData is ignored without creating an icon.
        if (skillComponent != null && skillComponent.skillData != null)
        {
            for (int i = 0; i < mSkillIcons.Length; ++i)
            {
                // Only the first null slot is used; when all five are taken, the call does
                // nothing.
                if (mSkillIcons[i] == null)
                {
                    mSkillIcons[i] = ResourcesLoad.LoadUI_ClassName<UISkillIcon>();
                    if (mSkillIcons[i] != null)
                    {
                        skillComponent.icon = mSkillIcons[i];
                        ResourcesLoad.AddToParent(uiSkillIconParent[i].gameObject, mSkillIcons[i].gameObject);
                        mSkillIcons[i].skillData = skillComponent.skillData;
                        mSkillIcons[i].slot = i;
                        mSkillIcons[i].isLock = false;

                        UIHelper.SetVisible<UILabel>(mSkillIcons[i].uiUseTimes, true);
                    }
                    // Leaves after the first empty slot even if loading failed, so a failed load
                    // leaves that slot null for the next call.
                    break;
                }
            }
        }
    }

	/// <summary>
	/// 注册事件方法
	/// </summary>
	void RegisterCtrlEvent()
	{
		// Assigning onClick replaces any handler already on the button, rather than adding to it.
		UIEventListener.Get (uiToggleSkillList.gameObject).onClick = OnClickedToggleSkillList;
	}

	/// <summary>
	/// 点击[切换]装备的技能列表
	/// </summary>
	/// <param name="go">Go.</param>
	void OnClickedToggleSkillList(GameObject go)
	{
		//从技能按钮列表中弹出技能列表
        if (uiPopUpSkillListParent != null)   uiPopUpSkillListParent.gameObject.SetActive(!uiPopUpSkillListParent.gameObject.activeInHierarchy);
	}
}
