/*
 * Keeps settings as string key/value pairs and saves them as an RC2-encrypted XML file. Subclasses
 * fix the file name and legacy PlayerPrefs prefix for achievement, global, music and store data.
 * Typed getters and setters convert values to and from strings in one dictionary, and nothing
 * reaches disk until Write. Read clears the dictionary, migrates old PlayerPrefs entries, merges
 * the file, and rewrites the file if anything was migrated. Encryption needs the static key from
 * ConfAndroid.Init and the data folder reached through Conf.Instance. ConfScreen picks the camera
 * size from saved values or the screen resolution.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;



/***********************************************************************************************/


// 数据XML存取类
public class ConfData
{
    // 数据
    public ConfData(string strKey, string strFile)
    {
        this.m_strKey = strKey;
        this.m_strFile = strFile;
    }

    /// <summary>
    /// Prefix of the legacy PlayerPrefs entries that Read migrates; the file itself does not use
    /// it.
    /// </summary>
    protected string m_strKey = string.Empty;
    protected string m_strFile = string.Empty;
    /// <summary>
    /// All values are held as strings; ints and bools are converted on each set and get.
    /// </summary>
    protected Dictionary<string, string> m_Dic = new Dictionary<string, string>();
	protected byte[] m_bytIV = new byte[] {90, 32, 54, 62, 83, 78, 90, 91, 24, 65, 71, 39, 24, 63, 37, 28 };		// 初始化向量
    /// <summary>
    /// Shared by every instance and set by ConfAndroid.Init. While it is null, Encrypt and Decrypt
    /// fail inside their try blocks and return null or an empty string.
    /// </summary>
    public static byte[] m_bytKey = null;


    // 数据操作
    public void SetString(string strKey, string strValue)
    {
        // Adds or overwrites, so the last value set for a key wins; In relies on this when merged
        // data repeats a key.
        if (!m_Dic.ContainsKey(strKey))
        {
            m_Dic.Add(strKey, strValue);
        }
        else
        {
            m_Dic[strKey] = strValue;
        }
    }
    public string GetString(string strKey, string strDefaultValue)
    {
        if (!m_Dic.ContainsKey(strKey))
        {
            return strDefaultValue;
        }
        return m_Dic[strKey];
    }

