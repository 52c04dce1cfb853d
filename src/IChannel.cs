/*
 * Base for per-platform sales channels. The singleton is built lazily from a text resource whose
 * '|'-separated fields give the subclass type, channel name, resource server port and name, and
 * salt. It tracks the build's asset version, a saved newer version and an MD5 of the channel's
 * hot-resource list, and these feed the version-check and download URLs. Subclasses override Init,
 * doIAP and ExitWithUI: the base purchase throws and the base exit shows a localized quit dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public abstract class IChannel
{
    /// <summary>
    /// result is true on success; extras carries details when set, such as "status"="cancelled" or
    /// a failure "detail" in the channels here.
    /// </summary>
    public delegate void DoIapCallbackDelegate(bool result, Dictionary<string, string> extras = null);

    public enum LoginChannel
	{
		GUEST = 0,
		GOOGLEPLAY,
		FACEBOOK,
		VK,
		KN,
        GAMECENTER,
	}

    private static IChannel _instance;
    protected string _asset_version;
    protected string _local_version;

    protected string _hot_res_file_list_md5;
    protected LoginChannel _current_login_channel;
    protected string _channel_name;
    private string _channel_salt;

    protected string _select_server_ip;
    protected int _select_server_port;

    protected string _http_res_server_name;
    protected int _http_res_server_port;
    protected string _http_res_server_ip;




    protected IChannel()
    {
    }

    public static IChannel instance
    {
        get
        {
            if (_instance == null)
            {
                // The file is picked by platform name, for example Data/channel_config-Android; a
                // missing resource or fewer than five fields throws here.
                TextAsset config = Resources.Load(string.Format("Data/channel_config-{0}", Application.platform)) as TextAsset;
                TextAsset config_version = Resources.Load("Data/version") as TextAsset;
                var splitarray = config.text.Split('|');
                // Field 0 must be a type name that Type.GetType resolves and that has a public
                // parameterless constructor.
                _instance = Type.GetType(splitarray[0]).GetConstructor(Type.EmptyTypes).Invoke(null) as IChannel;
                _instance._channel_name = splitarray[1];
                _instance._asset_version = config_version.text;

                _instance._http_res_server_port = int.Parse(splitarray[2]);
                _instance._http_res_server_name = splitarray[3];
                _instance._channel_salt = splitarray[4];
                // the resource server: the config's name and port, or the GAME_RES_SERVER setting (host:port)
                string res_server = Environment.GetEnvironmentVariable("GAME_RES_SERVER");
                if (!string.IsNullOrEmpty(res_server))
                {
                    // Example: "res:8080" splits into two parts and replaces both name and port;
                    // "res" alone, or a port that is not a number, keeps the config values and
                    // logs a warning.
                    string[] host_port = res_server.Split(':');
                    int port;
                    if (host_port.Length == 2 && int.TryParse(host_port[1], out port))
                    {
                        _instance._http_res_server_name = host_port[0];
                        _instance._http_res_server_port = port;
                    }
                    else
                        Debug.LogWarning("GAME_RES_SERVER is not host:port, kept " + _instance._http_res_server_name + ":" + _instance._http_res_server_port + ": " + res_server);
                }
                // The IP starts as the server name, and http_res_server_ip can replace it later.
                _instance._http_res_server_ip = _instance._http_res_server_name;

                _instance._local_version = _instance._asset_version;

                _instance._hot_res_file_list_md5 = string.Empty;

                // The MD5 of the local hot-resource list goes into the version check; when the
                // file is absent it stays empty.
                var hot_res_file = C_LocalData.GetHotResLocalPath(_instance.channel_hotres_file);
                if (File.Exists(hot_res_file))
                {
                    System.Byte[] bytes_hot_res_file = File.ReadAllBytes(hot_res_file);
                    if (bytes_hot_res_file != null)
                    {
                        _instance._hot_res_file_list_md5 = EncryptHelper.MD5_bytes(bytes_hot_res_file).ToUpper();
                    }
                }
            }

            return _instance;
        }
    }

    public string version
    {
        get
        {
            return _local_version;
        }
        set
        {
            // The in-memory version changes before the save, so a failed save is only logged and
            // the new value stays in use.
            try
            {
                _local_version = value;
                C_LocalData.SetString("version", _local_version);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("save new version get exception:{0}", e.ToString()));
            }
        }
    }

    public LoginChannel currentLoginChannel
    {
        get
        {
            return _current_login_channel;
        }
        set
        {
            _current_login_channel = value;
        }
    }

    /// <summary>
    /// Compares the first three dot-separated parts as numbers, so "1.2.10" counts as bigger than
    /// "1.2.9". An empty or equal target gives false; a non-numeric part or fewer than three parts
    /// throws.
    /// </summary>
    public bool is_version_bigger(string version_to)
    {
        var version_from = _local_version;

        if(!string.IsNullOrEmpty(version_to) && version_to != version_from)
        {
            String[] sto = version_to.Split('.');
            String[] sfrom = version_from.Split('.');
            int[] ito = new int[]{int.Parse(sto[0]), int.Parse(sto[1]), int.Parse(sto[2])};
			int[] ifrom = new int[]{int.Parse(sfrom[0]), int.Parse(sfrom[1]), int.Parse(sfrom[2])};

            // Trace: "1.3.0" against "1.2.9" has equal first parts and 3 > 2 in the second, so the
            // second condition returns true.
            if (ito[0] > ifrom[0] 
                || ito[0] == ifrom[0] && ito[1] > ifrom[1]
                || ito[0] == ifrom[0] && ito[1] == ifrom[1] && ito[2] > ifrom[2])
            {
                return true;
            }			
			return false;
        }
        return false;
    }

    public string channel_name
    {
        get
        {
            return _channel_name;
        }
    }

	public string channel_hotres_file
	{
		get
		{
			// For example, channel "cn" gives "cn.TXT".
			return _channel_name + ".TXT";
		}
	}
	
	public string channel_salt
    {
        get
        {
            return _channel_salt;
        }
    }

    public string select_server_ip
    {
        get
        {
            return _select_server_ip;
        }
        set
        {
            _select_server_ip = value;
        }
    }

    public int select_server_port
    {
        get
        {
            return _select_server_port;
        }
        set
        {
            _select_server_port = value;
        }
    }


    /// <summary>
    /// Keeps the screen awake, then reconciles the saved version with the asset version: a saved
    /// version is adopted only if it is bigger, and an empty one is replaced by the asset version.
    /// </summary>
    public virtual void Init()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        try
        {
            string saved_version = C_LocalData.GetString("version", string.Empty);
            if (!string.IsNullOrEmpty(saved_version) && saved_version != _asset_version)
            {
                if(is_version_bigger(saved_version))
                {
                    version = saved_version;
                }
            }
            else if(string.IsNullOrEmpty(saved_version))
            {
                C_LocalData.SetString("version", _asset_version);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("gen version get exception:{0}", e.ToString()));
            // Any failure, such as a malformed saved version, overwrites the saved value with the
            // asset version.
            C_LocalData.SetString("version", _asset_version);
        }
    }

    public String http_res_server_name
    {
        get
        {
            return _http_res_server_name;
        }
    }

    public string http_res_server_ip
    {
        get
        {
            return _http_res_server_ip;
        }
        set
        {
            _http_res_server_ip = value;
        }
    }

    public string version_check_url
    {
        get
        {
            // The values are inserted unescaped, so the channel name and version must already be
            // URL-safe.
            return string.Format("http://{0}:{1}/check?channel={2}&version={3}&md5={4}",
                _http_res_server_ip, _http_res_server_port,
                channel_name,
                _local_version,
                _hot_res_file_list_md5);
        }
    }
    
    public string get_remote_res_full_url(string res_name)
    {
         return string.Format("http://{0}:{1}/remoteres?remoteres={2}",
         _http_res_server_ip, _http_res_server_port,
         res_name);
    }

    public string get_hot_res_full_url(string res_name)
    {
        return string.Format("http://{0}:{1}/hotres?hotres={2}&channel={3}",
        _http_res_server_ip, _http_res_server_port,
        res_name, channel_name);
    }

    public virtual void OnVersionNewest()
    {
        // Local and asset versions are equal when no newer saved version was adopted, and only
        // then is the temp cache cleared.
        if (_local_version == _asset_version)
        {
            SingletonClass<GameResConfig>.instance.ClearGameTempCache();
        }
    }

    public virtual void doIAP(C_IAP_Config iap_config, string iap_target, DoIapCallbackDelegate callback)
    {
        throw new NotSupportedException();
    }

    public virtual void ExitWithUI()
    { 
        ShowQuitMessageBox();
    }

    /// <summary>
    /// A normal battle is paused while the dialog is open; the left button hides "UITip" and
    /// resumes it, and the right button quits.
    /// </summary>
    private void ShowQuitMessageBox()
    {
        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            GameManager.PauseGame();
        }
        
        string msg_l = LanguageParser.TranslateLanguageID("99990035");
        string msg_m = LanguageParser.TranslateLanguageID("99990036");
        string msg_r = LanguageParser.TranslateLanguageID("99990037");
        
        var body = LanguageParser.TranslateLanguageID("99990038");
        UIHelper.showMessageBox(msg_l, msg_m, msg_r, body, null, QuitLeftBtn, QuitRightBtn, Vector3.zero);

    }

    private void QuitLeftBtn()
    {
        UIManager.HideUI("UITip");

        if (GameMode.CurGameMode == eGameMode.NormalBattle)
        {
            GameManager.ResumeGame();
        }
    }

    private void QuitRightBtn()
    {
        Application.Quit();
    }
}
