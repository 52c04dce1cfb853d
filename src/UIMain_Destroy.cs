/*
 * Shows a score: Start stores the instance in a static field and shows 0, and ShowAllScore
 * replaces the label with the given number.
 */
using UnityEngine;

public class UIMain_Destroy : MonoBehaviour {
    public static UIMain_Destroy m_UIMainDestroy;
    public UILabel m_UILable;
    public void ShowAllScore(int m_Score)
    {
        UIHelper.SetLabelText(m_UILable, m_Score.ToString());
    }
	// Use this for initialization
	void Start ()
    {
        m_UIMainDestroy = this; 
        UIHelper.SetLabelText(m_UILable ,"0");
	}
}
