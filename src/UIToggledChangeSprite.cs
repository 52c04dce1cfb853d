/*
 * Swaps the target sprite between two names as the UIToggle on the same object changes. Awake
 * subscribes OnChange to the toggle's onChange, and OnChange picks the select or unselect sprite
 * from the toggle's value.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
public class UIToggledChangeSprite : MonoBehaviour {
    /// <summary>
    /// Sprite to work with.
    /// </summary>
    public UISprite target;
    public string unSelectSprite;
    public string selectSprite;

    UIToggle mToggle;


    void Awake() {
        mToggle = GetComponent<UIToggle>();
        // RequireComponent guarantees the UIToggle is present, so this lookup finds it.
        EventDelegate.Add(mToggle.onChange, OnChange);
    }

    void OnChange() {
        if (mToggle == null) {
            return;
        }
        if (mToggle.value) {
            SetSelectSprite();
        } else {
            SetUnSelectSprite();
        }
    }

    public void SetUnSelectSprite() {
        UIHelper.SetSprite(target, unSelectSprite);
    }

    public void SetSelectSprite() {
        UIHelper.SetSprite(target, selectSprite);
    }
}
