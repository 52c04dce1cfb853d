/*
 * Displays one upgrade material slot from the templateId and count the caller sets, showing owned
 * versus needed and coloring the count by whether the need is met.
 */
using UnityEngine;

public class UIArmorUpMaterialBtn : MonoBehaviour {

    public UILabel materialNumLabel;
    public UILabel materialNameLabel;
    public UISprite materialQualitySprite;
    public UISprite materialIconSprite;

    /// <summary>
    /// 用于记录当前这个晶石对应的templateId
    /// </summary>
    [HideInInspector]
    public int templateId;
    /// <summary>
    /// 用于记录当前这个晶石的需求数量
    /// </summary>
    [HideInInspector]
    public int count;

    /// <summary>
    /// 根据记录的templateId和count刷新晶石的显示UI
    /// templateId == -1 时表示该晶石的格子应当被隐藏
    /// </summary>
    public void RefreshMaterialUI()
    {
        if (templateId == -1)
        {
            gameObject.SetActive(false);
            return;
        }

        ItemTemplate template = null;
        Item.GetItemTemplate(templateId, out template);

        // The atlas is assigned before the icon sprite name is set, so the icon is looked up in
        // the item's own atlas.
        materialIconSprite.atlas = template.LoadAtlas();
        UIHelper.SetSprite(materialIconSprite, template.icon);
        UIHelper.SetSprite(materialQualitySprite, template.coloricon);
        materialNameLabel.text = LanguageParser.TranslateLanguageID(template.name);

        // The text reads owned/needed: owning 3 of 5 shows "3/5" in red, while owning 5 or more
        // turns it white.
        materialNumLabel.text = string.Format("{0}/{1}", PlayerInfo.GetItemCount(templateId), count);
        if (PlayerInfo.GetItemCount(templateId) < count)
        {
            UIHelper.SetLabelColor(materialNumLabel, Color.red);
        }
        else
        {
            UIHelper.SetLabelColor(materialNumLabel, Color.white);
        }

        // Activated last, which also undoes the hide from an earlier refresh with templateId -1.
        gameObject.SetActive(true);
    }

}
