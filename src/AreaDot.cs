/*
 * Builds one page dot per area of the current difficulty as children of this object and marks the
 * scrolled area's dot; AreaContent calls SetSelectDot after each scroll.
 */
using UnityEngine;

public class AreaDot : MonoBehaviour {

    public UIScrollPanel scrollPanel;
    public UIAtlas altas;
    public int curIndex;
    private int lastIndex;
    private int horOffset = 16;
    private string selectSprite = "PageSelcet";
    private string commonSprite = "PageUnSelcet";
	void Start () {
        // Dots are 10 by 10 and 16 units apart, so 4 areas sit at x 0, 16, 32, 48. The count is
        // also given to the scroll panel so its items match the dots.
        int count = Level.GetDifficultyAreaCount(PlayerInfo.CurrentDifficulty);
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject();
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.atlas = altas;
            sprite.spriteName = commonSprite;
            sprite.width = sprite.height = 10;
            sprite.depth = 3;
            go.transform.parent = gameObject.transform;
            go.transform.localPosition = new Vector3((float)(horOffset * i), 0, 0);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = new Vector3(1, 1, 1);
        }
		scrollPanel.ScrollItemCount = count;
        scrollPanel.SetPanelPosition(0);
        SetSelectDot(0);
	}

	/// <summary>
	/// Child index equals scroll index, so index must be below the number of children.
	/// </summary>
	public void SetSelectDot(int index)
    {
        lastIndex = curIndex;
        curIndex = index;
        gameObject.transform.GetChild(lastIndex).gameObject.GetComponent<UISprite>().spriteName = commonSprite;
        gameObject.transform.GetChild(curIndex).gameObject.GetComponent<UISprite>().spriteName = selectSprite;
    }
}
