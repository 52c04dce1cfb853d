/*
 * Dispatches named events to a list of listeners: AddEventListener adds a listener once,
 * TriggerEventListener calls each listener's OnEvent in order, and DelEventListener removes one. A
 * depth counter tracks dispatches in progress, including nested ones started from inside a
 * listener. While the counter is above zero, removal only nulls the slot, and the outermost
 * dispatch compacts the list when it ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NEventSystem
{
    //
    //这个文件是ff事件系统的核心文件
    //
    //ffIEventDispatcher_Static是事件分发系统的静态扩展类
    public static class ffIEventDispatcher_Static
    {
        private static void AddEventListener(ffIEventListener event_listener)
        {
        }
        private static void DelEventListener(ffIEventListener event_listener)
        {
        }
        private static void TriggerEventListener(string event_name, object event_sender, object event_args)
        {
        }
    }

    public class ffCEventSystem : ffIEventDispatcher
    {
        private string event_system_name;

        //列表
        private List<ffIEventListener> list_event_listeners = new List<ffIEventListener>(4);

        //循环迭代深度记数
        private int loop_deep_count = 0;

        public ffCEventSystem(string _event_system_name)
        {
            this.event_system_name = _event_system_name;
        }

        /// <summary>
        /// A listener already in the list is logged and not added again, so a single dispatch pass
        /// calls it at most once.
        /// </summary>
        public void AddEventListener(ffIEventListener event_listener)
        {
            if (false == this.list_event_listeners.Contains(event_listener))
            {
                this.list_event_listeners.Add(event_listener);
            }
            else
            {
                UnityEngine.Debug.LogError(string.Format("ffCEventSystem.AddEventListener: event_system_name:{0} already has event_listener:{1}", this.event_system_name, event_listener.ListenerName()));
            }
        }
        public void DelEventListener(ffIEventListener event_listener)
        {
            int count = this.list_event_listeners.Count;
            // Walks backwards so RemoveAt never shifts an entry that has not been checked yet, and
            // every matching entry is handled.
            for (int i = count - 1; i >= 0; --i)
            {
                if (this.list_event_listeners[i] == event_listener)
                {
                    // During a dispatch, the slot is nulled instead of removed so the running
                    // loop's indexes stay valid; e.g. a listener at index 2 that removes itself
                    // leaves index 3 next, and the null is dropped when the outermost dispatch
                    // ends.
                    if (this.loop_deep_count < 1)
                    {
                        this.list_event_listeners.RemoveAt(i);
                    }
                    else
                    {
                        this.list_event_listeners[i] = null;
                    }
                }
            }
        }

        public void TriggerEventListener(string event_name, object event_sender, object event_args)
        {
            ++this.loop_deep_count;
            // count is read once, so listeners added during this dispatch are not called until the
            // next one.
            int count = this.list_event_listeners.Count;
            for (int i = 0; i < count; ++i)
            {
                // Each call has its own try, so an exception from one listener is logged and the
                // remaining listeners still run.
                try
                {
                    if (null != this.list_event_listeners[i])
                    {
                        this.list_event_listeners[i].OnEvent(event_name, event_sender, event_args);
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(string.Format("ffCEventSystem.TriggerEventListener: event_system_name:{0} event_name:{1} loop exception:{2}", this.event_system_name, event_name, ex.ToString()));
                }
            }
            --this.loop_deep_count;

            // Only the outermost dispatch compacts the list, because nested dispatches end while
            // an outer loop is still indexing it.
            if (this.loop_deep_count < 1)
            {
                int count2 = this.list_event_listeners.Count;
                for (int j = count2 - 1; j >= 0; --j)
                {
                    if (null == this.list_event_listeners[j])
                    {
                        this.list_event_listeners.RemoveAt(j);
                    }
                }
                this.loop_deep_count = 0;
            }
        }
    }
}
