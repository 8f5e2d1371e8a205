/*
 * Sets up storage folders and a per-device encryption key, and wraps native plugin calls for ads,
 * music playback, dialogs and purchases. Init must run first: it fills the path fields that the
 * properties return and stores the key in ConfData.m_bytKey, which ConfData's encryption needs.
 * Most wrappers call the native function only on the iPhone player and do nothing elsewhere. Off
 * that platform the device ID and UUID fall back to "None". DeviceType is a static value set by
 * ConfScreen and passed to the native ad call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;


// IOS专用类
public class ConfAndroid
{   
    /// <summary>
    /// Static so ConfScreen can set it before any instance exists. It stays empty unless
    /// ConfScreen's resolution table assigns it, and SetAdVisible passes it to the native side.
    /// </summary>
    public static string DeviceType = string.Empty;
	
    #region DLL
	
	[DllImport ("__Internal")]
    private static extern void		_SetAdVisible(string DeviceType);
    [DllImport ("__Internal")]
    private static extern void		_SetAdInvisible();
    [DllImport ("__Internal")]
    private static extern void		_SetAdPos(int l,int t);
	
    [DllImport ("__Internal")]
    private static extern string	_GetDevID();
    [DllImport ("__Internal")]
    private static extern string	_GetUuid();

    [DllImport ("__Internal")]
    private static extern void		_InitMusic(string url);
    [DllImport ("__Internal")]
    private static extern void		_PlayMusic();
    [DllImport ("__Internal")]
    private static extern void		_PauseMusic();
    [DllImport ("__Internal")]
    private static extern void		_StopMusic();
    [DllImport ("__Internal")]
    private static extern void	    _RestartMusic();

    [DllImport ("__Internal")]	
    private static extern void		_ShowInfo(string Title,string Info,string strButton);

    
    [DllImport ("__Internal")]
    private static extern string    _GetAdsOffersSwicthURL();
    
    [DllImport ("__Internal")]
	private static extern void	    _ShowAdsOffers();
    
    [DllImport ("__Internal")]
	private static extern void 	   _InAppPurchaseWithProductIdentifier(string productIdentifier);

	
	#endregion
	
	
	
    /// <summary>
    /// Root folder; on the iPhone player it is Library/Caches, and the picture, temp and GPY
    /// folders sit under it. Each path ends with a slash so that file names can be appended
    /// directly.
    /// </summary>
    private string						m_strPath=string.Empty;
	private string						m_strPicPath=string.Empty;
	private	string						m_strTempPath=string.Empty;
	private	string						m_strDataPath=string.Empty;

    private	string						m_strGPYPath=string.Empty;
	
	private string						m_strDevid=string.Empty;
	private string						m_strUuid=string.Empty;
    /// <summary>
    /// Sixteen hex characters derived in Init from the device ID and UUID; it stays empty until
    /// Init runs.
    /// </summary>
    private string						m_strKey=string.Empty;

    public ConfAndroid()
	{

	}

	public string Path
    {
        get
        {
            return m_strPath;
        }
    }
	
	public string PicPath
    {
        get
        {
            return m_strPicPath;
        }
    }

    public string TempPath
    {
        get
        {
            return m_strTempPath;
        }
    }

    public string DataPath
    {
        get
        {
            return m_strDataPath;
        }
    }

    public string GPYPath
    {
        get
        {
            return m_strGPYPath;
        }
    }

	public string Devid
	{
	    get
	    {
	        return m_strDevid;
	    }
	}

    public string Uuid
    {
        get
        {
            return m_strUuid;
        }
    }

    public string Key
    {
        get
        {
            return m_strKey;
        }
    }

    public bool Init()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_strDataPath = Application.persistentDataPath + "/";

            // Drops the last five characters of dataPath and then its final path segment, climbing
            // two levels. For example "/var/x/App.app/Data" becomes "/var/x/App.app", then
            // "/var/x/Library/Caches/".
            m_strPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            m_strPath = m_strPath.Substring(0, m_strPath.LastIndexOf('/')) + "/Library/Caches/";
            Debug.Log(m_strPath);
            
            
            m_strPicPath = m_strPath;
            m_strTempPath = m_strPath;
            m_strGPYPath = m_strPath;
            
            m_strPicPath += "ScreenShoot/";
            m_strTempPath += "Temp/";
            m_strGPYPath += "GPY/";

            Directory.CreateDirectory(m_strPicPath);
            Directory.CreateDirectory(m_strTempPath);
            Directory.CreateDirectory(m_strDataPath);
            Directory.CreateDirectory(m_strGPYPath);
        }
        else
        {
            m_strPath = Application.dataPath + "/MiteNo/Musicbox/";
            m_strPicPath = Application.dataPath + "/MiteNo/Pic/";
            m_strTempPath = Application.dataPath + "/MiteNo/Temp/";
            m_strDataPath = Application.dataPath + "/MiteNo/Data/";
            m_strGPYPath = Application.dataPath + "/MiteNo/GPY/";

            // Directory.CreateDirectory does nothing when the folder already exists, so Init can
            // run on every launch.
            Directory.CreateDirectory(m_strPath);
            Directory.CreateDirectory(m_strPicPath);
            Directory.CreateDirectory(m_strTempPath);
            Directory.CreateDirectory(m_strDataPath);
            Directory.CreateDirectory(m_strGPYPath);
        }

        // 初始化隐藏
        try
        {
            // Failures here are swallowed, so a folder that cannot be written does not stop the
            // key setup below.
            InitNomedia(m_strPath);
			InitNomedia(m_strTempPath);
        }
        catch
        {

        }

		
		// 设备ID
		m_strDevid=GetDevID();
		
		// An empty ID, which is always the case off the iPhone player, becomes "None", so the key
		// below still gets a fixed input.
		if(m_strDevid.Length == 0)
		{
			m_strDevid = "None";
		}
		
		

        // 设备UUID
		m_strUuid = GetUuid();
		if(m_strUuid.Length == 0)
		{
			m_strUuid = "None";
		}
		

        // 生成唯一密码
        string strWork = "NoneV2#~*V1.4" + m_strDevid + m_strUuid;
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // Takes 8 of the 16 MD5 bytes starting at index 7, formatted as "AB-CD-..." (23
        // characters). Removing the dashes leaves 16 hex characters, whose UTF-8 bytes give a
        // 16-byte key.
        string strValue = BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(strWork)), 7, 8).ToUpper();
        // ConfData's RC2 encrypt and decrypt use the static key stored next, so ConfData reads and
        // writes depend on Init having run first.
        m_strKey = strValue.Replace("-", string.Empty);
		
        // 设置XML加密KEY
		ConfData.m_bytKey = Encoding.UTF8.GetBytes(m_strKey);
        return true;
    }

    private void InitNomedia(string strPath)
    {
        string strFilename = strPath + ".nomedia";
        // An existing marker file is left untouched. Otherwise an empty ".nomedia" file is
        // created, and any I/O error is ignored.
        if (File.Exists(strFilename))
        {
            return;
        }
        try
        {
            FileStream stream = new FileStream(strFilename, FileMode.Create);
            stream.Write(new byte[0], 0, 0);
            stream.Close();
        }
        catch
        {

        }
    }
    /// <summary>
    /// Shows a native dialog with a title, a message and one button label on the iPhone player;
    /// elsewhere the call is ignored.
    /// </summary>
    public void ShowInfo(string strTitle,string strInfo,string strButton)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			_ShowInfo(strTitle,strInfo,strButton);
        }
    }
	
	
	public void InAppPurchaseWithProductIdentifier(string productIdentifier)
	{
		_InAppPurchaseWithProductIdentifier(productIdentifier);
	}
	
	public string getAdsOffersSwicthURL()
   {
		return _GetAdsOffersSwicthURL();
   }
	
	
	public void showAdsOffers()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			_ShowAdsOffers();
        }
	}
	


	public void SetAdVisible()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _SetAdVisible(DeviceType);
        }
    }
    public void SetAdInvisible()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _SetAdInvisible();
        }
    }
    public void SetAdPos(int l, int t, int w, int h)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _SetAdPos(l, t);
        }
    }

    private string GetDevID()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
			return _GetDevID();
		
		return string.Empty;
    }

    private string GetUuid()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return _GetUuid();

        return string.Empty;
    }

    public void InitMusic(string strFile)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			_InitMusic("file://" + strFile);
        }
    }

    public void PlayMusic()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _PlayMusic();
        }
    }

    public void PauseMusic()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _PauseMusic();
        }
    }

    public void RestartMusic()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _RestartMusic();
        }
    }

    public void StopMusic()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _StopMusic();
        }
    }

    public void U3DExit()
    {
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }
}
