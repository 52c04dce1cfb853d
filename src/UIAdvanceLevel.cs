/*
 * Shows a level badge as a row of child UISprite objects: an optional prefix sprite, then one
 * digit sprite per digit of Level + 1. Because of ExecuteInEditMode, Update runs in the editor as
 * well as in play. Each frame it compares the public settings with the last applied values. A
 * change in alpha or depth is pushed to every child sprite. A change in Level, alignment or
 * spacing destroys the row and rebuilds it through RecreateSprites, which makes each sprite with
 * createSprite and then lays them out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class UIAdvanceLevel : MonoBehaviour
{
    /// <summary>
    /// 图片atlas
    /// </summary>
    public UIAtlas Atlas;
    /// <summary>
    /// 进阶前缀图片名
    /// </summary>
    public string PrefixSpriteName;
    /// <summary>
    /// 数字sprite名字格式
    /// </summary>
    public string NumberSpriteNameFormat;
    /// <summary>
    /// 对齐方式
    /// </summary>
    public TextAlignment TextAlign;
    /// <summary>
    /// 深度(为其他UI的层次关系做准备)
    /// </summary>
    public int depth = 0;
    /// <summary>
    /// sprites的Level
    /// </summary>
    [Range(0, 24)]
    public int Level = 0;
    /// <summary>
    /// 图片间的距离
    /// </summary>
    public int spacing = -28;
    /// <summary>
    /// 透明度
    /// </summary>
    [Range(0, 1)]
    public float alpha = 1;

    [SerializeField, HideInInspector]
    int lastSpacing = 0;
    [SerializeField, HideInInspector]
    TextAlignment lastAlign = TextAlignment.Left;
    /// <summary>
    /// Starts at -1 while Level's range starts at 0, so the first Update always rebuilds; the alpha
    /// and depth sentinels are also -1, outside their usual ranges, so the first frame applies them
    /// too.
    /// </summary>
    int lastDepth = -1;
    float lastAlpha = -1;
    int lastLevel = -1;

    /// <summary>
    /// Level 0 displays as "1" and Level 24 as "25", so the row can hold one or two digit sprites.
    /// </summary>
    int DisplayLevel
    {
        get { return Level + 1; }
    }

    // Use this for initialization
    void Start () {
        // Builds the row at once, without waiting for the first frame.
        Update();
    }
	
	// Update is called once per frame
	void Update () {

	    if (alpha != lastAlpha)
	    {
            lastAlpha = alpha;

	        UpdateSprites(sprite => sprite.alpha = alpha);
	    }
        if(depth != lastDepth)
	    {
            lastDepth = depth;

	        UpdateSprites(sprite => sprite.depth = depth);
	    }

        // Position and sprite count depend on these three values, so only they trigger a full
        // rebuild; alpha and depth are patched in place.
        if (Level != lastLevel || TextAlign != lastAlign || spacing != lastSpacing)
        {
            lastLevel = Level;
            lastAlign = TextAlign;
            lastSpacing = spacing;

            RecreateSprites();
        }
    }

    public void UpdateSprites(Action<UISprite> action)
    {
        // Passing true includes inactive children, and the root object's own UISprite if it has
        // one.
        var sprites = transform.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < sprites.Length; i++)
            action(sprites[i]);
    }

    public void RecreateSprites()
    {
        //销毁旧的
        foreach (var sprite in transform.GetComponentsInChildren<UISprite>(true))
        {
            // The root is skipped so that a UISprite on this object is not destroyed with it.
            // DestroyImmediate is used because deferred Destroy does not run in edit mode.
            if(sprite.gameObject != gameObject)
                DestroyImmediate(sprite.gameObject);
        }

        int width = 0;
        // Never empty, since an int always formats to at least one digit.
        string levelString = DisplayLevel.ToString();
        List<UISprite> sprites = new List<UISprite>();

        if (!string.IsNullOrEmpty(PrefixSpriteName))
        {
            var prefix = createSprite(PrefixSpriteName);
            width += prefix.width + spacing;
            sprites.Add(prefix);
        }
        for (int i = 0; i < levelString.Length; i++)
        {
            // Subtracting '0' turns a digit character into its number, so with a format such as
            // "num_{0}" the character '2' gives "num_2".
            string spriteName = string.Format(NumberSpriteNameFormat, levelString[i] - '0');

            var sprite = createSprite(spriteName);
            // Each sprite adds its native width plus spacing; with the default negative spacing of
            // -28, neighbours overlap.
            width += sprite.width + spacing;
            sprites.Add(sprite);
        }

        if (sprites.Count > 0)
        {
            // Removes the spacing added after the last sprite. With a prefix 40 wide and two
            // digits 30 wide each: (40-28)+(30-28)+(30-28)=16, then 16+28=44.
            width -= spacing;
        }

        if (sprites.Count == 0)
            return;

        int offsetX = 0;
        switch (TextAlign)
        {
            case TextAlignment.Left:
                offsetX = 0;
                break;
            case TextAlignment.Center:
                // Integer division: a width of 45 gives an offset of -22.
                offsetX = -width / 2;
                break;
            case TextAlignment.Right:
                offsetX = -width;
                break;
        }

        foreach (var sprite in sprites)
        {
            // Each position is a sprite's centre, found by advancing half its width. With Left
            // alignment and widths 40 and 30, the first sprite sits at 20 and offsetX becomes
            // 20+20-28=12; the second sits at 12+15=27.
            offsetX += sprite.width / 2;
            sprite.transform.localPosition = new Vector3(offsetX, 0, 0);
            offsetX += sprite.width / 2 + spacing;
            // New sprites get the current depth and alpha here, because Update only reapplies
            // these when they change.
            sprite.depth = depth;
            sprite.alpha = alpha;
        }
    }

    private UISprite createSprite(string spriteName)
    {
        var sprite = new GameObject(spriteName, typeof(UISprite)).GetComponent<UISprite>();
		// Passing false keeps the new object's local transform relative to this object instead of
		// its world position.
		sprite.transform.SetParent(transform,false);
        sprite.atlas = Atlas;
        sprite.spriteName = spriteName;
        // Sizes the sprite to the atlas image, which gives the widths the layout adds up.
        sprite.MakePixelPerfect();
        return sprite;
    }
}
