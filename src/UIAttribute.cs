/*
 * Drives one attribute row: a name label, an icon sprite, a value label and a max-value label. On
 * Awake the name and icon are filled from language IDs set in the inspector, and callers can then
 * overwrite or extend the texts.
 */
using UnityEngine;

public class UIAttribute : MonoBehaviour 
{
    public UILabel attriName;
    public UISprite icon;
    public UILabel attriValue;

    public string strAttriNameID;
    public string strIcon;

    public GameObject maxValueDesc;
    public UILabel maxValueLabel;

	void Awake()
    {
        // Both IDs go through LanguageParser, so strIcon names a language entry whose translation
        // is the sprite name.
        UIHelper.SetLabelText(attriName, LanguageParser.TranslateLanguageID(strAttriNameID));
        UIHelper.SetSprite(icon, LanguageParser.TranslateLanguageID(strIcon));
    }

    //设置属性名
    public void SetAttributeName(string strText)
    {
        UIHelper.SetLabelText(attriName, strText);
    }

    //设置属性名和描述添加的位置
    public void SetAttributeNameAddDesc(string strText, AttributeAddPos pos)
    {
        // Builds on the label's current text, so each call adds the text again; AttributeAddPos
        // values other than PostFix and PreFix leave the name unchanged.
        string finalString = attriName.text;
        switch (pos)
        {
            case AttributeAddPos.PostFix:
                finalString = finalString + strText;
                break;
            case AttributeAddPos.PreFix:
                finalString = strText + finalString;
                break;
        }
        UIHelper.SetLabelText(attriName, finalString);
    }
    //设置属性值
    public void SetAttributeValue(string strValue)
    {
        UIHelper.SetLabelText(attriValue, strValue);
    }
    //设置属性最大值
    public void SetAttributeMaxValue(string strMaxValue)
    {
        // Only sets the label text; the maxValueDesc object is not shown or hidden here.
        UIHelper.SetLabelText(maxValueLabel, strMaxValue);
    }
}