    public void SetInt(string strKey, int iValue)
    {
        if (!m_Dic.ContainsKey(strKey))
        {
            m_Dic.Add(strKey, iValue.ToString());
        }
        else
        {
            m_Dic[strKey] = iValue.ToString();
        }
    }
    /// <summary>
    /// The default is returned only when the key is absent; a stored value always goes through
    /// Parse.str2int.
    /// </summary>
    public int GetInt(string strKey, int iDefaultValue)
    {
        if (!m_Dic.ContainsKey(strKey))
        {
            return iDefaultValue;
        }
        return Parse.str2int(m_Dic[strKey]);
    }
    public void SetBool(string strKey, bool bValue)
    {
        if (!m_Dic.ContainsKey(strKey))
        {
            m_Dic.Add(strKey, bValue.ToString());
        }
        else
        {
            m_Dic[strKey] = bValue.ToString();
        }
    }
    public bool GetBool(string strKey, bool bDefaultValue)
    {
        if (!m_Dic.ContainsKey(strKey))
        {
            return bDefaultValue;
        }
        return Parse.str2Bool(m_Dic[strKey]);
    }
    // 数据存取
    public void Write()
    {
        // 新格式写入
        byte[] buffer = Encrypt(Out());
        // Out always produces at least the root element. A null buffer here therefore means
        // encryption failed, for example because there is no key yet, and the file is left as it
        // was.
        if (buffer == null)
        {
            return;
        }
        try
        {
            // FileMode.Create truncates an existing file, so each Write replaces the whole file
            // with the current dictionary. I/O errors are swallowed.
            FileStream stream = new FileStream(Conf.Instance.m_ConfAndroid.DataPath + m_strFile, System.IO.FileMode.Create);
            stream.Write(buffer, 0, buffer.Length);
            stream.Close();
        }
        catch
        {
        }
    }
    public void Read()
    {

        m_Dic.Clear();

 
        bool bRemove = false;

        
        // 兼容以前的数据
        for (int i = 0; i < 10000; i++)
        {
            // Legacy entries are numbered from 0 upward (prefix+"0", prefix+"1", ...). The loop
            // stops at the first missing number, so entries after a gap are never read.
            string strSave = m_strKey + i.ToString();
            if (!PlayerPrefs.HasKey(strSave))
            {
                break;
            }
            // Each legacy entry is Base64 text of an encrypted XML block. It is merged and then
            // deleted, so the migration happens only once.
            In(Decrypt(Convert.FromBase64String(PlayerPrefs.GetString(strSave, string.Empty))));
            PlayerPrefs.DeleteKey(strSave);
            bRemove = true;
        }
        if (bRemove)
        {
            PlayerPrefs.Save();
        }
		
		
		
	    // 新格式
        try
        {
            FileStream stream = new FileStream(Conf.Instance.m_ConfAndroid.DataPath + m_strFile, System.IO.FileMode.Open);
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            stream.Close();
            // The file is read after the legacy entries, so the file's value wins for a key found
            // in both. A missing file throws and is ignored, which keeps whatever was migrated.
            In(Decrypt(buffer));
        }
        catch
        {
        }
		
		
		
        // 合并数据
        if (bRemove)
        {
            // Saves the merged result in the new format, so the PlayerPrefs data deleted above is
            // not lost.
            Write();
        }
    }
    private string Out()
    {
        string str = string.Empty;
		    
        using (MemoryStream stream = new MemoryStream())
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // UTF8Encoding(false) omits the byte-order mark, so the decoded string starts with the
            // XML declaration.
            settings.Encoding = new UTF8Encoding(false);

            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument(false);
                writer.WriteStartElement("root");
				
                // Keys are copied into a list before the loop. Each one becomes <item key="..."
                // value="..."/> under <root>, and XmlWriter escapes the attribute text.
                List<string> Keys = new List<string> (this.m_Dic.Keys);
                for (int i = 0, l = Keys.Count; i < l; i++)
                {
                    string strKey = Keys[i];
                    writer.WriteStartElement("item");
                    writer.WriteStartAttribute("key");
                    writer.WriteString(strKey);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("value");
                    writer.WriteString(this.m_Dic[strKey]);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            str = Encoding.UTF8.GetString(stream.ToArray());
        }
        return str;
    }

    private void In(string strXML)
    {
        if (strXML.Length == 0)
        {
            return;
        }
        using (XmlTextReader reader = new XmlTextReader(new StringReader(strXML)))
        {
            // A null XmlResolver stops the reader from fetching external DTDs or entities.
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name.CompareTo("item") == 0))
                {
                    string strKey = reader.GetAttribute("key");
                    string strValue = reader.GetAttribute("value");
                    SetString(strKey, strValue);
                }
            }
        }
    }

    private byte[] Encrypt(string strXML)
    {
        if (strXML.Length == 0)
        {
            return null;
        }
		try
		{
         	byte[] bytIn = Encoding.UTF8.GetBytes(strXML);

            // RC2 in its default CBC mode and padding, with the fixed IV above and the 16-byte key
            // from ConfAndroid.Init; the result is the encrypted bytes only.
            SymmetricAlgorithm rc2 = new RC2CryptoServiceProvider();
            MemoryStream stream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(stream, rc2.CreateEncryptor(m_bytKey, m_bytIV), CryptoStreamMode.Write);
            cryptoStream.Write(bytIn, 0, bytIn.Length);
            cryptoStream.FlushFinalBlock();
            return stream.ToArray();
		}
        catch
        {
            return null;
        }
    }
    private string Decrypt(byte[] buffer)
    {
        if((buffer == null) || (buffer.Length == 0))
        {
            return string.Empty;
        }
        try
        {
            SymmetricAlgorithm rc2 = new RC2CryptoServiceProvider();
            MemoryStream stream = new MemoryStream();
            // A wrong key or corrupt data usually fails the padding check in FlushFinalBlock. The
            // exception becomes an empty string, which In ignores.
            CryptoStream cryptoStream = new CryptoStream(stream, rc2.CreateDecryptor(m_bytKey, m_bytIV), CryptoStreamMode.Write);
            cryptoStream.Write(buffer, 0, buffer.Length);
            cryptoStream.FlushFinalBlock();

            return Encoding.UTF8.GetString(stream.ToArray());
        }
        catch
        {
            return string.Empty;
        }
    }
}


