/*
 * A tutorial marker for one tutorial click step. ShowClick records the step, moves the marker
 * under the given transform at its local origin, adjusts the tip label, ring sprite, offset and,
 * for some steps, its own UIPanel, then makes the marker visible. is_response_teach_click lets
 * callers check a click against the recorded step. HideClick and ReloadClick clear that step and
 * hide the marker, and DestroyClick removes it.
 */
using UnityEngine;

public class UITeach_Click : MonoBehaviour
{

    /// <summary>
    /// The step shown now; it is Invalid after HideClick or ReloadClick, and then
    /// is_response_teach_click accepts any step.
    /// </summary>
    private E_Teach_Click _teach_click;

    public UILabel label_tip;
    public UISprite sprite_ring;


    /// <summary>
    /// True when no step is active or the asked step is the active one; with Shield_1 active,
    /// asking for ChangeGun gives false.
    /// </summary>
    public bool is_response_teach_click(E_Teach_Click target_teach_click)
    {
        return _teach_click == E_Teach_Click.Invalid || _teach_click == target_teach_click;
    }

    public void ShowClick(Transform add_to, E_Teach_Click target_teach_click)
    {
        this._teach_click = target_teach_click;

        // With worldPositionStays false the marker keeps its local values, so the next line puts
        // it exactly on add_to's origin.
        this.transform.SetParent(add_to, false);
        this.transform.localPosition = Vector3.zero;



        // Each branch tunes the marker for one step; a step with no branch keeps whatever label
        // and ring visibility an earlier call left, and only the reparenting and the final
        // SetVisible apply.
        if (_teach_click == E_Teach_Click.Shield_1)
        {
            UIHelper.SetVisible(label_tip.gameObject, false);
            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.Shield_2)
        {
            UIHelper.SetVisible(label_tip.gameObject, false);
            UIHelper.SetVisible(sprite_ring.gameObject, true);
            label_tip.transform.localPosition = new Vector3(-105.0f, 80.0f, 0.0f);
        }
        else if (_teach_click == E_Teach_Click.ChangeGun)
        {
            UIHelper.SetLabelText(label_tip, "Need LanguageID");
            // This offset is applied after the reset to zero, so for ChangeGun the marker sits at
            // (-135, -55) relative to add_to.
            this.transform.localPosition = new Vector3(-135.0f, -55.0f, 0.0f);

            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.WeaponSynthesisSystem)
        {
            this.transform.localPosition = Vector3.zero;
            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.BuyWeapon)
        {
            this.transform.localPosition = Vector3.zero;
            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.MercenaryExpCard)
        {
            this.transform.localPosition = Vector3.zero;
            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.MopBtn)
        {
            this.transform.localPosition = Vector3.zero;
            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.PauseGame)
        {
            this.transform.localPosition = new Vector3(0f, 0f, 00.0f);
            UIHelper.SetVisible(sprite_ring.gameObject, true);
        }
        else if (_teach_click == E_Teach_Click.SmoohSystem)
        {
            this.transform.localPosition = Vector3.zero;

            // SmoohSystem is the one step here that hides the ring.
            UIHelper.SetVisible(sprite_ring.gameObject, false);
        }
        else if (_teach_click == E_Teach_Click.Chest)
        {
            this.transform.localPosition = Vector3.zero;

            UIHelper.SetVisible(sprite_ring.gameObject, true);
            // Destroying the marker's own UIPanel makes NGUI hand its widgets to the nearest
            // UIPanel above add_to, so they draw at that panel's depth; Unity carries out the
            // destroy at the end of the frame.
            GameObject.Destroy(gameObject.GetComponent<UIPanel>());
        }
        else if (_teach_click == E_Teach_Click.ClickDiamond)
        {
            this.transform.localPosition = Vector3.zero;

            UIHelper.SetVisible(sprite_ring.gameObject, true);
            GameObject.Destroy(gameObject.GetComponent<UIPanel>());
        }
        else if (_teach_click == E_Teach_Click.ClickNomal)
        {
            this.transform.localPosition = Vector3.zero;

            UIHelper.SetVisible(sprite_ring.gameObject, true);
            GameObject.Destroy(gameObject.GetComponent<UIPanel>());
        }
        else if (_teach_click == E_Teach_Click.ClickGift)
        {
            this.transform.localPosition = Vector3.zero;

            UIHelper.SetVisible(sprite_ring.gameObject, true);
            GameObject.Destroy(gameObject.GetComponent<UIPanel>());
        }
        else if (_teach_click == E_Teach_Click.Contiune)
        {
            this.transform.localPosition = Vector3.zero;

            UIHelper.SetVisible(sprite_ring.gameObject, true);
            GameObject.Destroy(gameObject.GetComponent<UIPanel>());
        }

        // The marker as a whole is shown only after the step-specific setup, for every step.
        UIHelper.SetVisible(gameObject, true);
    }

    public void HideClick()
    {
        this._teach_click = E_Teach_Click.Invalid;
        UIHelper.SetVisible(gameObject, false);
    }

    /// <summary>
    /// Does the same as HideClick: clears the step so any click passes, and hides the marker.
    /// </summary>
    public void ReloadClick()
    {
        this._teach_click = E_Teach_Click.Invalid;
        UIHelper.SetVisible(gameObject, false);
    }

    /// <summary>
    /// Destroys the whole game object, not just this component.
    /// </summary>
    public void DestroyClick()
    {
        GameObject.Destroy(gameObject);
    }
}
