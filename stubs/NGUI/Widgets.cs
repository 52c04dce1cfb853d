// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and assets (UIAtlas, UIFont): they keep their state, nothing is drawn.
using System;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow }

    public string text = "";
    public int fontSize = 16;
    public Font trueTypeFont;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;

    // The text the label came with (a language key or a format), which ShowText/ShowDefaultText translate.
    string mDefaultText;

    void Awake() { if (mDefaultText == null) mDefaultText = text; }

    string defaultText { get { return mDefaultText ?? (mDefaultText = text); } }

    /// <summary>Shows the label with the translation of the key, or of its own text when none is given.</summary>
    public void ShowText(string key = null)
    {
        text = Translate(key ?? defaultText);
        gameObject.SetActive(true);
    }

    /// <summary>Shows the label with its own (translated) text used as a format for the arguments.</summary>
    public void ShowDefaultText(params object[] args)
    {
        text = string.Format(Translate(defaultText), args);
        gameObject.SetActive(true);
    }

    static MethodInfo sTranslate;

    // The game's language table (LanguageParser.TranslateLanguageID) is compiled after this library: found by name.
    static string Translate(string key)
    {
        if (sTranslate == null)
        {
            foreach (Assembly a in System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(UILabel).Assembly).Assemblies)
            {
                Type t = a.GetType("LanguageParser");
                if (t != null) { sTranslate = t.GetMethod("TranslateLanguageID", new Type[] { typeof(string) }); break; }
            }
            if (sTranslate == null) return key;
        }
        return (string)sTranslate.Invoke(null, new object[] { key });
    }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Filled }

    public UIAtlas atlas;
    public string spriteName;
    public Type type;
    public float fillAmount = 1f;
    // The name of the asset bundle the atlas comes from.
    public string atlasBundleName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    // The name of the asset bundle the texture comes from.
    public string assetTextureBundleName;
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
