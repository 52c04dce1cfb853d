/*
 * Base for leaderboard rows: Awake caches the row's UIDragPanelContents so SetContentPanel can
 * attach it to a draggable panel, and SetInfo is an empty hook for subclasses.
 */
using UnityEngine;

public class UIRankItem : MonoBehaviour 
{
	private UIDragPanelContents content;
	
	protected virtual void Awake () 
	{
		content = GetComponent<UIDragPanelContents>();
	}
	
	public void SetContentPanel(UIDraggablePanel panel)
	{
		// Does nothing when the panel is null or the row has no UIDragPanelContents component.
		if (panel == null || content == null)
			return;
		
		content.draggablePanel = panel;
	}
	
	public virtual void SetInfo(RankData data)
	{
		
	}
}
