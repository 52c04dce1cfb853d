/*
 * Runs a countdown before a tutorial "continue" label can be clicked. OnEnable resets the timer
 * and disables the label's collider and alpha tween. Update then shows the whole seconds left and,
 * once WaitingTime has passed, switches the label to translated text and enables the tween and
 * collider. The click listener registered in Start advances the basicOperation tutorial step.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITeach_Operation : MonoBehaviour
{
    public int WaitingTime = 5;

    public GameObject ContinueLabel;
    /// <summary>
    /// Unscaled seconds since the last OnEnable.
    /// </summary>
    float CurTime = 0.0f;

    /// <summary>
    /// The last number written to the label, kept so the label is rewritten only when the value
    /// changes.
    /// </summary>
    float ShowTime = 0.0f;

    void Start()
    {
        UIHelper.AddBtnClickEventListener(ContinueLabel, (btn) =>
        {
            // Asks the tutorial controller to run the basicOperation step, passing this object.
            TeachController.ExecutionNextStep(new List<StepInfo> { new StepInfo(E_Teach.basicOperation, string.Empty, false) }, gameObject, false);
        });
    }

    void Update()
    {
        // Unscaled time keeps the countdown running while Time.timeScale is 0.
        CurTime += Time.unscaledDeltaTime;
        if (CurTime < WaitingTime)
        {
            // With WaitingTime 5 and CurTime 1.3, (int)CurTime is 1, so the label shows 4; it
            // changes only when the whole second changes.
            if (ShowTime != WaitingTime - (int)CurTime)
            {
                ShowTime = (WaitingTime - (int)CurTime);
                UIHelper.SetLabelText(ContinueLabel.GetComponent<UILabel>(), ((int)ShowTime).ToString());
            }
        }
        else
        {
            // Setting ShowTime to 0 makes the switch to the final text happen once per countdown.
            if (ShowTime != 0.0f)
            {
                ShowTime = 0.0f;
                UIHelper.SetLabelText(ContinueLabel.GetComponent<UILabel>(), LanguageParser.TranslateLanguageID("id#200"));
                ContinueLabel.GetComponent<TweenAlpha>().enabled = true;
                ContinueLabel.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    void OnEnable()
    {
        CurTime = 0.0f;
        ContinueLabel.GetComponent<BoxCollider>().enabled = false;
        ContinueLabel.GetComponent<TweenAlpha>().enabled = false;
    }

}
