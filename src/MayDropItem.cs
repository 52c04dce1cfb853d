/*
 * Shows a level's possible drops in a fixed row of icon slots. Each id that resolves to an item
 * template fills the next slot, ids that do not resolve are skipped without a gap, and the
 * remaining slots are hidden.
 */
using UnityEngine;
using System.Collections;

public class MayDropItem : MonoBehaviour
{
	
	public UIAtlas altas;
	public Font font;
	public GameObject[] icons = new GameObject[4];
	
	public void CreateItem(ArrayList item_template_ids, bool fade_in)
	{
		int item_count = 0;
		if (item_template_ids != null)
		{
			for (int i = 0; i < item_template_ids.Count; i++)
			{
				// Entries must be boxed ints, and no more ids may resolve than there are icons.
				int item_template_id = (int)item_template_ids[i];
				ItemTemplate item_temp = null;
				if (Item.GetItemTemplate(item_template_id, out item_temp))
				{
					UIHelper.SetVisible(icons[item_count], true);
					ItemIcon itemicon = icons[item_count].GetComponent<ItemIcon>();
					itemicon.ShowByItemTemplate(item_temp);
					if (fade_in)
					{
						TweenAlpha tp = icons[item_count].GetComponent<TweenAlpha>();
						// Adds a TweenAlpha when the icon lacks one, then restarts it from 0 to 1.
						if (tp == null)
						{
							tp = icons[item_count].AddComponent<TweenAlpha>();
						}
						tp.Reset();
						tp.enabled = true;
						tp.from = 0;
						tp.to = 1;
					}
					item_count++;
				}
			}
		}
		for(;item_count < icons.Length; item_count++)
		{
			UIHelper.SetVisible(icons[item_count], false);
		}
	}
}
