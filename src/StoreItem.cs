/*
 * Holds one store entry as parsed from the store XML. InitInstall, InitNew and InitBuy derive
 * three flags for it from the local configuration. StorePool calls them in that order, and the
 * order is needed because InitNew and InitBuy read Install. PriceType picks the source of each
 * flag: types 0, 1 and 2 are checked against the music configuration pool, and higher types
 * against global properties.
 */
using UnityEngine;

public class StoreItem
{
	private int		m_iID;
	private int		m_iPrice;
	/// <summary>
	/// Server-side configuration versions for each difficulty, compared with the local ones in
	/// InitNew.
	/// </summary>
	private int		m_iConf0Ver;
	private int		m_iConf1Ver;
	private int		m_iConf2Ver;
	private string	m_strLogoFile = string.Empty;
	private string 	m_strNameFile = string.Empty;
	private string	m_strMusicFile = string.Empty;
    private string  m_strHard0File = string.Empty;
    private string  m_strHard1File = string.Empty;
    private string  m_strHard2File = string.Empty;
    /// <summary>
    /// m_bNew comes from the server. m_bFileNew is the derived flag that the tiles display.
    /// </summary>
    private bool	m_bInstall;
	private bool	m_bBuy;
	private bool	m_bNew;
	private bool	m_bFileNew;
	private int		m_iPriceType;
	private string 	m_strUrl = string.Empty;
	private int 	m_iGameVer;

	public int ID
	{
		set{ m_iID = value;}
		get { return m_iID; }
	}
	public int Price
	{
		set{ m_iPrice = value;}
		get { return m_iPrice; }
	}
	public int Conf0Ver
	{
		set{ m_iConf0Ver = value;}
		get { return m_iConf0Ver; }
	}
	public int Conf1Ver
	{
		set{ m_iConf1Ver = value;}
		get { return m_iConf1Ver; }
	}
	public int Conf2Ver
	{
		set{ m_iConf2Ver = value;}
		get { return m_iConf2Ver; }
	}
	
	public string LogoFile
	{
		set{ m_strLogoFile = value;}
		get { return m_strLogoFile; }
	}
	public string NameFile
	{
		set{ m_strNameFile = value;}
		get { return m_strNameFile; }
	}
	public string MusicFile
	{
		set{ m_strMusicFile = value;}
		get { return m_strMusicFile; }
	}
    public string Hard0File
    {
        set { m_strHard0File = value; }
        get { return m_strHard0File; }
    }
    public string Hard1File
    {
        set { m_strHard1File = value; }
        get { return m_strHard1File; }
    }
    public string Hard2File
    {
        set { m_strHard2File = value; }
        get { return m_strHard2File; }
    }

	public bool Install
	{
		set{ m_bInstall = value;}
		get { return m_bInstall; }
	}
	public bool Buy
	{
		set{ m_bBuy = value;}
		get { return m_bBuy; }
	}
	public bool New
	{
		set{ m_bNew = value;}
		get { return m_bNew; }
	}

	public bool FileNew
	{
		set{ m_bFileNew = value;}
		get { return m_bFileNew; }
    }

	public int PriceType
	{
		set{ m_iPriceType = value;}
		get { return m_iPriceType; }
    }

	public string Url
	{
		set{ m_strUrl = value;}
		get { return m_strUrl; }
    }

    public int GameVer
    {
        set { m_iGameVer = value; }
        get { return m_iGameVer; }
    }


	/// <summary>
	/// Types 0 to 2 count as installed when the music configuration pool has an entry for ID. Types
	/// 101, 102 and 103 each ask one global property. Any other type leaves Install unchanged,
	/// which is false for a fresh entry.
	/// </summary>
	public void InitInstall()
	{
		if (m_iPriceType == 0 || m_iPriceType == 1 || m_iPriceType == 2)
		{
			//桌面游戏
			if (Conf.Instance.m_MusicConfPool.GetMusicConf(ID)!=null)
			{
				Install = true;
			}
			else
			{
				Install = false;
			}
		} else if (m_iPriceType == 101)
		{
			//游戏内的广告去除
			Install = Conf.Instance.m_cdGlobal.m_PropAdGameDel.IsInstall();
		}
		else if (m_iPriceType == 102)
		{
			//全部的广告去除
			Install = Conf.Instance.m_cdGlobal.m_PropAdAllDel.IsInstall();
		}
		else if (m_iPriceType == 103)
        {
            Install = Conf.Instance.m_cdGlobal.m_PropStarAdd1.IsInstall();
        }

    }

	/// <summary>
	/// For installed types 0 to 2, the flag is true once any difficulty with a non-empty file name
	/// has no local item, or has a local ConfVer different from the server's. Difficulties are
	/// checked 0, 1, 2 and the check stops at the first hit. For example, local version 3 against
	/// Conf1Ver 4 sets it. When not installed, the flag copies the server's value. Types 101 to 200
	/// show the server's value only while not installed. Any other type stays false.
	/// </summary>
	public void InitNew()
	{
		// The reset comes first so that each early return below only ever has to set true.
		m_bFileNew = false;
		if (m_iPriceType == 0 || m_iPriceType == 1 || m_iPriceType == 2)
		{
			//桌面游戏
			if (Install)
			{
				
                if (Hard0File.Length > 0)
                {
					MusicConfItem mci = Conf.Instance.m_MusicConfPool.GetMusicConfItem(ID,0);
					if (mci!=null)
					{
						if (mci.ConfVer!=Conf0Ver)
						{
							m_bFileNew = true;
							return;
						}
					} else
					{
						m_bFileNew = true;
						return;				
					}
				}

				if (Hard1File.Length > 0)
				{
					MusicConfItem mci = Conf.Instance.m_MusicConfPool.GetMusicConfItem(ID,1);
					if (mci!=null)
					{
						if (mci.ConfVer!=Conf1Ver)
						{
							m_bFileNew = true;
							return;
						}
					} else
					{
						m_bFileNew = true;
						return;				
					}
				}

				if (Hard2File.Length > 0)
				{
					MusicConfItem mci = Conf.Instance.m_MusicConfPool.GetMusicConfItem(ID,2);
					if (mci!=null)
					{
						if (mci.ConfVer!=Conf2Ver)
						{
							m_bFileNew = true;
							return;
						}
					} else
					{
						m_bFileNew = true;
						return;				
					}
				}

			} else
			{
				m_bFileNew = m_bNew;
			}
		} else if (m_iPriceType >= 101 && m_iPriceType <= 200)
		{
			//游戏内部道具的NEW信息取消掉
			if (Install)
			{
				m_bFileNew = false;
			} else
			{
				m_bFileNew = m_bNew;
			}
			
		}
		
	}
	
	/// <summary>
	/// Types 0 to 2 count as bought when installed, or otherwise when the store record's IsInstall
	/// reports the ID. Types 101 to 200 are bought exactly when installed. Other types keep the
	/// previous value.
	/// </summary>
	public void InitBuy ()
	{
		if (m_iPriceType == 0 || m_iPriceType == 1 || m_iPriceType == 2)
		{
			if (!Install)
			{
				m_bBuy = Conf.Instance.m_cdStore.IsInstall (ID);
			} else
			{
				m_bBuy = true;	
			}
		} else if (m_iPriceType >= 101 && m_iPriceType <= 200)
		{
			//游戏内部道具
			m_bBuy = Install;
		}
	}
}
