/*
 * Shows a tutorial dialogue bubble. The typed ShowTalk maps known talk types to translated text
 * and stores a callback, and the string overload shows given text. Both show the root and start a
 * coroutine that, after half a second of real time, types the text and fades in the command
 * sprite. When typing finishes, the continue button gets its listener. A click runs the stored
 * callback, destroys the bubble and asks the tutorial controller to run a list of steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITeach_Talk : MonoBehaviour
{
    public GameObject teach_root;
    public UILabel label_talk_content;
    public UISprite sprite_commond;
    public UITexture texture_npc;
    public GameObject btn_continue;

    private E_Teach_Talk talk_type;
    private TweenAlpha commond_tween_alpha;
    private int click_continue_count = 0;

    /// <summary>
    /// Returning true from the callback asks TryCallBack to destroy the bubble.
    /// </summary>
    public delegate bool CALLBACK_OUTER();
    private CALLBACK_OUTER callback_outer;

    public void ShowTalk(E_Teach_Talk _talk_type, CALLBACK_OUTER _click_continue_callback)
    {
        // is_invalid is set true only for the talk types listed below, and only then are the type
        // and callback stored and the bubble shown; any other type does nothing.
        bool is_invalid = false;

        // 开始守护王国
        if (_talk_type == E_Teach_Talk.TowerBeingAttack)
        {
            is_invalid = true;
            UIHelper.SetLabelText(label_talk_content, LanguageParser.TranslateLanguageID("guild001"));
        }
        // 瞄准攻击
        else if (_talk_type == E_Teach_Talk.Aim_AttackEnd)
        {
            is_invalid = true;
            UIHelper.SetLabelText(label_talk_content, LanguageParser.TranslateLanguageID("guild007"));
        }
        // 结束抽奖
        else if (_talk_type == E_Teach_Talk.LuckDraw)
        {
            is_invalid = true;
            UIHelper.SetLabelText(label_talk_content, LanguageParser.TranslateLanguageID("Novice_Teach_07"));
        }
        // 结束护盾,重罗兰对话
        else if (_talk_type == E_Teach_Talk.Shield)
        {
            is_invalid = true;
            UIHelper.SetLabelText(label_talk_content, LanguageParser.TranslateLanguageID("guild048"));
        }
        // 自动收取
        else if (_talk_type == E_Teach_Talk.Smooh)
        {
            is_invalid = true;
            UIHelper.SetLabelText(label_talk_content, LanguageParser.TranslateLanguageID("Novice_Teach_05"));
        }
        // 竞技场开始攻击
        else if (_talk_type == E_Teach_Talk.ConsortiaLeagueRound1 || _talk_type == E_Teach_Talk.ConsortiaLeagueRound3)
        {
            is_invalid = true;
            UIHelper.SetLabelText(label_talk_content, LanguageParser.TranslateLanguageID("Novice_Teach_06"));
        }

        if (is_invalid)
        {
            talk_type = _talk_type;
            this.callback_outer = _click_continue_callback;

            UIHelper.SetVisible(teach_root, true);

            StartCoroutine(delay_on_move_in(0.5f));
        }
    }

    /// <summary>
    /// Shows arbitrary text and leaves the stored callback and type unchanged.
    /// </summary>
    public void ShowTalk(string content)
    {
        UIHelper.SetLabelText(label_talk_content, content);
        UIHelper.SetVisible(teach_root, true);
        StartCoroutine(delay_on_move_in(0.5f));

    }


    /// <summary>
    /// Waits on realtimeSinceStartup, so the delay ignores Time.timeScale; it then adds a
    /// TypewriterEffect at 60 characters per second and a 0.3 s alpha tween from 0 to 1.
    /// </summary>
    private IEnumerator delay_on_move_in(float waitTime)
    {
        float m_EndTime = Time.realtimeSinceStartup + waitTime;
        while (Time.realtimeSinceStartup <= m_EndTime)
        {
            yield return null;
        }
        UIHelper.SetVisible(label_talk_content.gameObject, true);
        UIHelper.SetVisible(sprite_commond.gameObject, true);
        TypewriterEffect talk_content_typewriter = label_talk_content.gameObject.AddComponent<TypewriterEffect>();
        talk_content_typewriter.OnWriterFinished = OnTypewriterFinished;
        talk_content_typewriter.charsPerSecond = 60;
        commond_tween_alpha = sprite_commond.gameObject.AddComponent<TweenAlpha>();
        commond_tween_alpha.from = 0.0f;
        commond_tween_alpha.to = 1.0f;
        commond_tween_alpha.duration = 0.3f;
    }

    private void OnTypewriterFinished(GameObject go)
    {

        // The continue listener is added only once the text is fully typed, so earlier clicks do
        // not advance.
        UIHelper.AddBtnClickEventListener(btn_continue, OnClickContinueText);
    }

    private void TryCallBack(bool destroy_on_callback_null)
    {
        if (callback_outer != null)
        {
            // The callback is cleared before it is invoked, so a second TryCallBack never runs it
            // again.
            CALLBACK_OUTER temp_callback = callback_outer;
            callback_outer = null;
            if (temp_callback())
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // With no callback, the bubble is destroyed only if the caller asks for it.
            if (destroy_on_callback_null)
            {
                Destroy(gameObject);
            }
        }
    }

    private void OnClickContinueText(GameObject go)
    {
        // Passes false, so with no callback nothing is destroyed here; the next line destroys the
        // bubble anyway.
        TryCallBack(false);
        Destroy(gameObject);

        // Unity destroys objects at the end of the frame, so gameObject is still valid when passed
        // to ExecutionNextStep here.
        TeachController.ExecutionNextStep(new List<StepInfo>
        {
            new StepInfo(E_Teach.weaponUpgrade, string.Empty, false),
            new StepInfo(E_Teach.armorUpgrade, string.Empty, false),
            new StepInfo(E_Teach.openSystemPVP, string.Empty, false),
            new StepInfo(E_Teach.openSystemWuShuang, string.Empty, false),
            new StepInfo(E_Teach.openSystemHuiMie, string.Empty, false),
            new StepInfo(E_Teach.openHardPVE, string.Empty, false)
        }, gameObject, false);
    }

    void Awake()
    {

    }

}
