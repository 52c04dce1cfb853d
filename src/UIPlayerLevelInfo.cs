/*
 * Shows the player's level and experience progress. It refreshes from PlayerInfo on Awake and on
 * demand, and is published through the static field while enabled.
 */
using UnityEngine;

public class UIPlayerLevelInfo : MonoBehaviour 
{
    public UILabel uiPlayerLevel;
    public UISlider uiExpProgressBar;

    public static UIPlayerLevelInfo sUIPlayerLvlInfo = null;

    public int playerLevel
    {
        // Reads the level back from the label text, or returns 0 when there is no label.
        get
        {
            if (uiPlayerLevel != null)
                return int.Parse(uiPlayerLevel.text);
            return 0;
        }
        set
        {
            UIHelper.SetLabelText(uiPlayerLevel, value.ToString());
        }
    }

    public int expProgressBar
    {
        set
        {
            if (uiExpProgressBar != null)
            {
                // Progress is the experience past this level's GetUpgradeExp value, divided by the
                // span to the next level's: values of 100 and 300 with 150 exp give 50 / 200 =
                // 0.25.
                int thisLevelExp = PVELevelInfo.GetUpgradeExp(PlayerInfo.level + 1) - PVELevelInfo.GetUpgradeExp(PlayerInfo.level);
                int thisBar = value - PVELevelInfo.GetUpgradeExp(PlayerInfo.level);
                uiExpProgressBar.value = (float)thisBar / (float)thisLevelExp;
            }
        }
    }

    void Awake()
    {
        RefreshPlayerLevelInfo();
    }

    void OnEnable()
    {
        sUIPlayerLvlInfo = this;
    }
    void OnDisable()
    {
        sUIPlayerLvlInfo = null;
    }

    public void RefreshPlayerLevelInfo()
    {
        playerLevel = PlayerInfo.level;
        expProgressBar = PlayerInfo.exp;
    }
}
