/*
 * Wires a home button whose click calls UIManager.backToHome, and keeps the first instance to
 * awake in a static field so other code can show it or block its clicks. The click listener is
 * added in OnEnable.
 */
using UnityEngine;

public class UIHomeButton : MonoBehaviour
{
    public GameObject homeButton;

    public static UIHomeButton sHomeButton = null;
    void Awake()
    {
        if (sHomeButton == null)
        {
            sHomeButton = this;
        }

    }

      void OnEnable()
    {
        RegisterEvent();
    }
    protected void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(homeButton, OnClickHomeButton);
       
    }

    void OnDestory()
    {
        if (sHomeButton == this)
        {
            sHomeButton = null;
        }
    }
    public void SetVisible(bool visible)
    {
        homeButton.SetActive(visible);
    }
    /// <summary>
    /// Turns only the collider on or off, so the button can stay visible but not take clicks.
    /// </summary>
    public void DisabelHomeBtnBox(bool visible)
    {

        homeButton.GetComponent<BoxCollider>().enabled = visible;
       
    }
    private void OnClickHomeButton(GameObject go)
    {
        UIManager.backToHome();

    }
  
}
