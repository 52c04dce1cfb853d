/*
 * Fills one task row from a TaskData: ShowTask stores the task id, sets the title and icon, shows
 * either the done button or the go button with a progress label, fills up to three reward slots
 * and hides the rest. Awake wires both buttons once, and they pass the stored id to OnClickGo and
 * OnClickDone, so the owner must assign those callbacks and call ShowTask before a click.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskSystemItem : UIBase
{
    /// <summary>
    /// Caps the reward slots shown; rewardIcon and rewardCount are indexed up to this count, so
    /// each needs at least three entries.
    /// </summary>
    private const int MAX_REWARD_ITEM_COUNT = 3;
    public UISprite taskIcon;
    public UIButtonSticky GoBtn;
    public UIButtonSticky DoneBtn;
    public UILabel Name;
    public UILabel waitFinish;
    public List<UISprite> rewardIcon = new List<UISprite>();
    public List<UILabel> rewardCount = new List<UILabel>();
    public Callback<int> OnClickGo;
    public Callback<int> OnClickDone;
    /// <summary>
    /// Written by ShowTask and read by both click handlers, so a click reports the task last shown.
    /// </summary>
    private int TaskId;

    protected override void Awake()
    {
        this.RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIEventListener.Get(GoBtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickGoBtn);
        UIEventListener.Get(DoneBtn.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickDoneBtn);
    }

    private void OnClickGoBtn(GameObject go)
    {
        OnClickGo(TaskId);
    }

    private void OnClickDoneBtn(GameObject go)
    {
        OnClickDone(TaskId);
    }
    /// <summary>
    /// 获取任务奖励
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    private ItemTemplate GetNormalItemTemp(int itemId)
    {
        ItemTemplate itemTemplate = null;
        if (Item.GetItemTemplate(itemId, out itemTemplate))
        {
            return itemTemplate;
        }
        return null;
    }

    private bool CanShowGoBtn(TaskData data)
    {
        return true;
    }
    /// <summary>
    /// 显示任务信息
    /// </summary>
    /// <param name="data"></param>
    public void ShowTask(TaskData data)
    {
        TaskId = data.TaskID;
        UIHelper.SetLabelText(this.Name, data.GetTitle(false));
        UIHelper.SetSprite(this.taskIcon, data.icon, null, false);
        if (data.isFinish)
        {
            DoneBtn.gameObject.SetActive(true);
            waitFinish.gameObject.SetActive(false);
            GoBtn.gameObject.SetActive(false);
        }
        else
        {
            DoneBtn.gameObject.SetActive(false);
            waitFinish.gameObject.SetActive(true);
            GoBtn.gameObject.SetActive(true);
            // Checked only for unfinished tasks; when it fails the go button's label turns red and
            // the button is disabled.
            if (!LS.LSTaskModule.Instance.CanAccept(TaskId, true))
            {
                UIHelper.SetLabelColor(GoBtn.transform.FindChild("Label").GetComponent<UILabel>(), Color.red);
                GoBtn.isEnabled = false;
            }
        }
        // i is declared outside the loop so the hiding loop at the end continues from the first
        // unused slot.
        int i = 0;
        // Example: with five rewards count is 3 and slots 0 to 2 are filled; with one reward only
        // slot 0 is filled and slots 1 and 2 are hidden below.
        int count = data.rewards.Count > MAX_REWARD_ITEM_COUNT ? MAX_REWARD_ITEM_COUNT : data.rewards.Count;
        for (; i < count; i++)
        {
            rewardCount[i].gameObject.SetActive(true);
            rewardIcon[i].gameObject.SetActive(true);
            int ItemId = data.rewards[i].id;

            UIHelper.SetLabelText(rewardCount[i], data.rewards[i].number.ToString());
            ItemTemplate itemData = null;
            // If no template is found the count is still shown but the icon keeps the sprite it
            // already had.
            if (Item.GetItemTemplate(ItemId, out itemData))
            {
                rewardIcon[i].atlas = itemData.LoadAtlas();
                UIHelper.SetSprite(rewardIcon[i], itemData.icon, null, false);
            }
        }
        switch (data.condition.key)
        {
            case "HERO_LEVEL":
            case "PASS_BARRIER":
            case "DAY_PVP_COUNT":
            case "ZOMBIE_SETTLE":
            case "ALL_POWER":
            case "ONE_ARMOR_LEVEL":
            case "WEAPON_COLLECTION":
            case "WEAPON_LEVEL":
            case "WEAPON_STAR":
            case "PVP_COUNT":
            case "BUY_DIAMONDS":
            case "BUY_GOLD_COUNT":
            case "ENEMY_KILL":
            case "ENEMY_KILL_HEAD":
            case "DESTROY_SETTLE":
            case "CRAZY_SETTLE":
            case "DAY_BUY_GOLD_COUNT":
            case "SPEND_DIAMOND":
            case "DAY_1V1_PVP_WIN_COUNT":
                // For these keys the label reads progress over target, with the target taken from
                // the last entry of cond; progress 4 with cond [1, 10] shows "4/10".
                UIHelper.SetLabelText(waitFinish,data.TaskProgressCount + "/" + data.condition.cond[data.condition.cond.Count - 1]);
                break;
            default:
                // Any other key shows a fixed translated text instead of a count.
                UIHelper.SetLabelText(waitFinish, LanguageParser.TranslateLanguageID("99990056") );
                break;
        }
        for (; i < MAX_REWARD_ITEM_COUNT; i++)
        {
            rewardCount[i].gameObject.SetActive(false);
            rewardIcon[i].gameObject.SetActive(false);
        }
    }
}
