/*
 * Defines the announcement record and a module that fills a list of them from the
 * "Data/notification" config when document data is initialised. Each config row is a Hashtable
 * whose values are cast straight into the record's fields, with the start and end times converted
 * to Unix seconds. The list is then read by whoever calls
 * GetNotificationData().GetNotificationInfoTemplates().
 */
using System;
using System.Collections.Generic;

using System.Collections;
using UnityEngine;

namespace LS
{
    //公告结构
    public class NotificationInfo
    {
        public int Id;
        public string Title;//题目
        public int Type;//一级类型
        public int SubType;//二级类型
        public int Top;//是否置顶
        public int Hot;//热点
        public int StartTime;//开始时间
        public int EndTime;//结束时间
        public int BtnType;//按钮功能类型
        public string BtnParam;//按钮功能参数
        public int Sort;//排序
        public string Content;//插入指定内容
        public string Head;//头部文案
        public string Foot;//尾部文案
        public string Image;//图片文件名
        public int Show;//删除或显示  
        public string ShowImage;//弹窗样式
    }


    /// <summary>
    /// Owns one LSNotificationModuleData, created in the constructor. OnInitModule registers no
    /// message handler, so OnMT_Request is not wired up here.
    /// </summary>
    public class LSNotificationModule : LSModuleBase
    {
        private LSNotificationModuleData Data;
        public LSNotificationModule()
        {
            Inst = this;
            Data = new LSNotificationModuleData();
        }
        public static LSNotificationModule Inst = null;



        public void OnInitModule()
        {
        }

        public void OnInitDocData()
        {
            // Delegates loading to the data object, so the list is populated only after this call.
            Data.OnInitDocData();
        }

        public void OnMT_Request(RequestData request)
        {
        }

        public LSNotificationModuleData GetNotificationData()
        {
            return Data;
        }
    }

    public class LSNotificationModuleData : LSModuleDataBase
    {
        //当前可用的公告信息，缓存
        public List<NotificationInfo> NotificationInfoTemplates = new List<NotificationInfo>();
        public LSNotificationModuleData()
        {
        }

        /// <summary>
        /// If the config is missing, the method returns and the list stays empty. Each row's values
        /// must have the exact types cast below, otherwise the cast throws and the remaining rows
        /// are not loaded.
        /// </summary>
        public void OnInitDocData()
        {
            ArrayList dataList = (ArrayList)PlayerSync.LoadConfig("Data/notification", "notification");

            if (dataList == null)
            {
                return;
            }

            // Rows are appended without clearing the list, so calling this twice leaves each
            // announcement in the list twice.
            foreach (Hashtable data in dataList)
            {
                NotificationInfo info = new NotificationInfo();
                info.Id = (int)data["Id"];
                info.Title = (string)data["Title"];
                info.Type = (int)data["Type"];
                info.SubType = (int)data["SubType"];
                info.Top = (int)data["Top"];
                info.Hot = (int)data["Hot"];
                // StartTime and EndTime are date strings parsed with DateTime.Parse, converted to
                // Unix seconds, and truncated to int.
                info.StartTime = (int)(TimeHelper.ToUnixTime(DateTime.Parse((string)data["StartTime"])));
                info.EndTime = (int)(TimeHelper.ToUnixTime(DateTime.Parse((string)data["EndTime"])));
                info.BtnType = (int)data["BtnType"];
                info.BtnParam = (string)data["BtnParam"];
                info.Sort = (int)data["Sort"];
                // The content text is read from the config key spelled "Countent".
                info.Content = (string)data["Countent"];
                info.Head = (string)data["Head"];
                info.Foot = (string)data["Foot"];
                info.Image = (string)data["Image"];
                info.Show = (int)data["Show"];
                info.ShowImage = (string)data["ShowImage"];
                NotificationInfoTemplates.Add(info);
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers affect the cached templates.
        /// </summary>
        public List<NotificationInfo> GetNotificationInfoTemplates()
        {
            return NotificationInfoTemplates;
        }
    }
}
