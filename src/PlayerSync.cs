/*
 * Downloads remote and hot-update resources, loads downloaded images into a shared texture cache,
 * and reads JSON config files. Awake must run first, since it sets the static Instance and the
 * login-prepare timestamp and key. Download and image entry points start coroutines on this
 * component and report back through callbacks. Image textures are cached by name in a static
 * dictionary, so later requests skip the disk read. Config loading first looks in mapHotResInfo
 * for decrypted hot-update content and only falls back to the bundled Configures asset folder when
 * the name is missing there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Collections;

public class PlayerSync : MonoBehaviour
{
    /// <summary>
    /// Hot-update file record; LoadConfig and LoadConfigContent only read file_buf, which holds
    /// DES-encrypted bytes.
    /// </summary>
    public class HotResInfo
    {
        public string md5_file;
        public bool local_exist;
        public int file_size;
        public byte[] file_buf;
        public string file_content;
    }

	public int nLoginPrepare_Timestamp;
	public string strLoginPreprare_PublicKey;

    public static PlayerSync Instance = null;
    
    /// <summary>
    /// Texture cache keyed by resource name and filled by doLoadDownImageResAsync; it is static, so
    /// every PlayerSync instance shares it.
    /// </summary>
    static Dictionary<string,UnityEngine.Object> dictDownRes = new Dictionary<string,UnityEngine.Object>(); 
    public static Dictionary<string,PlayerSync.HotResInfo> mapHotResInfo = new Dictionary<string, HotResInfo>();

    void Awake()
    {
        Instance = this;

		// Captured once at startup, together with a random 16-character key, for later login
		// preparation.
		nLoginPrepare_Timestamp = EncryptHelper.NowTimestamp();
		strLoginPreprare_PublicKey = EncryptHelper.RandomEncryptKey(16);
    }

	public bool IsDownResExist(string local_res_path)
	{
		string path = local_res_path;
		
		return File.Exists(path);
	}

    public void DownloadRemoteRes(string res_name, string res_md5, Callback<string> callback)
    {
        string url = IChannel.instance.get_remote_res_full_url(res_name);
        string local_path = C_LocalData.GetRemoteResLocalPath(res_name);

        StartCoroutine(doDownloadRes(res_name, url, local_path, res_md5, callback));
    }

    public void DownloadHotRes(string res_name, string res_md5, Callback<string> callback)
    {
        string url = IChannel.instance.get_hot_res_full_url(res_name);
        string local_path = C_LocalData.GetHotResLocalPath(res_name);
        
        StartCoroutine(doDownloadRes(res_name, url, local_path, res_md5, callback));
    }

    /// <summary>
    /// Waits for the download, then writes the bytes to local_res_path only if the download
    /// succeeded, returned at least one byte, and its MD5 appears inside res_md5. The missing
    /// directory is created before the write.
    /// </summary>
    IEnumerator doDownloadRes(string res_name, string res_url, string local_res_path, string res_md5, Callback<string> callback)
	{
        using (WWW task = new WWW(res_url))
        {
            yield return task;
            while (!task.isDone && task.error == null)
            {
                yield return null;
            }
            if (task.error == null && task.bytes.Length > 0)
            {
                string dir = Path.GetDirectoryName(local_res_path);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                string md5_file_content = EncryptHelper.MD5_bytes(task.bytes);
                
                if (res_md5.Contains(md5_file_content))
                {
                    File.WriteAllBytes(local_res_path, task.bytes);
                }
            }
            // The callback runs whether or not the file was written, so callers must check the
            // local file themselves, for example with IsDownResExist.
            if (callback != null)
	        {
                callback(res_name);
	        }
        }
	}
    #region 异步加载img
    public void LoadDownImageRes(string res_name, string local_res_path, Callback<string, UnityEngine.Object> callback)
    {
        // An empty name or an already cached name skips the disk and is answered from the cache,
        // or with null for an empty name.
        if ( string.IsNullOrEmpty(res_name) || dictDownRes.ContainsKey(res_name) )
        {
            StartCoroutine(doNtfDownImageResAsync(res_name, callback));
        }
        else
		if ( File.Exists(local_res_path) )
		{
			StartCoroutine(doLoadDownImageResAsync(res_name, local_res_path, callback));
		}
		else
		{
            // There is no cached entry and no local file, so the callback receives null.
            StartCoroutine(doNtfDownImageResAsync(res_name, callback));
		}
		return;
    }
    
    IEnumerator doNtfDownImageResAsync(string hot_res, Callback<string, UnityEngine.Object> callback)
    {
        // Waiting until the end of the frame makes the callback asynchronous even on a cache hit,
        // matching the disk-load path.
        yield return new UnityEngine.WaitForEndOfFrame();
        if ( hot_res != null && dictDownRes.ContainsKey(hot_res) )
        {
            callback(hot_res, dictDownRes[hot_res]);
        }
        else
        {
            callback(hot_res, null);
        }
    }
    
    IEnumerator doLoadDownImageResAsync(string res_name, string local_res_path, Callback<string, UnityEngine.Object> callback)
    {
        using (WWW task = new WWW("file:///" + local_res_path))
        {
            yield return task;
            if (task.error == null)
            {
                // The texture is cached before the callback runs, so a later request for the same
                // name is served from memory.
                dictDownRes[res_name] = task.texture;
                callback(res_name, task.texture);
            }
        }
    }
	#endregion

    #region 配置
    
	/// <summary>
	/// defaultInt picks the decoder: true uses JsonDecode, false uses JsonDecodeStringKey. Returns
	/// null when the bundled asset cannot be loaded.
	/// </summary>
	public static object LoadConfig(string resource_path, string name, bool defaultInt = true)
    {
        object json = null;

        if (mapHotResInfo.ContainsKey(name))
        {
            // The DES key is the first 8 characters of the channel salt, so the salt must be at
            // least 8 characters long.
            string file_content = EncryptHelper.DES_Decrypt(mapHotResInfo[name].file_buf, IChannel.instance.channel_salt.Substring(0, 8));

            if(defaultInt) json = ff.ff_json.JsonDecode(file_content);
            else json = ff.ff_json.JsonDecodeStringKey(file_content);
        }
        else
        {
            TextAsset bytes2 = AssetUpdateManager<TextAsset>.instance.StartLoadAsset(GameResConfig.instance.assetFoldList[(int)AssetFoldType.Configures], resource_path, name);
             
            if(bytes2 != null)
            {
                if (defaultInt) json = ff.ff_json.JsonDecode(bytes2.text);
                else json = ff.ff_json.JsonDecodeStringKey(bytes2.text);
            
                // The bundled asset is unloaded once its text has been parsed.
                AssetUpdateManager<TextAsset>.instance.UnLoad(resource_path, name);
            }
        }

        return json;
    }

    public static string LoadConfigContent(string resource_path, string name)
    {
        // Stays empty when the name is not a hot-update file and the bundled asset fails to load.
        string file_content = string.Empty;

        if (mapHotResInfo.ContainsKey(name))
        {
            file_content = EncryptHelper.DES_Decrypt(mapHotResInfo[name].file_buf, IChannel.instance.channel_salt.Substring(0, 8));
        }
        else
        {
            TextAsset bytes2 = AssetUpdateManager<TextAsset>.instance.StartLoadAsset(GameResConfig.instance.assetFoldList[(int)AssetFoldType.Configures], resource_path, name);

            if (bytes2 != null)
            {
                file_content = bytes2.text;
            }
        }

        return file_content;
    }
	#endregion
}
