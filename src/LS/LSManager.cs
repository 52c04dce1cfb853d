/*
 * Runs an in-process request/response server for game data inside a Unity MonoBehaviour. Modules
 * register their persistent objects with AddDocData and their handlers with RegisterResponse. Init
 * queues each module's OnInitModule and then loadDoc, which loads the save file, lets each module
 * adjust its data, and saves. Request enqueues a message only when a handler exists, and Update
 * handles one batch per frame, calling the handler and then the message's callback, and saves
 * afterwards. LocalServerData keeps every registered object in one JSON file plus a backup, and
 * LSAccountModule tracks login time and fills the login reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using ZaldeZo;
namespace LS
{
    /// <summary>
    /// Pairs a queued message with the type it was looked up by; handlers receive this object and
    /// cast msg to their own message class.
    /// </summary>
    public class RequestData
    {
        public MessageType messageType;
        public MsgBase msg;
        public RequestData(MessageType messageType, MsgBase msg)
        {
            this.messageType = messageType;
            this.msg = msg;
        }
    }

    //--------------request/reponse--------------
    public class LocalServer : MonoBehaviour
    {
        /// <summary>
        /// Index of the list in listRequestDatas that Request currently appends to; Update flips it
        /// to the other list before processing.
        /// </summary>
        private int nWaitRequestDatas = 0;
        /// <summary>
        /// Two queues used in turn, so requests issued from inside a handler land in the other list
        /// and run on a later frame instead of changing the list being iterated.
        /// </summary>
        private List<RequestData>[] listRequestDatas = new List<RequestData>[2] { new List<RequestData>(8), new List<RequestData>(8) };
        /// <summary>
        /// One handler per message type; registering a type again replaces the earlier handler.
        /// </summary>
        private Dictionary<MessageType, RequestReponse> dictRequestResponse = new Dictionary<MessageType, RequestReponse>(64);

        private LocalServerData localData;
        private List<LSModuleBase> listModules = new List<LSModuleBase>(64);
        private WebServer mWebServer;

        public static LocalServer Inst = null; 
     
        /// <summary>
        /// True only when neither the save file nor its backup existed when LocalServerData was
        /// constructed in Awake.
        /// </summary>
        public bool isFirstStartup
        {
            get { return localData.isFirstStartup; }
        }

        /// <summary>
        /// Sets the static Inst first, because the module constructors run in Init call
        /// LocalServer.Inst.AddDocData; the object is kept across scene loads.
        /// </summary>
        void Awake()
        {
            Inst = this;
            DontDestroyOnLoad(gameObject);
            localData = new LocalServerData();
            mWebServer = new WebServer();
        }

        void OnDestroy()
        {
            mWebServer.Clear();
        }

        void OnApplicationFocus(bool hasFocus)
        {
        }

        /// <summary>
        /// Constructing the modules registers their data objects now, but their OnInitModule
        /// actions and loadDoc are only appended to the caller's list. The caller must run them in
        /// list order so handlers exist before the data loads.
        /// </summary>
        public void Init(List<Action> listInitActions)
        {
            listModules.Add(new LSAccountModule());
            listModules.Add(LSWeaponModule.Inst);
            listModules.Add(new LSCrazyModule());
            listModules.Add(new LSDestroyModule());
            listModules.Add(new LSStoryLevelModule());
            listModules.Add(new LSItemModule());
            listModules.Add(new LSSkillModule());
            listModules.Add(new LSRTBattleModule());
            listModules.Add(new LSRankMgrModule());
            listModules.Add(new LSMonthSignModule());
            listModules.Add(new LSSevenSignModule());
            listModules.Add(LSArmorModule.Instance);
            listModules.Add(new LSShoppingMallModule());
            listModules.Add(new LSNotificationModule());
            listModules.Add(new LSLevelAwardModule());
            listModules.Add(GameStatistics.Instance);
            AddDocData("TeachingData", typeof(TeachController));

            listModules.Add(LSPvpChestModule.Instance);
            listModules.Add(LSTaskModule.Instance);

            foreach (LSModuleBase module in listModules)
            {
                listInitActions.Add(module.OnInitModule);
            }

            listInitActions.Add(loadDoc);

            // Gives message type -1 a handler that does nothing, so Request accepts messages of
            // that type.
            RegisterResponse((MessageType)(-1), _ => { });
        }

        /// <summary>
        /// Runs last among the init actions. It loads saved values into the registered objects, or
        /// defaults when no file loads, and lets each module derive its runtime state in list
        /// order. It then saves at once, so updated data such as the account's login time is
        /// written before any request.
        /// </summary>
        private void loadDoc()
        {
            mWebServer.Init();
            localData.Load();
            foreach (LSModuleBase module in listModules)
            {
                module.OnInitDocData();
            }
            localData.Save();
            mWebServer.OnGameDataInitOver();
        }

        public void AddDocData(string moduleKey, object data)
        {
            localData.Add(moduleKey, data);
        }

        public void RegisterResponse(MessageType messageType, RequestReponse response)
        {
            dictRequestResponse[messageType] = response;
        }

        /// <summary>
        /// Returns false and drops the message when no handler is registered for its type.
        /// Otherwise it queues the message, so the handler and msg.OnResponse run in a later Update
        /// rather than during this call.
        /// </summary>
        public bool Request(MsgBase msg)
        {
            if (!dictRequestResponse.ContainsKey(msg.MessageType()))
            {
                return false;
            }
            listRequestDatas[nWaitRequestDatas].Add(new RequestData(msg.MessageType(), msg));
            return true;
        }

        /// <summary>
        /// Queues NopMessage.Nop so that, if its type has a handler, the next Update processes a
        /// batch and so saves the local data and the web server state.
        /// </summary>
        public void TriggerDataChange(string dataModule = null)
        {
            Request(NopMessage.Nop);
        }


        void Update()
        {
            // Work happens only on frames with queued requests; each such frame handles one batch
            // and saves once after it.
            if (listRequestDatas[nWaitRequestDatas].Count > 0)
            {
                List<RequestData> curRequestList = listRequestDatas[nWaitRequestDatas];
                // Switching the receiving list before iterating sends Request calls made by
                // handlers to the other list. For example, with index 0 the batch in list 0 runs
                // while new requests fill list 1 for the next frame.
                nWaitRequestDatas = (nWaitRequestDatas + 1) % listRequestDatas.Length;

                foreach (RequestData data in curRequestList)
                {
                    try
                    {
                        // An exception from the handler skips that message's OnResponse, but it is
                        // only logged, so the remaining requests in the batch still run.
                        dictRequestResponse[data.messageType].Invoke(data);
                        data.msg.OnResponse();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError(e);
                    }
                }
                // Cleared after the loop so the list is empty when the index flips back to it.
                curRequestList.Clear();
                localData.Save();
                mWebServer.Save();
            }
            // Runs every frame, whether or not any requests were processed.
            mWebServer.UpdateByMainThread();
        }
    }

    //--------------Data Save/Load--------------
    public class LocalServerData
    {
        private string saveFilePath;
        private string saveBakFilePath;
        [HideInInspector]
        public bool isFirstStartup = true;
        private Dictionary<string, object> dictDatas = new Dictionary<string, object>(32);

        /// <summary>
        /// Creates the Local folder under the persistent data path if needed and sets both file
        /// paths. The first-startup flag is decided here from file existence alone, before any load
        /// is tried.
        /// </summary>
        public LocalServerData()
        {
            string saveDir = Path.Combine(Application.persistentDataPath, "Local");
            if (!Directory.Exists(saveDir))
            {
                Directory.CreateDirectory(saveDir);
            }

            saveFilePath = Path.Combine(saveDir, "save.json");
            saveBakFilePath = Path.Combine(saveDir, "save.json.bak");

            if (File.Exists(saveFilePath) || File.Exists(saveBakFilePath))
            {
                isFirstStartup = false;
            }
        }

        /// <summary>
        /// Reads the JSON at p into the registered dictionary. Returns false when the file does not
        /// exist or reading throws; the exception is logged.
        /// </summary>
        bool doLoad(string p)
        {
            if (File.Exists(p))
            {
                bool isSuccess = false;
                try
                {
                    using (TextReader reader = File.OpenText(p))
                    {
                        JsonBindingSerializer.JsonObjectReader data = new JsonBindingSerializer.JsonObjectReader(reader);
                        StringBuilder log = new StringBuilder("Game loaded:\n");
                        data.ReadObjectDict(dictDatas, log);
                        UnityEditorDebugLog.PrintLog(log);
                        isSuccess = true;
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                }
                return isSuccess;
            }
            return false;
        }

        public void Add(string key, object data)
        {
            dictDatas[key] = data;
        }

        /// <summary>
        /// Tries the main file first and copies a successful read over the backup, so the backup
        /// holds the last main file that loaded. If the main file is missing or unreadable, the
        /// backup is tried. If that fails too, every ISaveData entry is reset with SetupData.
        /// Returns whether either file loaded.
        /// </summary>
        public bool Load()
        {
            if (!doLoad(saveFilePath))
            {
                bool isBakFileOK = doLoad(saveBakFilePath);
                if (!isBakFileOK)
                {
                    //use default data
                    foreach (var key in dictDatas)
                    {
                        if (key.Value is ISaveData)
                        {
                            (key.Value as ISaveData).SetupData();
                        }
                    }
                }
                return isBakFileOK;
            }
            else
            {
                File.Copy(saveFilePath, saveBakFilePath, true);
                return true;
            }
            
        }

        /// <summary>
        /// Overwrites only the main file with every registered object and leaves the backup
        /// untouched. Write errors are logged and not rethrown, so callers cannot tell whether the
        /// save happened.
        /// </summary>
        public void Save()
        {
            try
            {
                using (TextWriter writer = File.CreateText(saveFilePath))
                {
                    JsonBindingSerializer.JsonObjectWriter data = new JsonBindingSerializer.JsonObjectWriter(writer);
                    StringBuilder log = new StringBuilder("Game saved:\n");
                    data.WriteObjectDict(dictDatas, log);
                    UnityEditorDebugLog.PrintLog(log);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }
    }

    //--------------Modules--------------
    //account
    public class LSAccountModule : LSModuleBase
    {
        public static LSAccountModule Inst = null;

        /// <summary>
        /// Persistent account record, registered with LocalServer under this type's full name so it
        /// is saved and loaded with the other modules' data.
        /// </summary>
        private LSAccountModuleData data;
        /// <summary>
        /// Both flags start true and are recomputed once in OnInitDocData from the previously
        /// stored login time.
        /// </summary>
        private bool _isLoginSameDay = true;
        private bool _isLoginSameMonth = true;

        public bool isLoginSameDay
        {
            get { return _isLoginSameDay; }
        }

        public bool isLoginSameMonth
        {
            get { return _isLoginSameMonth; }
        }

        /// <summary>
        /// After OnInitDocData these return the current launch's date, because the stored time is
        /// overwritten with now.
        /// </summary>
        public int day
        {
            get { return this.data.lastLoginTime.Day; }
        }
        public int month
        {
            get { return this.data.lastLoginTime.Month; }
        }
        public int year
        {
            get { return this.data.lastLoginTime.Year; }
        }

        /// <summary>
        /// Must run after LocalServer.Awake, since it uses LocalServer.Inst; registering the data
        /// here is what lets the later Load fill it.
        /// </summary>
        public LSAccountModule()
        {
            Inst = this;
            data = new LSAccountModuleData();
            LocalServer.Inst.AddDocData(GetType().FullName, data);
        }

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_Login, OnLogin);
            LocalServer.Inst.RegisterResponse(MessageType.MT_Rechage, OnRechage);
            LocalServer.Inst.RegisterResponse(MessageType.MT_SetNickName, OnSetNickName);
        }

        /// <summary>
        /// Compares the stored time with now by month and day only, so the year does not count: a
        /// last login on 5 March of any year makes a launch on 5 March count as the same day. It
        /// then stores now in both DateTime and binary form, lets the data object run its own
        /// setup, and uploads a login record with platform and device identifier.
        /// </summary>
        public void OnInitDocData()
        {
            DateTime now = DateTime.Now;

            data.lastLoginTime = System.DateTime.FromBinary(data.nLastLoginTime);

            _isLoginSameDay = (data.lastLoginTime.Month == now.Month && data.lastLoginTime.Day == now.Day)
                ? true : false;

            _isLoginSameMonth = (data.lastLoginTime.Month == now.Month) ? true : false;

            data.lastLoginTime = now;
            data.nLastLoginTime = now.ToBinary();

            data.OnInitDocData();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", "login");
            dic.Add("platform", Application.platform.ToString());
            dic.Add("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
            
            WebServer.Inst.Upload(EReqType.LauncherFunc, dic);
        }

        /// <summary>
        /// Fills the reply with this module's data and with data taken from other modules' Inst
        /// fields, so those modules must already have been constructed.
        /// </summary>
        public void OnLogin(RequestData request)
        {
            MsgLogin msg = request.msg as MsgLogin;
            msg.accountData = data;
            msg.rtbattleData = LSRTBattleModule.Inst.GetData();
            msg.crazyData = LSCrazyModule.Inst.GetData();
            msg.destroyData = LSDestroyModule.Inst.GetData();
            msg.dictStoryLevel = LSStoryLevelModule.Inst.StoryLevelData().dictStarRank;
            msg.dictStarAward = LSStoryLevelModule.Inst.StoryLevelData().dictAreaStarAward;
            msg.dictItems = LSItemModule.Inst.GetItemData().dictItems;
            msg.dictSkills = LSSkillModule.Inst.GetSkillData().dictSkills;
            msg.NotificationList = LSNotificationModule.Inst.GetNotificationData().GetNotificationInfoTemplates();
        }

        public void OnRechage(RequestData request)
        {
            MsgRechage msg = request.msg as MsgRechage;
            data.Recharge(msg);
        }

        /// <summary>
        /// Stores the new name locally and then uploads it; the local change is written by the
        /// batch save in Update.
        /// </summary>
        public void OnSetNickName(RequestData request)
        {
            var msg = request.msg as MsgSetNickName;
            data.nickName = msg.nickname;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("name", msg.nickname);
            WebServer.Inst.Upload(EReqType.GameName, dic);
        }

        public LSAccountModuleData GetAccountData()
        {
            return data;
        }
    }
}
