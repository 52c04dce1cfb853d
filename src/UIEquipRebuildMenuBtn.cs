/*
 * Shows one material needed for an equipment rebuild: its icon and colour icon, its name tinted by
 * quality, and an owned/needed count that turns red when the caller has set state to false.
 */
using UnityEngine;

public class UIEquipRebuildMenuBtn : MonoBehaviour
{
    [SerializeField]
    protected UILabel desc;
    [SerializeField]
    protected UISprite icon;
    [SerializeField]
    protected UISprite colorIcon;
    [SerializeField]
    protected UILabel number;

    internal int itemId;
    internal int need;

    internal bool state;

    public void Refresh()
    {
        var template = Item.GetItemTemplate(itemId);
        icon.atlasBundleName = template.LoadAtlasName();
        UIHelper.SetSprite(icon, template.icon);
        UIHelper.SetSprite(colorIcon, template.coloricon);
        UIHelper.SetLabelText(desc, template.name);
        // Falls back to Item.Color_Quality() when the template has no qualityColor.
        UIHelper.SetLabelColor(desc, template.qualityColor ?? Item.Color_Quality());
        // Only the owned part is wrapped in the NGUI colour tag, so owning 3 of 5 with state false
        // shows "[ff0000]3[-]/5" and just the 3 is red.
        UIHelper.SetLabelText(number, string.Format(state ? "{0}/{1}" : "[ff0000]{0}[-]/{1}", PlayerInfo.GetItemCount(itemId), need));
    }
}
