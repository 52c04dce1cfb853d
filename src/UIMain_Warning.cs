/*
 * Shows boss and monster warnings. ShowBoosWarning shows the banner, activates the boss object 1.2
 * seconds later, and destroys the whole object DestroyTime seconds after that.
 */
using UnityEngine;
using System.Collections;

public class UIMain_Warning : MonoBehaviour {
    public GameObject m_Waning;
    public GameObject m_boss;
    public UISprite m_monster;

	public void ShowBoosWarning(float DestroyTime)
    {
        UIHelper.SetVisible(gameObject, true);
        UIHelper.SetVisible(m_Waning, true);
        StartCoroutine(WarningWaitTime(1.2f, DestroyTime));
    }

    IEnumerator WarningWaitTime(float waitTime, float DestroyTime)
    {
        yield return new WaitForSeconds(waitTime);
        m_boss.SetActive(true);
        Destroy(gameObject, DestroyTime);
    }


    /// <summary>
    /// Only swaps the sprite and shows it; EndWarning does nothing to hide it again.
    /// </summary>
    public void ShowMonsterWarning(string monster_sprite_name)
    {
        UIHelper.SetSprite(m_monster, monster_sprite_name);
        m_monster.gameObject.SetActive(true);
    }


    public void EndWarning() {

    }
}
