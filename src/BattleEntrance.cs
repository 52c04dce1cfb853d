/*
 * Represents one level button on the area map. Each entrance registers with AreaContent in Awake.
 * On Start or re-enable it redraws its stars and background and clicks itself if it is the
 * targeted or current level. Clicking moves AreaContent's shared markers onto this entrance and,
 * for a new selection, calls AreaContent.SetContent. The static target id lets a difficulty switch
 * decide which entrance clicks itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BattleEntrance : MonoBehaviour {
	public AreaContent areaContent;
	public UILabel numberLabel;
	public UISprite backGround;
	public UISprite starSprite_1;
	public UISprite starSprite_2;
	public UISprite starSprite_3;
    private string spriteBaseName;

	/// <summary>
	/// 1-based area and level, packed with the current difficulty to form this entrance's level id.
	/// </summary>
	public int area;
	public int level;
	Color starOn = new Color(1, 1, 1);
	Color starOff = new Color(0.2f, 0.2f, 0.2f);

    /// <summary>
    /// Shared by all entrances. 0 means no target, and an entrance disabled through its parents resets it to 0.
    /// </summary>
    public static int target_difficulty_area_level_id = 0;
    void Start()
    {
        SetEntrance();
        doCheckEntranceShouldClicked();
    }

	void Awake ()
    {
		areaContent.listBattleEntrance.Add (this);
        spriteBaseName = backGround.spriteName;
	}

    /// <summary>
    /// Skipped until AreaContent.Start has run; afterwards each re-enable, such as the toggle in
    /// SwitchDifficulty, redraws and may re-click.
    /// </summary>
    private void OnEnable()
    {
        if (!areaContent.isStarted)
        {
            return;
        }
        SetEntrance();
        doCheckEntranceShouldClicked();
    }

    private void OnDisable()
    {
        // activeSelf is still true only when a parent was disabled; the entrance's own
        // SetActive(false) leaves the target in place.
        if (target_difficulty_area_level_id != 0 && gameObject.activeSelf)
        {
            target_difficulty_area_level_id = 0;
        }
    }

    /// <summary>
    /// Without a target, the entrance matching PlayerInfo's stored id clicks itself; with one, only
    /// the entrance matching the target does.
    /// </summary>
    private void doCheckEntranceShouldClicked()
    {
        if (target_difficulty_area_level_id == 0)
        {
            if (PlayerInfo.CurrentDifficultyAreaLevelId == Level.pack_difficulty_area_level(PlayerInfo.CurrentDifficulty, area, level))
            {
                OnClickEntrance();
            }
        }
        else
        {
            if (target_difficulty_area_level_id == Level.pack_difficulty_area_level(PlayerInfo.CurrentDifficulty, area, level))
            {
                OnClickEntrance();
            }
        }
    }

	/// <summary>
	/// Re-parents the four markers under this entrance's parent and places Position and Rotate at
	/// its position; toggling them off and on restarts them. Boss markers stay hidden. Marker and
	/// background sprites turn red when a level limit applies, white otherwise.
	/// </summary>
	public void ShowSelectEffect()
	{
		areaContent.Position.transform.parent = transform.parent;
        areaContent.Rotate.transform.parent = transform.parent;
        areaContent.positionBoss.transform.parent = transform.parent;
        areaContent.rotateBoss.transform.parent = transform.parent;

        areaContent.positionBoss.SetActive(false);
        areaContent.rotateBoss.SetActive(false);
        areaContent.Position.SetActive(false);
		areaContent.Position.SetActive(true);
		UnityCompatibilityHelper.GetComponentInChildren<UISprite>(areaContent.Position, true).panel.Refresh();
        areaContent.Position.transform.localPosition = transform.localPosition;
		StartCoroutine (delayDo (0.2f));

        areaContent.Rotate.SetActive(false);
        areaContent.Rotate.SetActive(true);
        areaContent.Rotate.transform.localPosition = transform.localPosition;

		LocalTaskItem stageLimit = Level.checkLevelLimit(PlayerInfo.CurrentDifficulty, area, level);

		bool levelCanAccess = (stageLimit == null);
		Color spriteColor = levelCanAccess? Color.white : Color.red;

		foreach (GameObject referenceSprite in new GameObject[]{areaContent.Position, areaContent.Rotate, backGround.gameObject})
		{
			foreach (UISprite tempSprite in referenceSprite.GetComponentsInChildren<UISprite>(true))
			{
				tempSprite.color = spriteColor;
			}
		}
	}
    public void OnClickEntrance()
    {
		ShowSelectEffect ();

		// The highlight always refreshes, but clicking the already selected level does not reload
		// the content.
		if (areaContent.curSelectArea == area && areaContent.curSelectLevel == level) return;

        int difficultyAreaLevelId = Level.pack_difficulty_area_level(PlayerInfo.CurrentDifficulty, area, level);
        
        areaContent.SetContent(Level.pack_difficulty_area_level(PlayerInfo.CurrentDifficulty, area, level));
        UnityEditorDebugLog.PrintLog(PlayerInfo.CurrentDifficultyAreaLevelId);
    }	
	IEnumerator delayDo(float delayTime)
	{
		yield return new WaitForSeconds (delayTime);
	}
    private void SetEntrance()
    {
        int difficultyAreaLevelId = Level.pack_difficulty_area_level(PlayerInfo.CurrentDifficulty, area, level);
        bool canEnter = PlayerInfo.CanEnterLevel(difficultyAreaLevelId);
        // Locked levels hide themselves; the background sprite below is still set.
        if (!canEnter)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Level 5 never turns its number label on here, and boss levels keep whatever text the
            // label had.
            if (level != 5)
            {
                numberLabel.gameObject.SetActive(true);
            }
            starSprite_1.gameObject.SetActive(true);
            starSprite_2.gameObject.SetActive(true);
            starSprite_3.gameObject.SetActive(true);
            int rank = PlayerInfo.GetLevelRank(difficultyAreaLevelId);
            // Same star bit mask as AreaContent.SetContent: 1, 2 and 4.
            if ((rank & 1) == 1) starSprite_1.color = starOn;
            else starSprite_1.color = starOff;
            if ((rank & 2) == 2) starSprite_2.color = starOn;
            else starSprite_2.color = starOff;
            if ((rank & 4) == 4) starSprite_3.color = starOn;
            else starSprite_3.color = starOff;
            if (!Level.IsBossLevel(difficultyAreaLevelId)) numberLabel.text = level.ToString();
        }

        // Hard uses the base name plus _Hard; the base comes from Awake, so repeated calls do not
        // stack the suffix.
        backGround.spriteName = PlayerInfo.CurrentDifficulty == 1 ? spriteBaseName : spriteBaseName + "_Hard";
        backGround.MakePixelPerfect();
    }
}
