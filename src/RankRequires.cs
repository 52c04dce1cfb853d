/*
 * Shows a popup listing the requirements for something, each as a heading label followed by a
 * value label that is white when met and red when not. A caller fills it through
 * CreateRankRequiresInfo. Awake wires the two buttons, and both destroy the popup. The strengthen
 * button also hides UISelect and opens UICharacter with a return callback that shows UISelect
 * again.
 */
using UnityEngine;

public class RankRequires : MonoBehaviour
{
    public GameObject requiresUI;

    public UILabel Requires_Title;
    public UILabel[] Requires_Conditions;
    public GameObject LaterAgainBtn;
    public GameObject StrengthBtn;

    string text;
    int label_info_count;

    public static RankRequires instance;

    /// <summary>
    /// Passed to UICharacter as its return callback, so leaving that screen shows the selection
    /// screen again.
    /// </summary>
    static void returnCallback()
    {
        UIManager.SetUIVisible("UISelect", true);
    }

    void Awake()
    {
        RegisterEvent();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Each non-empty limit string takes two consecutive labels, so Requires_Conditions needs up to
    /// eight entries. For example, with only levelup_limit and area_limit set, labels 0 and 1 get
    /// the level rows and labels 2 and 3 get the area rows. Labels after the last one written keep
    /// whatever text they had.
    /// </summary>
    public void CreateRankRequiresInfo(string name, bool levelup_enough, string levelup_limit,
        bool attr_enough, string attr_type, string attr_limit, bool stagr_enough, string areainfo, string levelinfo, string stage_limit, bool area_enough, string area_limit)
    {
        Requires_Title.color = Color.red;
        Requires_Title.text = name;

        text = string.Empty;
        label_info_count = 0;

        string str;
        if (!levelup_limit.Equals(string.Empty))
        {
            // NGUI color markup, white when the requirement is met and red when not, closed by the
            // trailing [-].
            str = levelup_enough ? "[ffffff]" : "[ff0000]";
            Requires_Conditions[label_info_count].text = LanguageParser.TranslateLanguageID("00032011");
            label_info_count++;
            Requires_Conditions[label_info_count].text = str + levelup_limit + " [-]";
            label_info_count++;
        }
        if (!attr_type.Equals(string.Empty))
        {
            str = attr_enough ? "[ffffff]" : "[ff0000]";
            Requires_Conditions[label_info_count].text = string.Format(LanguageParser.TranslateLanguageID("00032012"), attr_type);
            label_info_count++;
            Requires_Conditions[label_info_count].text = str + attr_limit + " [-]";
            label_info_count++;
        }
        if (!stage_limit.Equals(string.Empty))
        {
            str = stagr_enough ? "[ffffff]" : "[ff0000]";
            Requires_Conditions[label_info_count].text = string.Format(LanguageParser.TranslateLanguageID("00032013"), areainfo,levelinfo);
            label_info_count++;
            Requires_Conditions[label_info_count].text = str + stage_limit + LanguageParser.TranslateLanguageID("00032016") + " [-]";
            label_info_count++;
        }
        if (!area_limit.Equals(string.Empty))
        {
            str = area_enough ? "[ffffff]" : "[ff0000]";
            Requires_Conditions[label_info_count].text = LanguageParser.TranslateLanguageID("00032014");
            label_info_count++;
            Requires_Conditions[label_info_count].text = str + area_limit + LanguageParser.TranslateLanguageID("00032016") + " [-]";
            label_info_count++;
        }
    }
    private void RegisterEvent()
    {
        UIEventListener.Get(LaterAgainBtn).onClick = LaterAgain;
        UIEventListener.Get(StrengthBtn).onClick = Strength;
    }

    void LaterAgain(GameObject btn)
    {
        Object.Destroy(gameObject);
    }

    void Strength(GameObject btn)
    {
        Object.Destroy(gameObject);
        UIManager.SetUIVisible("UISelect", false);
        GameObject obj = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UICharacter");
        obj.GetComponent<UIBase>().setReturn(new ReturnCallback(returnCallback));
    }
}