/***********************************************************************************************/


// 成就
public class ConfDataAchievement : ConfData
{
    public ConfDataAchievement() : base("6K+35Yu/5Lyg5pKt", "Common1.MPQ")
    {
    }
    public bool Init()
    {
        Read();
        return true;
    }
}


/***********************************************************************************************/


// 全局数据
public class ConfDataGlobal : ConfData
{
    public ConfDataGlobal() : base("5Yqg5a+G5pWw5o2u", "Common2.MPQ")
    {
    }
	public SafeNumber				m_LePoint=new SafeNumber(90);

	public PropAdGameDel			m_PropAdGameDel=new PropAdGameDel();
	public PropAdAllDel				m_PropAdAllDel=new PropAdAllDel();
	public PropStarAdd1				m_PropStarAdd1=new PropStarAdd1();



    public bool Init()
    {
        Read();

		// Read runs first; then the stored points and prop states are copied into their objects,
		// and a missing key gives 0.
		m_LePoint.Set(GetInt("Global_LePoint",0));
		ReadProp();
        return true;
    }

    public int GetLogonCount()
    {
        // The key includes Conf.Instance.Ver, so the count starts again at 0 for each version.
        return GetInt("Global_" + Conf.Instance.Ver + "_LogonCount", 0);
    }
    public void AddLogonCount()
    {
        int iCount = GetLogonCount();
        SetInt("Global_" + Conf.Instance.Ver + "_LogonCount", iCount + 1);
        Write();
    }

	public void AddLePoint(int iPoint)
	{
		// The new total is stored and written at once, so each call does a full encrypt and file
		// rewrite.
		m_LePoint.Add(iPoint);
		SetInt("Global_LePoint",m_LePoint.Get());
		Write();
	}
	public int GetLePoint()
	{
		return m_LePoint.Get();
	}

	public void ReadProp()
	{

		m_PropAdGameDel.SetInstall(GetInt("Global_PropAdGameDel",0));
		m_PropAdAllDel.SetInstall(GetInt("Global_PropAdAllDel",0));
		m_PropStarAdd1.SetInstall(GetInt("Global_PropStarAdd1",0));
	}
	public void WriteProp()
	{
		// Prop states are saved only here; changing a prop object without calling WriteProp leaves
		// the file unchanged.
		SetInt("Global_PropAdGameDel",m_PropAdGameDel.GetInstall());
		SetInt("Global_PropAdAllDel",m_PropAdAllDel.GetInstall());
		SetInt("Global_PropStarAdd1",m_PropStarAdd1.GetInstall());

		Write();
	}
}


/***********************************************************************************************/


// 歌曲设置
public class ConfDataMusic : ConfData
{
    public ConfDataMusic() : base("6K+35Yu/56C06Kej", "Common3.MPQ")
    {
    }
    public bool Init()
    {
        Read();
        return true;
    }
}


/***********************************************************************************************/

