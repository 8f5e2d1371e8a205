/*
 * Runs the confirm-and-install dialog for one store entry. Show copies the logo and name from the
 * list slot, then picks a prompt from the entry's game version and PriceType, hiding OK when it
 * cannot proceed. OnOKClick sends types 0–2 to DownLoadFile, type 3 to a platform in-app purchase
 * whose outcome returns through InAppResult, and 101–200 to BuyProp. DownLoadFile fetches each
 * missing or outdated file in turn through the private DownLoadFile helper, which reports failure
 * in m_bDownError and keeps its request in m_www so Hide can dispose it. Show takes a tip count
 * that OnHideFinished releases once the slide-out ends.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Security.Cryptography;

public class Buy : MonoBehaviour {
    public AudioClip m_alDlgMove;

    private StorePool		m_StorePool;
    private UILabel			m_ulInfo;
    private UISlider  		m_usProgressBar;
    private GameObject		m_goOK;
    private GameObject		m_goCancel;
    private StoreGlideItem  m_sm;
    /// <summary>
    /// The request the download helper is waiting on; Hide disposes it and nulls it, which makes
    /// the helper's wait loop exit and report an error.
    /// </summary>
    private WWW				m_www;
    /// <summary>
    /// Cleared when DownLoadFile starts, set by the helper on a failed fetch or save, and checked
    /// after each file step.
    /// </summary>
    private bool			m_bDownError;
    /// <summary>
    /// Store pool index copied from the slot in Show; every later method looks the StoreItem up
    /// again by this index.
    /// </summary>
    private int				m_iIndex;
	
	void Awake() {
	}
	
    // Use this for initialization
    void Start () {
		m_StorePool = Unitil.FindComponent<StorePool>("/UI Root (3D)");
		m_ulInfo = Unitil.FindChildTransformComponent<UILabel>(this.gameObject, "Info");
        m_ulInfo.transform.localPosition = new Vector3(-30, 50, -1);
		m_usProgressBar = Unitil.FindChildTransformComponent<UISlider>(this.gameObject, "Progress Bar");
		m_goOK = Unitil.FindChildGameObject(this.gameObject, "OK");
		m_goCancel = Unitil.FindChildGameObject(this.gameObject, "Cancel");
		m_usProgressBar.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Increments the tip count first, so every path that shows the dialog must end in
    /// OnHideFinished to release it.
    /// </summary>
    public IEnumerator Show(StoreGlideItem sm) {
		Conf.Instance.AddTip();
		
		m_sm = sm;
		m_iIndex = sm.Index;
		Unitil.ReTexturePer(Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Logo"), sm.GetLogo(), new Color(1, 1, 1), 1, 1);
		Unitil.ReTexturePer(Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Name"), sm.GetName(), new Color(1, 1, 1), 1, 1);
		
		NGUITools.PlaySound(m_alDlgMove);
		yield return 0;
		
		StoreItem si = m_StorePool.Get(m_iIndex);
        // The version check comes before any price rule, so an entry built for a newer game is
        // refused whatever its PriceType.
        if (si.GameVer > Conf.Instance.Ver) {
		    m_ulInfo.text = "歌曲需要安装最新版游戏,请升级您的游戏.";
			m_goOK.SetActiveRecursively(false);
			yield break;
		}
        if (si.PriceType == 0) {
    		m_ulInfo.text = "确定要安装歌曲吗?";
        } else if (si.PriceType == 1) {
            // A paid song that is already installed gets the plain install prompt and is not
            // checked against the player's points.
            if (Conf.Instance.m_cdStore.IsInstall(si.ID) == false) {
				// With 50 points and a price of 30 the prompt names both numbers; with a price of
				// 80 only the price is shown and OK is hidden.
				if (si.Price <= Conf.Instance.m_cdGlobal.GetLePoint()) {
					m_ulInfo.text = string.Format("您有{0:d}乐币,安装歌曲需要花费{1:d}乐币,确定要安装歌曲吗?", Conf.Instance.m_cdGlobal.GetLePoint(), si.Price);
				} else {
					m_ulInfo.text = string.Format("歌曲安装需要{0:d}乐币,您的乐币不足.", si.Price);
					m_goOK.SetActiveRecursively(false);
				}
			} else {
    			m_ulInfo.text = "确定要安装歌曲吗?";
			}
        } else if (si.PriceType == 2) {
		    m_ulInfo.text = "歌曲需要安装最新版游戏,请升级您的游戏.";
			m_goOK.SetActiveRecursively(false);
        } else if (si.PriceType == 3) {
    		m_ulInfo.text = "确定要购买吗?";
        } else if (si.PriceType >= 101 && si.PriceType <= 200) {
			if (si.Install == true) {
				m_ulInfo.text = "你已经购买过此道具.";
				m_goOK.SetActiveRecursively(false);
			} else {
				m_ulInfo.text = string.Format("您有{0:d}乐币,购买此道具需要花费{1:d}乐币,确定要购买吗?", Conf.Instance.m_cdGlobal.GetLePoint(), si.Price);
			}
        } else {
		    m_ulInfo.text = "歌曲需要安装最新版游戏,请升级你的游戏.";
			m_goOK.SetActiveRecursively(false);
        }
    }
	
    public void Hide() {
		// Disposing here also aborts a download in progress, since the helper loop stops once
		// m_www is null.
		if (m_www != null) {
			m_www.Dispose();
			m_www = null;
		}
		
		NGUITools.PlaySound(m_alDlgMove);
        // Slides the "Tip" child to x = -854 over 0.5 s and calls OnHideFinished on this object
        // when the tween ends.
        TweenPosition tp = TweenPosition.Begin(Unitil.FindChildGameObject(this.gameObject, "Tip"), 0.5f, new Vector3(-854, 0, -1), this.gameObject, "OnHideFinished");
        tp.method = UITweener.Method.EaseIn;
	}
	
    public void OnHideFinished() {
        DestroyObject(gameObject);
		Conf.Instance.DelTip();
    }

    /// <summary>
    /// Only the exact result "CompleteTransaction" counts as success; it asks the server for the
    /// item's price and adds that many points. Any other string is shown after the failure text.
    /// Cancel comes back in both cases because OnOKClick hid it.
    /// </summary>
    public IEnumerator InAppResult(string strResult) {
        if (strResult == "CompleteTransaction") {
            StoreItem si = m_StorePool.Get(m_iIndex);
            WWW www = NGUITools.OpenURL(Conf.m_strWeb + "/GetMusicPrice?strID=" + si.ID);
            while (!www.isDone) yield return 0;
			Debug.Log(int.Parse(ReadXML(www.text)));
			Conf.Instance.m_cdGlobal.AddLePoint(int.Parse(ReadXML(www.text)));
            m_ulInfo.text = "购买成功！";
        } else {
            m_ulInfo.text = "购买失败！  " + strResult;
        }
        m_goCancel.SetActiveRecursively(true);
    }

    public void OnOKClick() {
		StoreItem si = m_StorePool.Get(m_iIndex);
		// These are two separate if chains; type 3 and 101–200 are handled only by the second one.
		if ((si.PriceType == 0) || (si.PriceType == 1) || (si.PriceType == 2)) {
			// 安装下载内容
			m_ulInfo.text = "正在安装歌曲,请稍后...";
			m_usProgressBar.gameObject.SetActiveRecursively(true);
			m_usProgressBar.sliderValue = 0;
			m_goOK.SetActiveRecursively(false);
			StartCoroutine(DownLoadFile());
		}
		if (si.PriceType == 3) {
			// inapp购买
			m_ulInfo.text = "正在购买......";
			Conf.Instance.m_ConfAndroid.InAppPurchaseWithProductIdentifier(si.MusicFile);
			m_goOK.SetActiveRecursively(false);
			m_goCancel.SetActiveRecursively(false);
		} else if ((si.PriceType >= 101) && (si.PriceType <= 200)) {
			m_ulInfo.text = "正在购买道具,请稍后...";
			m_usProgressBar.gameObject.SetActiveRecursively(true);
			m_usProgressBar.sliderValue = 0;
			m_goOK.SetActiveRecursively(false);
			StartCoroutine(BuyProp());
		}
	}
	
	public void OnCancelClick() {
		Hide();
	}
	
	/// <summary>
	/// The progress bar counts ninths: logo 0–1, name 1–2, music 2–5, then the quiz files at 5–6,
	/// 7–8 and 8–9. The bar is moved to each step's end even when the file was skipped.
	/// </summary>
	public IEnumerator DownLoadFile() {
		yield return 0;
		bool bDownLoad = false;
		
		m_bDownError = false;
		StoreItem si = m_StorePool.Get(m_iIndex);
		// 安装封面Logo文件
		if (IsFileExist(si.LogoFile) == false) {
			bDownLoad = true;
			yield return StartCoroutine (DownLoadFile(si.LogoFile, si.Url, 0, 9));
		}
		m_usProgressBar.sliderValue = 1.0f / 9.0f;
		yield return 0;
		if (m_bDownError == true) {
			Debug.Log("m_bDownError1");
		    m_ulInfo.text = "歌曲下载安装失败.";
			yield break;
		}
		// 安装名称Name文件
		if (IsFileExist(si.NameFile) == false) {
			bDownLoad = true;
			yield return StartCoroutine(DownLoadFile(si.NameFile, si.Url, 1, 9));
		}
		m_usProgressBar.sliderValue = 2.0f / 9.0f;
		yield return 0;
		if (m_bDownError == true) {
            Debug.Log("m_bDownError2");
		    m_ulInfo.text = "歌曲下载安装失败.";
            yield break;
        }
		// 安装歌曲文件
		if (IsFileExist(si.MusicFile) == false) {
			bDownLoad = true;
			// fStep 3 spreads this file over three ninths: at half progress the bar reads 2/9 +
			// 0.5/3 = 3.5/9.
			yield return StartCoroutine(DownLoadFile(si.MusicFile, si.Url, 2, 3));
		}
		m_usProgressBar.sliderValue = 5.0f / 9.0f;
		yield return 0;
		if (m_bDownError == true) {
            Debug.Log("m_bDownError3");
		    m_ulInfo.text = "歌曲下载安装失败.";
			yield break;
		}
		// An empty quiz-file name means the entry has no such level. An existing file is fetched
		// again when the loaded conf version is lower than the store's; a level with no loaded
		// item counts as version 0.
		if (si.Hard0File.Length > 0) {
			// 安装题库0
			if (IsFileExist(si.Hard0File) == false) {
				bDownLoad = true;
				yield return StartCoroutine(DownLoadFile(si.Hard0File, si.Url, 5, 9));
			} else {
				int iCurVer = 0;
				MusicConfItem mi = Conf.Instance.m_MusicConfPool.GetMusicConfItem(si.ID, 0);
				if (mi != null) {
					iCurVer = mi.ConfVer;
				}
				if (iCurVer < si.Conf0Ver) {
					bDownLoad = true;
					yield return StartCoroutine(DownLoadFile(si.Hard0File, si.Url, 5, 9));
				}
			}
		}
		m_usProgressBar.sliderValue = 6.0f / 9.0f;
		yield return 0;
		if (m_bDownError == true) {
			Debug.Log("m_bDownError4" + si.Hard0File);
		    m_ulInfo.text = "歌曲下载安装失败.";
			yield break;
		}
		if (si.Hard1File.Length > 0) {
			// 安装题库1
			if (IsFileExist(si.Hard1File) == false) {
				bDownLoad = true;
				yield return StartCoroutine(DownLoadFile(si.Hard1File, si.Url, 7, 9));
			} else {
				int iCurVer = 0;
				MusicConfItem mi = Conf.Instance.m_MusicConfPool.GetMusicConfItem(si.ID, 1);
				if (mi != null) {
					iCurVer = mi.ConfVer;
				}
				if (iCurVer < si.Conf1Ver) {
					bDownLoad = true;
					yield return StartCoroutine(DownLoadFile(si.Hard1File, si.Url, 7, 9));
				}
			}
		}
		m_usProgressBar.sliderValue = 8.0f / 9.0f;
		yield return 0;
		if (m_bDownError == true) {
			Debug.Log("m_bDownError5" + si.Hard1File);
		    m_ulInfo.text = "歌曲下载安装失败.";
			yield break;
		}
		if (si.Hard2File.Length > 0) {
			// 安装题库2
			if (IsFileExist(si.Hard2File) == false) {
				bDownLoad = true;
				yield return StartCoroutine(DownLoadFile(si.Hard2File, si.Url, 8, 9));
			} else {
				int iCurVer = 0;
				MusicConfItem mi = Conf.Instance.m_MusicConfPool.GetMusicConfItem(si.ID, 2);
				if (mi != null) {
					iCurVer = mi.ConfVer;
				}
				if (iCurVer < si.Conf2Ver) {
					bDownLoad = true;
					yield return StartCoroutine(DownLoadFile(si.Hard2File, si.Url, 8, 9));
				}
			}
		}
		m_usProgressBar.sliderValue = 9.0f / 9.0f;
		yield return 0;
		if (m_bDownError == true) {
			Debug.Log("m_bDownError6" + si.Hard2File);
		    m_ulInfo.text = "歌曲下载安装失败.";
			yield break;
		}
		// Only a not-yet-bought type 1 song is charged. It is marked installed and the server
		// price is deducted before the quiz files are loaded, so the failures below undo both.
		if ((si.Buy == false) && (si.PriceType == 1)) {
			Conf.Instance.m_cdStore.Install(si.ID);
			WWW www = NGUITools.OpenURL(Conf.m_strWeb + "/GetMusicPrice?strID=" + si.ID);
			while (!www.isDone) yield return 0;
			Debug.Log(int.Parse(ReadXML(www.text)));
			Conf.Instance.m_cdGlobal.AddLePoint(-int.Parse(ReadXML(www.text)));
		}
		
		// 添加题库
		if (si.Hard0File.Length > 0) {
			// Loads the saved quiz file into the pool. If no item for this ID and level appears
			// afterwards, the install fails and a charge made above is reversed with an uninstall
			// and a refund of si.Price.
			Conf.Instance.m_MusicConfPool.Add(Conf.Instance.m_ConfAndroid.Path + si.Hard0File);
			if (Conf.Instance.m_MusicConfPool.GetMusicConfItem(si.ID, 0) == null) {
			    m_ulInfo.text = "歌曲下载安装失败.";
				if ((si.Buy == false) && (si.PriceType == 1)) {
					Conf.Instance.m_cdStore.UnInstall(si.ID);
					Conf.Instance.m_cdGlobal.AddLePoint(si.Price);
				}
				Debug.Log("m_bDownError7:" + si.Hard0File);
				yield break;
			}
		}
		if (si.Hard1File.Length > 0) {
			Conf.Instance.m_MusicConfPool.Add(Conf.Instance.m_ConfAndroid.Path + si.Hard1File);
			if (Conf.Instance.m_MusicConfPool.GetMusicConfItem(si.ID, 1) == null) {
			    m_ulInfo.text = "歌曲下载安装失败.";
				if ((si.Buy == false) && (si.PriceType == 1)) {
					Conf.Instance.m_cdStore.UnInstall(si.ID);
					Conf.Instance.m_cdGlobal.AddLePoint(si.Price);
				}
				Debug.Log("m_bDownError8:" + si.Hard1File);
				yield break;
			}
		}
		if (si.Hard2File.Length > 0) {
			Conf.Instance.m_MusicConfPool.Add(Conf.Instance.m_ConfAndroid.Path + si.Hard2File);
			if (Conf.Instance.m_MusicConfPool.GetMusicConfItem(si.ID, 2) == null) {
			    m_ulInfo.text = "歌曲下载安装失败.";
				if ((si.Buy == false) && (si.PriceType == 1)) {
					Conf.Instance.m_cdStore.UnInstall(si.ID);
					Conf.Instance.m_cdGlobal.AddLePoint(si.Price);
				}
				Debug.Log("m_bDownError9:" + si.Hard2File);
				yield break;
			}
		}
		// The download is reported when any file was fetched or when the entry was not installed
		// before, even if every file was already present.
		bool bAddDownLoadCount = bDownLoad;
		if (bDownLoad == false) {
			if (si.Install == false) {
				bAddDownLoadCount = true;
			}
		}
		// Re-reads the entry's install, new and buy flags, then redraws the list slot's badges
		// from them.
		si.InitInstall();
		si.InitNew();
		si.InitBuy();
		m_sm.DownLoad(si);
		
		if (bAddDownLoadCount == true) {
			Conf.Instance.m_MusicConfPool.ReSaveMenuItemIndex();
			// The key is the lowercase hex SHA-1 of the device Uuid + item ID + a fixed suffix.
			// BitConverter gives "AB-CD-…", so the dashes are stripped. The response is not read;
			// the loop only waits for it to finish.
			string strEncoding = Conf.Instance.m_ConfAndroid.Uuid + si.ID + "YOUR_DOWNLOAD_SALT";
			SHA1 sha1 = new SHA1CryptoServiceProvider();
			string strSHA1 = System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.Default.GetBytes(strEncoding)));
			strSHA1 = strSHA1.Replace("-", string.Empty);
			strSHA1 = strSHA1.ToLower();
			WWW www = new WWW(Conf.m_strWeb + "/DownLoad?iID=" + si.ID + "&strKey=" + Conf.Instance.m_ConfAndroid.Uuid + "&strCode=" + strSHA1);
		    while (!www.isDone) yield return 0;
		}
		
		yield return 0;
	    m_ulInfo.text = "歌曲下载安装完毕.";
		Hide();
	}
	
	/// <summary>
	/// Types 101, 102 and 103 each set one prop flag. Other types in 101–200 set none but still
	/// save and deduct si.Price locally, with no server price query.
	/// </summary>
	public IEnumerator BuyProp() {
		yield return 0;
		StoreItem si = m_StorePool.Get(m_iIndex);
		
		if (si.PriceType == 101) {
			Conf.Instance.m_cdGlobal.m_PropAdGameDel.SetInstall(true);
		} else if (si.PriceType == 102) {
			Conf.Instance.m_cdGlobal.m_PropAdAllDel.SetInstall(true);
		} else if (si.PriceType == 103) {
			Conf.Instance.m_cdGlobal.m_PropStarAdd1.SetInstall(true);
		}
		Conf.Instance.m_cdGlobal.WriteProp();
		
		Conf.Instance.m_cdGlobal.AddLePoint(-si.Price);
		
		m_usProgressBar.sliderValue = 9.0f / 9.0f;
		yield return 0;
		si.InitInstall();
		si.InitNew();
		si.InitBuy();
		m_sm.DownLoad(si);
		
		string strEncoding = Conf.Instance.m_ConfAndroid.Uuid + si.ID + "YOUR_DOWNLOAD_SALT";
		SHA1 sha1 = new SHA1CryptoServiceProvider();
		string strSHA1 = System.BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.Default.GetBytes(strEncoding)));
		strSHA1 = strSHA1.Replace("-", string.Empty);
		strSHA1 = strSHA1.ToLower();
		WWW www = new WWW(Conf.m_strWeb + "/DownLoad?iID=" + si.ID + "&strKey=" + Conf.Instance.m_ConfAndroid.Uuid + "&strCode=" + strSHA1);
	    while (!www.isDone) yield return 0;
		
		yield return 0;
	    m_ulInfo.text = "道具购买成功.";
		Hide();
	}
	
	/// <summary>
	/// iPos is the step's start in ninths, and fStep divides the request's 0–1 progress into the
	/// span the step may fill.
	/// </summary>
	IEnumerator DownLoadFile(string strFile, string strUrl, int iPos, float fStep) {
		yield return 0;
		m_usProgressBar.sliderValue = iPos / 9.0f;
		yield return 0;
		
		m_www = NGUITools.OpenURL(strUrl + strFile);
		// The null test lets Hide cancel the wait by disposing m_www.
		while ((m_www != null) && (m_www.isDone == false)) {
			m_usProgressBar.sliderValue = iPos / 9.0f + m_www.progress / fStep;
			yield return 0;
		}
		if ((m_www == null) || (!string.IsNullOrEmpty(m_www.error))) {
			Debug.Log(strFile + " DownLoadFile Error");
			m_bDownError = true;
			yield break;
		}
		// A failed save counts as a download error, just as a network error does.
		if (Conf.SaveMusicFile(strFile, m_www, true) == false) {
			Debug.Log(strFile + " SaveMusicFile");
			m_bDownError = true;
			yield break;
		}
		if (m_www != null) {
			m_www.Dispose();
			m_www = null;
		}
	}
	
	// 检查是否已经存在文某文件
	bool IsFileExist(string strFile) {
		string strName = Unitil.GetFileName(strFile);
		string strExt = Unitil.GetFileExt(strFile);
		// Files fetched as png are looked for locally under the mbx extension, so the existence
		// check maps the extension first.
		if (strExt.CompareTo("png") == 0) {
			strExt = "mbx";
		}
		string strLocalFile = Conf.Instance.m_ConfAndroid.Path + strName + "." + strExt;
		if (File.Exists(strLocalFile)) {
			return true;
		}
		return false;
	}

    // 读xml返回的字符串
    string ReadXML(string strXML) {
        // Turns &lt; and &gt; back into brackets, then returns the first text node whose nearest
        // preceding element is named "string". Empty input, no match, or any parse exception gives
        // an empty string.
        try {
			if (strXML.Length > 0) {
                strXML = strXML.Replace("&lt;",	"<");
                strXML = strXML.Replace("&gt;",	">");
				string strNodeName = string.Empty;
                using (XmlTextReader reader = new XmlTextReader(new StringReader(strXML))) {
                    // With no resolver, the reader loads no external entities or DTDs.
                    reader.XmlResolver = null;
                    while (reader.Read()) {
                        if (reader.NodeType == XmlNodeType.Element) {
							strNodeName = reader.Name;
						} else if (reader.NodeType == XmlNodeType.Text) {
							if (strNodeName.CompareTo("string") == 0) {
								return reader.Value;
							}
						}
                    }
                }
			}
		} catch {
		}
        return string.Empty;
	}
}
