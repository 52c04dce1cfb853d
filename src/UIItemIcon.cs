/*
 * Displays an item icon with name and count labels. Setting itemId looks up the ItemTemplate; an
 * unknown id clears the name, hides the count and renames the object. Other members set the icon,
 * count text and label positions.
 */
using UnityEngine;

public class UIItemIcon : MonoBehaviour {

	public UILabel uiName;
	public UILabel uiNum;

	public UISprite uiIcon;

	private int mItemId;
	private ItemTemplate template;

    public int itemId {
		set {
			mItemId = value;
			// Ids of 0 or below skip the lookup and take the unknown-item branch.
			if (mItemId > 0 && Item.GetItemTemplate (mItemId, out template) && template != null)
			{
				ItemName = template.name;
			}
			else
			{
				ItemName = string.Empty;
				visibleNum = false;
                // Only invalid ids rename the object, e.g. id 0 gives "UIItemIcon0".
                gameObject.name = "UIItemIcon" + mItemId;
			}
		}
	}

	public string ItemName
	{
		set
		{
            UIHelper.SetLabelText(uiName, value);
		}
	}

	public bool visibleNum
	{
		set
		{
			if (uiNum != null)		uiNum.gameObject.SetActive (value);
		}
	}

	public bool visibleIcon
	{
		set
		{
			if (uiIcon != null)		uiIcon.gameObject.SetActive (value);
		}
	}
	
	public void SetItemIcon(string spriteName)
	{
        UIHelper.SetSprite(uiIcon, spriteName);
	}

	public void SetItemNum(int num)
	{
        // A count of 3 shows as "x3".
        UIHelper.SetLabelText(uiNum, string.Format("x{0}", num));
	}

	public void SetItemNumPosition(Vector3 pos)
	{
		if (uiNum == null)	
			return;
		uiNum.transform.localPosition = pos;
	}

    /// <summary>
    /// 设置名字和个数的位置偏移量
    /// </summary>
    /// <param name="offset"></param>
    public void SetNameAndNumPosOffset(Vector3 offset) {
        if (this.uiNum == null || this.uiName == null)	
			return;
        Vector3 namePos = this.uiName.transform.localPosition;
		// The count label is placed relative to the name label's current position, not to its own.
		this.uiNum.transform.localPosition = namePos + offset;
    }
}
