using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using ZaldeZo;

namespace LS
{
    /// <summary>
    /// The game's outside services: statistics uploads and purchases. Uploads wait in a queue,
    /// kept in Local/upload.json, and go one at a time, oldest first, to the statistics server
    /// named by the GAME_STATS_URL setting (read on each frame) once the game data is loaded. With
    /// no address they only wait; a failed send is tried again after RETRY_SECONDS.
    /// </summary>
    public class WebServer
    {
        public const string STATS_URL_SETTING = "GAME_STATS_URL";
        const double RETRY_SECONDS = 10;

        [Serializable]
        public class UploadData
        {
            public EReqType type;
            public long time;
            public Dictionary<string, string> fields;
        }

        class UploadQueue
        {
            public List<UploadData> uploads = new List<UploadData>();
        }

        public static WebServer Inst = null;

        private UploadQueue queue = new UploadQueue();
        private bool queueChanged;
        private bool gameDataReady;
        private HttpClient client;
        private Task<HttpResponseMessage> sending;
        private DateTime nextTry = DateTime.MinValue;

        public WebServer()
        {
            Inst = this;
        }

        public List<UploadData> Uploads
        {
            get { return queue.uploads; }
        }

        private static string QueueFilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Local", "upload.json"); }
        }

        /// <summary>
        /// Reads the uploads left by the last run; an unreadable file is logged and dropped.
        /// </summary>
        public void Init()
        {
            if (!File.Exists(QueueFilePath))
            {
                return;
            }
            try
            {
                using (TextReader reader = File.OpenText(QueueFilePath))
                {
                    new JsonBindingSerializer.JsonObjectReader(reader).ReadObject(queue);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public void OnGameDataInitOver()
        {
            gameDataReady = true;
            Save();
        }

        public void Upload(EReqType type, Dictionary<string, string> fields)
        {
            queue.uploads.Add(new UploadData { type = type, time = TimeHelper.ToUnixTime(DateTime.Now), fields = fields });
            queueChanged = true;
        }

        /// <summary>
        /// Writes the queue when it changed since the last write.
        /// </summary>
        public void Save()
        {
            if (!queueChanged)
            {
                return;
            }
            try
            {
                using (TextWriter writer = File.CreateText(QueueFilePath))
                {
                    new JsonBindingSerializer.JsonObjectWriter(writer).WriteObject(queue);
                }
                queueChanged = false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Ends sending when the local server goes; what is not sent stays in the queue file.
        /// </summary>
        public void Clear()
        {
            Save();
            if (client != null)
            {
                client.Dispose();
                client = null;
            }
            sending = null;
        }

        /// <summary>
        /// Each frame: takes the answer of the upload in flight (accepted: it leaves the queue),
        /// then posts the oldest upload as a form: its fields plus req_type, time and client.
        /// </summary>
        public void UpdateByMainThread()
        {
            if (sending != null)
            {
                if (!sending.IsCompleted)
                {
                    return;
                }
                if (sending.Status == TaskStatus.RanToCompletion && sending.Result.IsSuccessStatusCode)
                {
                    queue.uploads.RemoveAt(0);
                    queueChanged = true;
                    Save();
                }
                else
                {
                    Debug.LogWarning("Statistics upload failed: " + (sending.Exception != null ? sending.Exception.GetBaseException().Message : sending.Result.StatusCode.ToString()));
                    nextTry = DateTime.Now.AddSeconds(RETRY_SECONDS);
                }
                sending = null;
            }

            string url = Environment.GetEnvironmentVariable(STATS_URL_SETTING);
            if (!gameDataReady || string.IsNullOrEmpty(url) || queue.uploads.Count == 0 || DateTime.Now < nextTry)
            {
                return;
            }
            UploadData upload = queue.uploads[0];
            Dictionary<string, string> form = new Dictionary<string, string>(upload.fields);
            form["req_type"] = upload.type.ToString();
            form["time"] = upload.time.ToString();
            form["client"] = LSAccountModule.Inst.GetAccountData().clientGUID;
            if (client == null)
            {
                client = new HttpClient();
            }
            sending = client.PostAsync(url, new FormUrlEncodedContent(form));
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
