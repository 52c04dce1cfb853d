/*
 * Shows one weapon attribute as a named pair of sliders, a maximum and a current value, each
 * animated up from zero by its TweenSlider, plus an optional upgrade preview label.
 */
using UnityEngine;

public class UIWeaponAttributeBar : MonoBehaviour
{
    [SerializeField]
    protected UISlider m_MaxSlider;

    [SerializeField]
    protected UISlider m_NowSlider;

    [SerializeField]
    protected UILabel m_AttName;

    [SerializeField]
    protected UILabel m_Value;

    public void Show(string attrName, float maxSlider, float currentSlider)
    {
        UIHelper.SetLabelText(m_AttName, attrName);
        var maxSliderInitColor = m_MaxSlider.GetComponent<TweenSlider>();
        // Reset comes before the new range and enabling, so each Show replays the animation from
        // 0.
        maxSliderInitColor.Reset();
        maxSliderInitColor.from = 0;
        maxSliderInitColor.to = maxSlider;
        maxSliderInitColor.enabled = true;

        var nowSliderInitColor = m_NowSlider.GetComponent<TweenSlider>();
        nowSliderInitColor.Reset();
        nowSliderInitColor.from = 0;
        nowSliderInitColor.to = currentSlider;
        nowSliderInitColor.enabled = true;
        // Show always hides the preview, so ShowUpgradeProp must be called after it.
        HideUpgradeProp();
    }

    public void ShowUpgradeProp(string value)
    {
        // Adds an arrow before the new value, e.g. "→ 120".
        UIHelper.SetLabelText(m_Value, "→ " + value);
        UIHelper.SetVisible(m_Value, true);
    }

    public void HideUpgradeProp()
    {
        UIHelper.SetVisible(m_Value, false);
    }
}