// 商店
public class ConfDataStore : ConfData
{
    public ConfDataStore() : base("6L+d6ICF5b+F56m2", "Common4.MPQ")
    {
    }
    public bool Init()
    {
        Read();
        return true;
    }
    public bool IsInstall(int iID)
    {
        // Only a stored value of exactly 1 counts as installed; a missing key, 0 or any other
        // number returns false.
        int iInstall = GetInt("MInstall_" + iID, 0);
        if (iInstall != 1)
        {
            return false;
        }
        return true;
    }
    public void Install(int iID)
    {
        SetInt("MInstall_" + iID, 1);
        Write();
    }
    public void UnInstall(int iID)
    {
        SetInt("MInstall_" + iID, 0);
        Write();
    }
}


/***********************************************************************************************/


// 屏幕设置
public class ConfScreen
{
	/// <summary>
	/// Static, like m_iOrthographicSize, so the constructor's choice is shared by every ConfScreen
	/// and read by InitCamera.
	/// </summary>
	public static float 			m_fY = 0.0f;
	
    public ConfScreen()
    {
		// 优先获取CPP存储
        int iSize = PlayerPrefs.GetInt("Global_OrthographicSize", 0);
        // A saved size above 0 overrides the resolution table. In that branch the Y offset also
        // comes from PlayerPrefs, and ConfAndroid.DeviceType is left unchanged.
        if (iSize > 0)
        {
            m_iOrthographicSize = iSize;
            m_fY= PlayerPrefs.GetFloat("Global_OrthographicY", 0.0f);
        }
        else
        {
            // 设备
            if (Screen.width == 1280 && Screen.height == 800)
            {
                m_iOrthographicSize = 265;
            }
            else if (Screen.width == 1280 && Screen.height == 752)
            {
                m_iOrthographicSize = 250;
            }
            else if (Screen.width == 1280 && Screen.height == 736)
            {
                m_iOrthographicSize = 245;
            }
            else if (Screen.width == 1280 && Screen.height == 720)
            {
                // Galaxy Nexus
                m_iOrthographicSize = 240;
            }
            else if (Screen.width == 1024 && Screen.height == 552)
            {
                // Matching is on exact width and height, and this is the only table entry that
                // also shifts the camera Y, by -10.
                m_iOrthographicSize = 230;
				m_fY=-10;
            }
            else if (Screen.width == 1024 && Screen.height == 600)
            {
                m_iOrthographicSize = 250;
            }
            else if (Screen.width == 960 && Screen.height == 540)
            {
                m_iOrthographicSize = 240;
            }
            else if (Screen.width == 854 && Screen.height == 480)
            {
                m_iOrthographicSize = 240;
            }
            else if (Screen.width == 800 && Screen.height == 600)
            {
                // 三星 Note 打不开IAP,宽度没有大于800,都用这个
                m_iOrthographicSize = 300;
            }
            else if (Screen.width == 800 && Screen.height == 480)
            {
                m_iOrthographicSize = 240;
            }
			else if (Screen.width == 1024 && Screen.height == 768)
            {
                m_iOrthographicSize = 300;
				ConfAndroid.DeviceType = "iPad2";
            }
			else if (Screen.width == 2048 && Screen.height == 1536)
            {
                m_iOrthographicSize = 300;
				ConfAndroid.DeviceType = "iPad3";
            }
            else
            {
                // 不知名设备默认
                m_iOrthographicSize = 265;
				// Any resolution not matched exactly above ends here, with size 265 and this
				// default device type.
				ConfAndroid.DeviceType = "iPod,iPhone4,iPhone4s";
            }
        }
    }

    public static int m_iOrthographicSize = 240;
    public void InitCamera()
    {
        // Applies the stored size and Y offset to the main camera and keeps its z position. If no
        // ConfScreen was constructed, the field defaults of 240 and 0 are used.
        Camera.main.orthographicSize = m_iOrthographicSize;
		Camera.main.transform.localPosition = new Vector3(0, m_fY, Camera.main.transform.localPosition.z);
    }
}
