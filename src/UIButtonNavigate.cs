/*
 * Handles a click on a navigation button. It shows the UI named by TargetUI, either destroying the
 * previous one or not, and hides the current main UI. It also gives the new UI a return action
 * that makes the hidden UI visible again.
 */
using UnityEngine;

public class UIButtonNavigate : MonoBehaviour {

    public string TargetUI;
    public bool DestroyPre;
    void OnClick()
    {
        // An empty TargetUI makes the click do nothing.
        if( !string.IsNullOrEmpty(TargetUI) )
        {
			// The name is read before the new UI is shown, so the return delegate restores the UI
			// that was on screen at the time of the click.
			string currentUI = UIManager.CurShowMainUI.name;
            GameObject go;
            if (DestroyPre)
            {
                go = UIHelper.ShowUIAndDestroyPre(TargetUI);
            }
            else
            {
                go = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, TargetUI);
            }
			// The shown object must carry a UIBase component, otherwise this line throws.
			go.GetComponent<UIBase>().setReturn(delegate() {
                UIManager.SetUIVisible(currentUI, true);
            });

            UIManager.SetUIVisible(currentUI, false);
        }
    }
}
