/*
 * Base for the game's UI screens and widgets. On Awake it assigns the nearest parent camera to
 * every UIAnchor found in its children. It keeps a stack of return callbacks so nested screens can
 * go back in reverse order. It also offers frame-delayed actions through a coroutine and a widget
 * color toggle that remembers each widget's first color.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIBase : MonoBehaviour
{

    /// <summary>
    /// LIFO order: setReturn pushes, getReturnCallback peeks (null when empty), HandleReturnLogic
    /// pops and invokes the newest, clearReturn drops all.
    /// </summary>
    public Stack<ReturnCallback> returnStack = new Stack<ReturnCallback>();
    public struct ReturnInfo
    {
        public ReturnCallback returnCallback;
    }

    /// <summary>
    /// 获取当前界面归属摄像机。
    /// </summary>
    protected virtual void Awake()
    {
        // Does nothing when no camera exists among the parents; otherwise every non-null child
        // UIAnchor is pointed at that camera.
        Camera cam = NGUITools.FindInParents<Camera>(gameObject);
        if (cam != null)
        {
            var anchors = this.gameObject.GetComponentsInChildren<UIAnchor>();
            if (anchors != null)
            {
                for (int i = 0, imax = anchors.Length; i < imax; ++i)
                {
                    UIAnchor anchor = anchors[i];

                    if (anchor != null)
                        anchor.uiCamera = cam;
                }
            }
        }

    }

    public virtual void setReturn(ReturnCallback _returnCallback)
    {
        returnStack.Push(_returnCallback);
    }

    public virtual ReturnCallback getReturnCallback()
    {
        return (returnStack.Count == 0) ? null : returnStack.Peek();
    }
    //清除所有回调
    public virtual void clearReturn()
    {
        returnStack.Clear();
    }
    public virtual void HandleReturnLogic()
    {
        if (returnStack.Count == 0)
            return;
        ReturnCallback tempCallback = returnStack.Pop();

        tempCallback();
    }

	protected virtual void RegisterEvent()
	{
		
	}

    #region 延迟方法

    /// <summary>
    /// Each iteration waits one frame and i advances by step, so the action runs on iterations
    /// where i &gt;= start. DelayedDo's defaults give end 2: i=0 skips, i=1 runs once, so the
    /// action fires on the next frame.
    /// </summary>
    IEnumerator _delayedDo(Action action, int start = 1, int step = 1, int end = 2)
    {
        for (int i = 0; i < end; i += step)
        {
            if (i >= start)
            {
                action();
            }
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// 延迟指定帧后执行
    /// </summary>
    protected void DelayedDo(Action action, int frameStart = 1, int step = 1, int count = 1)
    {
        // With step 1, the action runs count times on consecutive frames, starting frameStart
        // frames after the call.
        StartCoroutine(_delayedDo(action, frameStart, step, frameStart + count * step));
    }

    #endregion


    #region 控制器透明度
    Dictionary<UIWidget, Color> widgetDefaultColors;
    /// <summary>
    /// The first call for a widget stores its current color. After that, a false condition restores
    /// that stored color instead of the current one.
    /// </summary>
    protected void SetWidgetColorOrDefault(UIWidget widget, bool condition, Color conditionColor)
    {
        if (widgetDefaultColors == null)
        {
            widgetDefaultColors = new Dictionary<UIWidget, Color>();
        }

        if (!widgetDefaultColors.ContainsKey(widget))
        {
            widgetDefaultColors[widget] = widget.color;
        }
        widget.color = condition ? conditionColor : widgetDefaultColors[widget];
    }


    #endregion
}
