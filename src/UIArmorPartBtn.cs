/*
 * A part button that shows one armor part's level and remembers that part's id for click handling.
 */
using UnityEngine;

public class UIArmorPartBtn : MonoBehaviour {

    public UILabel armorLevelLabel;
    public UISprite m_RedDot;

    /// <summary>
    /// 对应盔甲数据表中的id
    /// </summary>
    [HideInInspector]
    public int armorTid;

    public void RefreshArmorPartUI(int partId)
    {
        // Stored so UIArmor.OnClickArmorPartBtn can look the part up again from the clicked
        // button.
        armorTid = partId;
        ArmorLevelData data = PlayerInfo_Armor.GetArmorData(partId);
        armorLevelLabel.text = string.Format(LanguageParser.TranslateLanguageID("06900081"), data.level.ToString());
    }
}
