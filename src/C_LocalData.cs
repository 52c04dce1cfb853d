using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#if UNITY_EDITOR 
using UnityEditor;
#endif

//此类有平台相关，所以提到公共处
/// <summary>
/// 本地数据
/// 这里的角色id是这样记录的：当首次创建时，为了离线打开游戏也能看到自己角色登录，发一个假的LoginSucc
/// 这时候对外的角色，角色ID是MsgInvalid，需要代码里去表现出。
/// </summary>
public class C_LocalData
{
    /// <summary>
    /// 最后一次选中游戏区ID
    /// </summary>
    public int lastServer;

    /// <summary>
    /// 玩家账号
    /// </summary>
    public string account;

    /// <summary>
    /// 角色创建时间，用于统计数据使用
    /// </summary>
    public int role_create_time;

    /// <summary>
    /// 记录IChannel产生的UniqueId的加密串（手游时没产生前为MsgInvalid，目的是为了防止翻包登陆等情况。
    /// 手游以外情况游不产生UniqueId）
    /// </summary>
    public string encrypt_PlatformUniqueId;

    public bool isLastThirdPlatform;

    //当用用户名那边登录时，会传下来，得记录下来用于后面下游戏服登录使用
    public string platform_sid_token;

    private static C_LocalData mUserData = null;

    /// <summary>
    /// 添加Local Data时都需要添加到这里存储，下次自动读取。
    /// </summary>
    Hashtable dictLocalDatas = new Hashtable(8);    

    public static C_LocalData Instance
    {
        get
        {
            if (mUserData == null)
            {
                mUserData = new C_LocalData();
                int create_time = 0;        //赋值为0，若没有创建过则为0，若有创建则重新赋值
                if (File.Exists(_local_data_file))
                {
                    string readText = File.ReadAllText(_local_data_file);

                    try 
                    {
                        if (!string.IsNullOrEmpty(readText))
                        {
                            mUserData.dictLocalDatas = (Hashtable)MiniJSON.jsonDecode(readText);
                            if (mUserData.dictLocalDatas.ContainsKey("readNotificationInfo"))
                            {
                                ArrayList notificationId = (ArrayList)Instance.dictLocalDatas["readNotificationInfo"];
                                for (int i = 0; i < notificationId.Count; i++)
                                {
                                    int id = int.Parse(notificationId[i].ToString() );
                                    ((ArrayList)Instance.dictLocalDatas["readNotificationInfo"])[i] = id;
                                }
                            }

                            if (mUserData.dictLocalDatas.Contains("role_create_time"))
                            {
                                create_time = int.Parse((string)mUserData.dictLocalDatas["role_create_time"]);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        UnityEditorDebugLog.PrintLog("C_LocalData read file[{0}] to jsonDecode get Exception[{1}]", _local_data_file, e.ToString());
                    }
                }

                if (create_time == 0)
                {
                    create_time = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
                    mUserData.dictLocalDatas["role_create_time"] = create_time.ToString();
                }

                mUserData.lastServer = GetInt("lastServer", 0);
                mUserData.isLastThirdPlatform = GetInt("platform", 0) == 1;
                mUserData.account = GetString("account", string.Empty);
                mUserData.role_create_time = create_time;
            }           

            return mUserData;
        }
    }

    public void SaveGame_UserId(string game_userid, bool is_account)
    {
        isLastThirdPlatform = !string.IsNullOrEmpty(encrypt_PlatformUniqueId);
        SetInt("platform", isLastThirdPlatform ? 1 : 0);

        SaveServerGameUserID(lastServer, game_userid, is_account);
    }

    public void Record_Encrypt_PlatformUniqueId(string uniqueid)
    {
        encrypt_PlatformUniqueId = uniqueid;
    }

    public void Record_PlatformSidToken(string sid_token)
    {
        platform_sid_token = sid_token;
    }

    public void SaveLastServer(int serverID)
    {
        lastServer = serverID;
        SetInt("lastServer", lastServer);

        save();
    }

	public void SaveAccount(string _account)
	{
        Record_Encrypt_PlatformUniqueId(_account);
	    account = _account;
		SetString("account",account);
	}

	public string GetServerGuestGameUserID(int serverID)
	{
        return GetString("GameUserID_Guest_" + serverID.ToString(), string.Empty);
	}

	public void SaveServerGameUserID(int serverID, string game_userid, bool is_account)
	{
        if (serverID > 0 && !is_account)
        {
            SetString("GameUserID_Guest_" + serverID.ToString(), game_userid);
        }
	}

    public void SaveLastLoginChannel(IChannel.LoginChannel _channel)
    {
        SetInt("lastLoginChannel", (int)_channel);

        save();
    }

    public void ResetUser()
    {
        account = string.Empty;
        isLastThirdPlatform = false;
        lastServer = 0;

        Instance.dictLocalDatas.Clear();
    }

    private static string _local_data_path
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "Local");
        }
    }

    private static string _local_data_file
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "Local" + "/" + "localdata.dat");
        }
    }

    #region dynamic res download path

    private static string _local_remote_res_root_path
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "Remote_Res");
        }
    }

    public static string local_hot_res_root_path
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "Hot_Res");
        }
    }

    #endregion

    public static bool HasKey(string key)
    {
        return Instance.dictLocalDatas.ContainsKey(key);
    }

    public static void DeleteKey(string key)
    {
        if (Instance.dictLocalDatas.ContainsKey(key))
        {
            Instance.dictLocalDatas.Remove(key);
            save();
        }
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value = defaultValue;

        if (Instance.dictLocalDatas.ContainsKey(key))
        {
            int.TryParse((string)Instance.dictLocalDatas[key], out value);
        }

        return value;
    }

    public static string GetString(string key, string defaultValue)
    {
        string value = defaultValue;

        if (Instance.dictLocalDatas.ContainsKey(key))
        {
            value = (string)Instance.dictLocalDatas[key];
        }

        return value;
    }

    public static void SetInt(string key, int value)
    {
        Instance.dictLocalDatas[key] = value.ToString();

        C_LocalData.save();
    }

    public static void SetString(string key, string value)
    {
        Instance.dictLocalDatas[key] = value;

        C_LocalData.save();
    }

    public static void SetData(string key, object value)
    {
        Instance.dictLocalDatas[key] = value;

        C_LocalData.save();
    }

    public static object GetData(string key, object defaultValue)
    {
        if (Instance.dictLocalDatas.ContainsKey(key))
        {
            return Instance.dictLocalDatas[key];
        }
        else
        {
            return defaultValue;
        }
    }



    private static void save()
    {
        string strContent = MiniJSON.jsonEncode(Instance.dictLocalDatas);
        if (!Directory.Exists(_local_data_path))
        {
            Directory.CreateDirectory(_local_data_path);
        }
        File.WriteAllText(_local_data_file, strContent);
    }


    public static string GetRemoteResLocalPath(string res_name)
    {
        return Path.Combine(_local_remote_res_root_path, res_name);
    }

    public static string GetHotResLocalPath(string res_name)
    {
        return Path.Combine(local_hot_res_root_path, res_name);
    }
}
