using UnityEngine;
using System;
using System.IO;
using System.Xml;

/// <summary>
/// The game's state for one run: storage, saved data, installed songs, achievements and the web
/// service's notices. Made on first use; every scene's Start calls its Init.
/// </summary>
public class Conf
{
    private static Conf m_Instance = null;

    // Base URL of the game's web service, from the setting GAME_WEB_URL.
    public static string m_strWeb = Environment.GetEnvironmentVariable("GAME_WEB_URL") ?? string.Empty;

    public ConfAndroid m_ConfAndroid = new ConfAndroid();
    public ConfDataGlobal m_cdGlobal = new ConfDataGlobal();
    public ConfDataStore m_cdStore = new ConfDataStore();
    public MusicConfPool m_MusicConfPool = new MusicConfPool();
    public AchievementPool m_AchievementPool = new AchievementPool();

    private ConfScreen m_ConfScreen = null;
    private bool m_bInitSucess = false;
    private bool m_bWebService = false;
    private string m_strVerInfo = string.Empty;
    private string m_strUpdateInfo = string.Empty;
    private bool m_bAdTip = false;
    private bool m_bPause = false;
    private int m_iTipCount = 0;
    private int m_iMsgCount = 0;
    private int m_iVer = 14;

    public static Conf Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new Conf();
                m_Instance.Init();
            }
            return m_Instance;
        }
    }

    public bool InitSucess
    {
        get { return m_bInitSucess; }
    }
    public string VerInfo
    {
        get { return m_strVerInfo; }
    }
    public string UpdateInfo
    {
        get { return m_strUpdateInfo; }
    }
    public bool AdTip
    {
        get { return m_bAdTip; }
        set { m_bAdTip = value; }
    }
    public bool Pause
    {
        get { return m_bPause; }
    }
    public int TipCount
    {
        get { return m_iTipCount; }
    }
    public int MsgCount
    {
        get { return m_iMsgCount; }
    }
    public int Ver
    {
        get { return m_iVer; }
    }

    // Storage first: without it InitSucess stays false and the Title shows its notice.
    private void Init()
    {
        try
        {
            m_bInitSucess = m_ConfAndroid.Init();
        }
        catch
        {
            m_bInitSucess = false;
        }
        m_cdGlobal.Init();
        m_cdStore.Init();
        m_MusicConfPool.Init();
        m_AchievementPool.Init();
        m_ConfScreen = new ConfScreen();
        m_cdGlobal.AddLogonCount();
    }

    public void InitTitle()
    {
        InitScene();
        if (!m_bWebService)
        {
            m_bWebService = true;
            InitWebService();
        }
    }
    public void InitLoad()
    {
        InitScene();
    }
    public void InitMenu()
    {
        InitScene();
    }
    public void InitStore()
    {
        InitScene();
    }

    // No dialog of the scene before is still open.
    private void InitScene()
    {
        m_ConfScreen.InitCamera();
        m_iTipCount = 0;
        m_iMsgCount = 0;
    }

    public void AddTip()
    {
        m_iTipCount++;
    }
    public void DelTip()
    {
        m_iTipCount--;
    }

    /// <summary>
    /// Asks the web service for the version notice, the update notice and the ad image; the image
    /// is kept in TempPath and its file name under "WebService_{Ver}_AD" for the store's tip.
    /// </summary>
    private void InitWebService()
    {
        WWW www = new WWW(m_strWeb + "/GetVerInfo?iGameVer=" + Ver + "&iPlatform=" + (int)RuntimePlatform.IPhonePlayer);
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            return;
        }
        string strAD = string.Empty;
        try
        {
            string strNodeName = string.Empty;
            using (XmlTextReader reader = new XmlTextReader(new StringReader(www.text.Replace("&lt;", "<").Replace("&gt;", ">"))))
            {
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        strNodeName = reader.Name;
                    }
                    else if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (strNodeName.CompareTo("VerInfo") == 0)
                        {
                            m_strVerInfo = reader.Value;
                        }
                        else if (strNodeName.CompareTo("UpdateInfo") == 0)
                        {
                            m_strUpdateInfo = reader.Value;
                        }
                        else if (strNodeName.CompareTo("AD") == 0)
                        {
                            strAD = reader.Value;
                        }
                    }
                }
            }
        }
        catch
        {
            m_strVerInfo = string.Empty;
            m_strUpdateInfo = string.Empty;
            return;
        }
        if (strAD.Length == 0)
        {
            return;
        }
        www = new WWW(strAD);
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            return;
        }
        try
        {
            string strFile = Path.GetFileName(strAD);
            File.WriteAllBytes(m_ConfAndroid.TempPath + strFile, www.bytes);
            PlayerPrefs.SetString("WebService_" + Ver + "_AD", strFile);
            m_bAdTip = true;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Keeps a downloaded file in Path; with bMbx a .png is kept under the extension mbx, where
    /// the store and the song list look for it.
    /// </summary>
    public static bool SaveMusicFile(string strFile, WWW www, bool bMbx)
    {
        string strExt = Unitil.GetFileExt(strFile);
        if (bMbx && strExt.ToLower().CompareTo("png") == 0)
        {
            strExt = "mbx";
        }
        try
        {
            File.WriteAllBytes(Instance.m_ConfAndroid.Path + Unitil.GetFileName(strFile) + "." + strExt, www.bytes);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
