using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZaldeZo;

namespace LS
{
    /// <summary>
    /// The game's outside services: statistics uploads and purchases. Each upload goes at once with
    /// WWW to the statistics server named by the GAME_STATS_URL setting, its fields plus req_type and
    /// client in the query. With no server set, or when the send fails, it is dropped with a warning.
    /// </summary>
    public class WebServer
    {
        public static WebServer Inst = null;

        public WebServer()
        {
            Inst = this;
        }

        // The local server's load, save and frame calls: an upload is sent at once, nothing is kept.
        public void Init()
        {
        }

        public void OnGameDataInitOver()
        {
        }

        public void Save()
        {
        }

        public void Clear()
        {
        }

        public void UpdateByMainThread()
        {
        }

        public void Upload(EReqType type, Dictionary<string, string> fields)
        {
            string url = Environment.GetEnvironmentVariable("GAME_STATS_URL");
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("No statistics server (GAME_STATS_URL): upload " + type + " dropped");
                return;
            }
            Dictionary<string, string> form = new Dictionary<string, string>(fields);
            form["req_type"] = type.ToString();
            form["client"] = LSAccountModule.Inst.GetAccountData().clientGUID;
            StringBuilder query = new StringBuilder(url);
            foreach (var field in form)
            {
                query.Append(query.Length == url.Length ? '?' : '&').Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? ""));
            }
            LocalServer.Inst.StartCoroutine(Send(type, query.ToString()));
        }

        IEnumerator Send(EReqType type, string url)
        {
            using (WWW task = new WWW(url))
            {
                yield return task;
                if (task.error != null)
                {
                    Debug.LogWarning("Statistics upload " + type + " failed, dropped: " + task.error);
                }
            }
        }

        /// <summary>
        /// Hands the purchase to the channel's billing and calls back with whether it was paid.
        /// </summary>
        public void StartIAP(C_IAP_Config iap_config, string iap_target, Action<bool> callback)
        {
            IChannel.instance.doIAP(iap_config, iap_target, (result, extras) => callback(result));
        }
    }
}
