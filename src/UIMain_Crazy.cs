/*
 * Keeps a static reference to the most recently awakened instance; CloseAinmator stops and resets
 * its animator, then hides the root object.
 */
using UnityEngine;

public class UIMain_Crazy : UIBase {
    public static UIMain_Crazy C_UIMain_Crazy;
    public GameObject m_Root;
    public UILabel m_Label;
    public Animator m_Ainmator;
    protected override void Awake() {
        base.Awake();
        C_UIMain_Crazy = this;
    }
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Rebind after disabling puts the animator back in its initial state, so the next enable plays
    /// the animation from the start.
    /// </summary>
    void CloseAinmator() {
        m_Ainmator.enabled = false;
        m_Ainmator.Rebind();
        UIHelper.SetVisible(m_Root, false);
    }
}
