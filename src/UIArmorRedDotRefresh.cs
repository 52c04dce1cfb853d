/*
 * Keeps a single red dot in sync with whether any armor part can level up; it refreshes on enable
 * and through a static handle that other code can call.
 */
using UnityEngine;

public class UIArmorRedDotRefresh : MonoBehaviour {

    public GameObject m_RedDot;
    public static UIArmorRedDotRefresh m_UIArmorRedDotRefresh;

    void Start()
    {
        m_UIArmorRedDotRefresh = this;
    }

    void OnEnable()
    {
        RefreshArmorRedDot();
    }

    void OnDestroy()
    {
        m_UIArmorRedDotRefresh = null;
    }

    public void RefreshArmorRedDot()
    { // 添加教学红点条件

        // Until step 1 of the armor tutorial is finished, it returns without touching the dot.
        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2102_Armor, 1))
        {
            return;
        }

        UIHelper.SetVisible(m_RedDot, PlayerInfo_Armor.IsAnyArmorCanLevelUp());
    }

}
