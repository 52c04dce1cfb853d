/*
 * Keeps a single tutorial mask that highlights one UI target. showSheld loads or reuses the shared
 * instance, parents it next to the target, sets the mask's visibility and alpha, and records the
 * target and arrow target. refresh raises the target's panel subtree and widgets above other UI
 * and stores their original depths. revertDepth restores those depths before each new highlight
 * and on Hide. Update moves the arrow onto its target every frame and mirrors it near the screen
 * edges.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITeach_Sheld : MonoBehaviour
{

    public GameObject m_click;

    /// <summary>
    /// Shared by the static methods; it is set by Start and by showSheld on first load, and cleared
    /// in OnDestroy.
    /// </summary>
    private static UITeach_Sheld instance;

    private int PanelDepth;
    private UIPanel Panel;
    public GameObject Sheld;
    private GameObject Target;
    private bool ShowClick;
    private GameObject ClickTarget;

    float Boundary_x = 0.765625f;         //相比1920*1080的屏幕之比
    float Boundary_y = -0.5833333f;         //相比1920*1080的屏幕之比

    /// <summary>
    /// Parallel to UIWidgetList: m_depth_list[i] is the original depth of UIWidgetList[i].
    /// </summary>
    private List<int> m_depth_list = new List<int>();
    private List<UIWidget> UIWidgetList = new List<UIWidget>();

    void Start()
    {
        instance = this;
        // Scales the x limit by the aspect ratio; at 1920x1080 it becomes 0.765625 × 1920 / 1080 ≈
        // 1.361. The multiplication runs first in float, so the division is not an integer
        // division.
        Boundary_x = Boundary_x * Screen.width / Screen.height;
    }

    void OnDestroy()
    {
        Hide();
        instance = null;
    }

    /// <summary>
    /// 显示蒙板
    /// </summary>
    /// <param name="target">目标元素</param>
    /// <param name="showClick">是否现实箭头</param>
    /// <param name="clickTarget">箭头指向的目标元素</param>
    /// <param name="isSheld">只赋值箭头点击响应，不添加蒙板。在自动点击时出现的问题</param>
    /// <param name="ShowBackgroung">是否添加蒙板</param>
    /// <param name="panel">目标元素所在的Panel</param>
    public static void showSheld(GameObject target = null, bool showClick = true, GameObject clickTarget = null, bool isSheld = true, bool ShowBackgroung = true, UIPanel panel = null)
    {
        if (!instance)
        {
            // The first call loads the prefab; later calls reuse it, and Hide then Show restores
            // earlier depths before the new highlight.
            instance = ResourcesLoad.LoadUI_RemovePanel<UITeach_Sheld>("UITeach");

        }
        else
        {
            Hide();
            Show();
        }

        //! 教学根元素若为空, 添加到UI根元素，否则添加到目标元素的父节点中。
        if (target == null)
        {
            // With no target, the mask is added to the function UI root.
            ResourcesLoad.AddToParent<UITeach_Sheld>(UIFunctionRoot.sFuncUIRootNode, instance);
        }
        else
        {
            if (target.transform.parent != null)
            {
                ResourcesLoad.AddToParent<UITeach_Sheld>(target.transform.parent.gameObject, instance);
            }
            else//目标元素未添加到窗口，没有父节点。
            {
                ResourcesLoad.AddToParent<UITeach_Sheld>(target, instance);
            }
        }

        // isSheld false hides the mask object entirely; ShowBackgroung only sets its alpha, so the
        // mask can be present yet fully transparent.
        UIHelper.SetVisible(instance.Sheld, isSheld);
        UITexture tempTexture = instance.Sheld.GetComponent<UITexture>();
        if (ShowBackgroung)
        {
            tempTexture.alpha = 0.5f;
        }
        else
        {
            tempTexture.alpha = 0.0f;
        }


        instance.Target = target;
        instance.ShowClick = showClick;
        instance.ClickTarget = clickTarget;
        // The fields are set first so the Update call inside refresh places the arrow on the new
        // targets.
        instance.refresh(target, showClick, panel);
    }

    public static void Hide()
    {
        if (instance)
        {
            instance.revertDepth();
            UIHelper.SetVisible<UITeach_Sheld>(instance, false);
        }
    }

    public static void Show()
    {
        if (instance)
        {
            UIHelper.SetVisible<UITeach_Sheld>(instance, true);
        }
    }

    private void refresh(GameObject target, bool showClick, UIPanel panel)
    {
        // Restores the previous highlight first, so depth raises never stack across calls.
        revertDepth();
        if (target)
        {

            if (panel)
            {
                Panel = panel;
            }
            else
            {
                // Without an explicit panel, falls back to the nearest UIPanel above the target.
                Panel = target.GetComponentInParent<UIPanel>();
            }

            if (Panel)
            {
                PanelDepth = Panel.depth;
                UIPanel[] tempArray = Panel.GetComponentsInChildren<UIPanel>(true);
                foreach (var v in tempArray)
                {
                    // Raises every panel under the target's panel, inactive ones included, by 10;
                    // revertDepth subtracts the same 10.
                    v.depth += 10;
                }

                // 挪动蒙板的位置(相对坐标)
                gameObject.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
            }

            UIWidget[] UIWidgets = target.GetComponentsInChildren<UIWidget>(true);
            foreach (var v in UIWidgets)
            {
                UIWidgetList.Add(v);
                m_depth_list.Add(v.depth);
                // Lifts each widget of the target by 1100 within its panel, after its original
                // depth is recorded for restoring.
                v.depth += 1100;
            }

        }

        // Calls Update directly so the arrow is placed and mirrored at once, not on the next
        // frame.
        Update();
        UIHelper.SetVisible(m_click, showClick);
    }

    /// <summary>
    /// 还原
    /// </summary>
    private void revertDepth()
    {
        int tempIndex = 0;
        // Restores the depths in the order they were recorded, then empties both lists.
        for (int i = 0; i < UIWidgetList.Count; i++)
        {
            UIWidgetList[i].depth = m_depth_list[tempIndex];
            tempIndex++;
        }

        UIWidgetList.Clear();
        m_depth_list.Clear();

        // 还原Depth
        if (Panel)
        {
            UIPanel[] PanelArray = Panel.GetComponentsInChildren<UIPanel>(true);
            foreach (var v in PanelArray)
            {
                v.depth -= 10;
            }
            Panel = null;
        }
    }

    void OnEnable()
    {
    }

    void Update()
    {
        // The arrow prefers ClickTarget over Target; with neither, it stays where it was.
        if (ClickTarget)
        {
            m_click.transform.position = ClickTarget.transform.position;
        }
        else
        {
            if (Target)
                m_click.transform.position = Target.transform.position;
        }

        float tempX = 1.0f;
        float tempY = 1.0f;

        //教学界面靠近边界值的时候，镜像反转
        if (m_click.transform.position.x > Boundary_x)
        {
            tempX = -1.0f;
        }

        if (m_click.transform.position.y < Boundary_y)
        {
            tempY = -1.0f;
        }

        m_click.transform.localScale = new Vector3(tempX, tempY, 1.0f);
    }
}
