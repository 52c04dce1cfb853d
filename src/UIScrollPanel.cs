using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pages a row of items m_ScrollLen apart (a vertical list runs down, a horizontal one right): the
/// panel moves so that item CurItemIdx sits where the panel started. A drag moves it freely, past
/// the ends only with allowDragOutBorder; letting go scrolls to the nearest page of
/// PageScrollItemCount items. SetPanelPosition scrolls to an item. When a scroll stops CurItemIdx is
/// that item, OnScrollFinished says whether it changed, and OnItemChange runs on a change.
/// </summary>
public class UIScrollPanel : MonoBehaviour
{
	public float m_ScrollLen = 100f;
	public bool horizontal;
	public int ScrollItemCount;
	public int PageScrollItemCount = 1;
	public bool allowDragOutBorder;
	// The nodes the panel pages, added by the screen that fills it.
	public List<GameObject> listScrollNodes = new List<GameObject>();
	public List<EventDelegate> OnItemChange = new List<EventDelegate>();

	[NonSerialized]
	public Callback OnScrollPreStart;
	[NonSerialized]
	public Callback OnDragStart;
	[NonSerialized]
	public Callback<bool> OnScrollFinished;

	public int CurItemIdx { get; set; }

	Vector3 origin;
	float offset;
	int targetIdx = -1;
	bool dragging;

	void Awake()
	{
		origin = transform.localPosition;
	}

	public void SetPanelPosition(int index)
	{
		targetIdx = index;
	}

	void OnDrag(Vector2 delta)
	{
		if (!dragging)
		{
			dragging = true;
			targetIdx = -1;
			if (OnScrollPreStart != null)
				OnScrollPreStart();
			if (OnDragStart != null)
				OnDragStart();
		}
		offset += horizontal ? -delta.x : delta.y;
		if (!allowDragOutBorder)
			offset = Mathf.Clamp(offset, 0f, Mathf.Max(0, ScrollItemCount - 1) * m_ScrollLen);
		Place();
	}

	void OnPress(bool pressed)
	{
		if (pressed || !dragging)
			return;
		dragging = false;
		int page = Mathf.Max(1, PageScrollItemCount);
		int index = m_ScrollLen > 0f ? Mathf.RoundToInt(offset / (m_ScrollLen * page)) * page : 0;
		SetPanelPosition(Mathf.Clamp(index, 0, Mathf.Max(0, ScrollItemCount - 1)));
	}

	void Update()
	{
		if (targetIdx < 0)
			return;
		// Ten items a second.
		offset = Mathf.MoveTowards(offset, targetIdx * m_ScrollLen, m_ScrollLen * 10f * Time.deltaTime);
		Place();
		if (offset != targetIdx * m_ScrollLen)
			return;
		bool changed = CurItemIdx != targetIdx;
		CurItemIdx = targetIdx;
		targetIdx = -1;
		if (OnScrollFinished != null)
			OnScrollFinished(changed);
		if (changed)
			EventDelegate.Execute(OnItemChange);
	}

	void Place()
	{
		transform.localPosition = origin + (horizontal ? Vector3.left : Vector3.up) * offset;
	}
}
