/*
 * Loads the store list for one category from the web service and holds the parsed entries for the
 * panel and the tiles. Init shows a loading overlay, requests the list and parses it with InitXML.
 * On success it removes the overlay and sends GetStoreSuccess to the StoreGlide panel. On failure
 * the overlay switches to an error state, where OK retries the same category and Cancel loads the
 * menu scene. Count and Get give indexed access for paging.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections;

public class StorePool : MonoBehaviour
{
	public GameObject m_PrefabLoadStore;
	
	private GameObject m_goLoadStore;
	private UISprite m_usTip;
	private GameObject	m_goBomb;
	private GameObject	m_goLoop;
	private GameObject	m_goOK;
	private GameObject	m_goCancel;
	
	/// <summary>
	/// Category of the last Init, reused when OK retries.
	/// </summary>
	private int m_iType;
	/// <summary>
	/// Parsed StoreItem entries in XML order, rebuilt by each InitXML.
	/// </summary>
	private ArrayList m_arMusics = new ArrayList ();
	
	public void OnOKClick()
	{
		// The failed load's tip ends here; the retry counts its own.
		Conf.Instance.DelTip();
		StartCoroutine ( Init(m_iType));
	}
	
	public void OnCancelClick()
	{
		Load.LoadScence(Scence.Menu);
	}
	
	/// <summary>
	/// The overlay is created once and kept across retries. It is destroyed only on success, so the
	/// next Init builds a new one.
	/// </summary>
	public IEnumerator Init(int iType)
	{
		m_iType = iType;
		if (m_goLoadStore == null)
		{
			m_goLoadStore = Unitil.AddChild(gameObject, m_PrefabLoadStore, new Vector3(0,0,-500));	
			// The buttons send their messages to this object, which is how OnOKClick and
			// OnCancelClick get called.
			Unitil.FindChildTransformComponent<UIButtonMessage>(m_goLoadStore,"OK").target = gameObject;
			Unitil.FindChildTransformComponent<UIButtonMessage>(m_goLoadStore,"Cancel").target = gameObject;
			m_usTip = Unitil.FindChildTransformComponent<UISprite>(m_goLoadStore,"LoadTip");
			m_goBomb = Unitil.FindChildGameObject(m_goLoadStore,"Sprite (GetStoreBomb)");
			m_goLoop = Unitil.FindChildGameObject(m_goLoadStore,"Sprite (Loop)");
			m_goOK = Unitil.FindChildGameObject(m_goLoadStore,"OK");
			m_goCancel = Unitil.FindChildGameObject(m_goLoadStore,"Cancel");
		}
		
		// Each attempt first resets the overlay to its loading look: tip and loop visible, error
		// sprite and buttons hidden.
		m_usTip.spriteName = "LoadTip1";
		m_usTip.MakePixelPerfect();

		m_goBomb.SetActiveRecursively(false);
		m_goLoop.SetActiveRecursively(true);
		m_goOK.SetActiveRecursively(false);
		m_goCancel.SetActiveRecursively(false);

		
		// AddTip is balanced by DelTip on success, or by OnOKClick when a failed request is
		// retried.
		Conf.Instance.AddTip ();

		// Waits one frame so the overlay shows before the request starts.
		yield return null;


		// The query carries the game version, the category, and the numeric value of
		// RuntimePlatform.IPhonePlayer as the platform.
		string strUrl = Conf.m_strWeb + "/Store2" +
            "?iGameVer=" + Conf.Instance.Ver +
            "&iType=" + iType +
			"&iPlatform=" + (int)RuntimePlatform.IPhonePlayer;


		WWW www = NGUITools.OpenURL(strUrl); 
		while(!www.isDone)
		{
			yield return 0;
		}
		
		bool bSuccess = false;
		// A transport error skips parsing, so bSuccess stays false and the error state shows.
		if (String.IsNullOrEmpty(www.error))
		{
			bSuccess = InitXML(www.text);
		} 
			
		if (bSuccess) 
		{
			// The panel must exist at this path. SendMessage runs GetStoreSuccess at once, so the
			// tiles read this pool before the overlay is removed.
			GameObject.Find ("/UI Root (3D)/Panel/StoreGlide").SendMessage("GetStoreSuccess");

			DestroyObject(m_goLoadStore);
			m_goLoadStore = null;

			Conf.Instance.DelTip ();
		}
		else
		{
			// Failure keeps the overlay and swaps it to the error tip with OK and Cancel.
			m_usTip.spriteName = "LoadTip2";
			m_usTip.MakePixelPerfect();
			
			
			m_goBomb.SetActiveRecursively(true);
			m_goLoop.SetActiveRecursively(false);
			m_goOK.SetActiveRecursively(true);
			m_goCancel.SetActiveRecursively(true);
		}
	}
	

	/// <summary>
	/// Rebuilds the entry list from XML. Each Table element becomes one entry, and child text is
	/// assigned according to the most recent element name. False when the XML can't be read.
	/// </summary>
	public bool InitXML(string strXML)
	{
		// The list is cleared before parsing, so a failure partway through leaves only the entries
		// completed before it.
		m_arMusics.Clear ();

		

		try
		{
			// An empty string returns true with an empty list.
			if (strXML.Length > 0)
			{
			 	// Escaped angle brackets are turned back into markup before parsing, so XML sent
			 	// in escaped form is read as elements.
			 	strXML = strXML.Replace("&lt;","<");
			 	strXML = strXML.Replace("&gt;",">");

 				StoreItem ps = null;
				string strNodeName = string.Empty;

				XmlTextReader xmlReader = new XmlTextReader (new StringReader(strXML));
				// With no resolver set, external references in the XML are not fetched.
				xmlReader.XmlResolver = null;
                while (xmlReader.Read())
                {
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						// strNodeName holds until the next start or end tag, and it decides which
						// field the following text goes to.
						strNodeName = xmlReader.Name;
											
						if (strNodeName.CompareTo("Table")==0)
						{
							// Text for a known field that comes before any Table meets a null
							// entry and throws, which the catch turns into false.
							ps = new StoreItem();
						}
					} else if (xmlReader.NodeType == XmlNodeType.EndElement)
					{
						strNodeName = xmlReader.Name;

						if (strNodeName.CompareTo("Table")==0)
						{
							// Flags are derived only after every field of the entry has been read,
							// since they depend on ID, PriceType and the file names.
							ps.InitInstall ();
							ps.InitNew();
							ps.InitBuy();
							m_arMusics.Add (ps);
						}
					} else if (xmlReader.NodeType == XmlNodeType.Text)
                    {
						// Text under element names not listed here is ignored. Numbers and
						// booleans are converted through Parse.
						if (strNodeName.CompareTo("ID")==0)
						{
							ps.ID = Parse.str2int(xmlReader.Value);
						}
						else if (strNodeName.CompareTo("Price")==0)
						{
							ps.Price = Parse.str2int(xmlReader.Value);
						}
						else if (strNodeName.CompareTo("Conf0Ver")==0)
						{
							ps.Conf0Ver = Parse.str2int(xmlReader.Value);
						}
						else if (strNodeName.CompareTo("Conf1Ver")==0)
						{
							ps.Conf1Ver = Parse.str2int(xmlReader.Value);
						}
						else if (strNodeName.CompareTo("Conf2Ver")==0)
						{
							ps.Conf2Ver = Parse.str2int(xmlReader.Value);
						}
						else if (strNodeName.CompareTo("LogoFile")==0)
						{
							ps.LogoFile = xmlReader.Value;
						}
						else if (strNodeName.CompareTo("NameFile")==0)
						{
							ps.NameFile = xmlReader.Value;
						}
						else if (strNodeName.CompareTo("MusicFile")==0)
						{
							ps.MusicFile = xmlReader.Value;
						}
                        else if (strNodeName.CompareTo("Hard0File") == 0)
                        {
                            ps.Hard0File = xmlReader.Value;
                        }
                        else if (strNodeName.CompareTo("Hard1File") == 0)
                        {
                            ps.Hard1File = xmlReader.Value;
                        }
                        else if (strNodeName.CompareTo("Hard2File") == 0)
                        {
                            ps.Hard2File = xmlReader.Value;
                        }
                        else if (strNodeName.CompareTo("New") == 0)
						{
							ps.New = Parse.str2Bool(xmlReader.Value);
						}  
						else if (strNodeName.CompareTo("PriceType") == 0)
						{
							ps.PriceType = Parse.str2int(xmlReader.Value);
						}
						else if (strNodeName.CompareTo("Url") == 0)
						{
							ps.Url = xmlReader.Value;
						}
						else if (strNodeName.CompareTo("GameVer") == 0)
                        {
                            ps.GameVer = Parse.str2int(xmlReader.Value);
                        }
                    }
                }
			}
		} 
		catch
		{
			return false;
		}
		return true;
	}

	public int Count()
	{
		return m_arMusics.Count;
	}

	/// <summary>
	/// Returns null for any index outside 0..Count-1, and the download coroutine treats that as a
	/// failed tile.
	/// </summary>
	public StoreItem Get(int iIndex)
	{
		if (iIndex < 0 || iIndex >= m_arMusics.Count) 
			return null;

		return m_arMusics[iIndex] as StoreItem;
	}
}
