using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// One difficulty of an installed song. The records are the player's, written to ConfDataMusic by
/// the game scene; 0 until then.
/// </summary>
public class MusicConfItem
{
    private ConfDataMusic m_cdMusic;
    private string m_strKey;
    private int m_iConfVer;
    private int m_iSegCount;
    private int m_iValue;
    private bool m_bUseBomb = true;

    public MusicConfItem(ConfDataMusic cdMusic, int iID, int iHard, int iConfVer, int iSegCount, int iValue)
    {
        m_cdMusic = cdMusic;
        m_strKey = "Music_" + iID + "_" + iHard + "_";
        m_iConfVer = iConfVer;
        m_iSegCount = iSegCount;
        m_iValue = iValue;
    }

    public int ConfVer
    {
        get { return m_iConfVer; }
    }
    public int SegCount
    {
        get { return m_iSegCount; }
    }
    public int Score
    {
        get { return m_cdMusic.GetInt(m_strKey + "Score", 0); }
    }
    public int Hit
    {
        get { return m_cdMusic.GetInt(m_strKey + "Hit", 0); }
    }
    public int MaxHit
    {
        get { return m_cdMusic.GetInt(m_strKey + "MaxHit", 0); }
    }
    public int Mis
    {
        get { return m_cdMusic.GetInt(m_strKey + "Mis", 0); }
    }
    public bool UseBomb
    {
        get { return m_bUseBomb; }
        set { m_bUseBomb = value; }
    }

    // The sprite of the difficulty value.
    public string GetValue()
    {
        return "Value" + m_iValue;
    }
}

/// <summary>
/// An installed song: its name and logo images (Path + name + ".mbx"), its sound file, its time in
/// seconds and up to three difficulties.
/// </summary>
public class MusicConf
{
    private int m_iID;
    private string m_strName;
    private string m_strLogo;
    private string m_strSound;
    private int m_iTime;
    private MusicConfItem[] m_Items = new MusicConfItem[3];

    public MusicConf(int iID)
    {
        m_iID = iID;
    }

    public int ID
    {
        get { return m_iID; }
    }
    public string Name
    {
        get { return m_strName; }
    }
    public string Logo
    {
        get { return m_strLogo; }
    }
    public string Sound
    {
        get { return m_strSound; }
    }
    public string TimeFormat
    {
        get { return string.Format("{0}:{1:D2}", m_iTime / 60, m_iTime % 60); }
    }

    public MusicConfItem Get(int iHard)
    {
        if (iHard < 0 || iHard >= m_Items.Length)
        {
            return null;
        }
        return m_Items[iHard];
    }

    public void Set(int iHard, MusicConfItem item, string strName, string strLogo, string strSound, int iTime)
    {
        m_Items[iHard] = item;
        m_strName = strName;
        m_strLogo = strLogo;
        m_strSound = strSound;
        m_iTime = iTime;
    }

    public IEnumerator GetLogo(UITexture utLogo)
    {
        WWW www = NGUITools.OpenURL("file://" + Conf.Instance.m_ConfAndroid.Path + Logo + ".mbx");
        while (!www.isDone)
        {
            yield return 0;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        Unitil.ReTexturePer(utLogo, www.texture, new Color(1, 1, 1), 1, 1);
    }
}

/// <summary>
/// The installed songs, in menu order. Each difficulty file in Path is plain XML describing one
/// difficulty of one song:
/// &lt;Music ID="1001" Hard="0" ConfVer="1" Name="M1001Name" Logo="M1001Logo" Sound="M1001.mp3"
/// Time="95" Value="3" SegCount="120" /&gt;
/// </summary>
public class MusicConfPool
{
    private ConfDataMusic m_cdMusic = new ConfDataMusic();
    private List<MusicConf> m_Musics = new List<MusicConf>();

    // The chosen song and difficulty.
    public int ID
    {
        get { return m_cdMusic.GetInt("Music_ID", -1); }
        set
        {
            m_cdMusic.SetInt("Music_ID", value);
            m_cdMusic.Write();
        }
    }
    public int Hard
    {
        get { return m_cdMusic.GetInt("Music_Hard", 0); }
        set
        {
            m_cdMusic.SetInt("Music_Hard", value);
            m_cdMusic.Write();
        }
    }

    // The difficulty files in Path, in the menu order kept by ReSaveMenuItemIndex; others after.
    public bool Init()
    {
        m_cdMusic.Init();
        try
        {
            foreach (string strFile in Directory.GetFiles(Conf.Instance.m_ConfAndroid.Path, "*.xml"))
            {
                Add(strFile);
            }
        }
        catch
        {
        }
        List<string> order = new List<string>(m_cdMusic.GetString("Music_MenuIndex", string.Empty).Split(','));
        m_Musics.Sort(delegate(MusicConf a, MusicConf b)
        {
            int iA = order.IndexOf(a.ID.ToString());
            int iB = order.IndexOf(b.ID.ToString());
            if (iA == iB)
            {
                return a.ID.CompareTo(b.ID);
            }
            return (uint)iA < (uint)iB ? -1 : 1;
        });
        return true;
    }

    public int GetCount()
    {
        return m_Musics.Count;
    }

    public MusicConf Get(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_Musics.Count)
        {
            return null;
        }
        return m_Musics[iIndex];
    }

    public MusicConf GetMusicConf(int iID)
    {
        return m_Musics.Find(m => m.ID == iID);
    }

    public MusicConfItem GetMusicConfItem(int iID, int iHard)
    {
        MusicConf conf = GetMusicConf(iID);
        if (conf == null)
        {
            return null;
        }
        return conf.Get(iHard);
    }

    // Loads one difficulty file, in place of what the song had for that difficulty; a new song
    // goes to the end of the menu.
    public void Add(string strFullPath)
    {
        try
        {
            using (XmlTextReader reader = new XmlTextReader(strFullPath))
            {
                reader.XmlResolver = null;
                reader.MoveToContent();
                int iID = Parse.str2int(reader.GetAttribute("ID"));
                int iHard = Parse.str2int(reader.GetAttribute("Hard"));
                if (reader.Name.CompareTo("Music") != 0 || iHard < 0 || iHard > 2)
                {
                    return;
                }
                MusicConfItem item = new MusicConfItem(m_cdMusic, iID, iHard, Parse.str2int(reader.GetAttribute("ConfVer")),
                    Parse.str2int(reader.GetAttribute("SegCount")), Parse.str2int(reader.GetAttribute("Value")));
                MusicConf conf = GetMusicConf(iID);
                if (conf == null)
                {
                    conf = new MusicConf(iID);
                    m_Musics.Add(conf);
                }
                conf.Set(iHard, item, reader.GetAttribute("Name"), reader.GetAttribute("Logo"), reader.GetAttribute("Sound"),
                    Parse.str2int(reader.GetAttribute("Time")));
            }
        }
        catch
        {
        }
    }

    // Keeps the menu order for the next start.
    public void ReSaveMenuItemIndex()
    {
        m_cdMusic.SetString("Music_MenuIndex", string.Join(",", m_Musics.ConvertAll(m => m.ID.ToString())));
        m_cdMusic.Write();
    }
}
