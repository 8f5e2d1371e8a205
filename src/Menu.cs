/*
 * Sets up the menu scene. It shows the achievement score and the point balance, fills the music
 * and achievement panels, and queries an offers switch URL to decide whether the get-points button
 * appears. After 0.8 seconds it shows at most one help prefab, the first of three whose
 * PlayerPrefs flag is not 1. Back stops the menu music and returns to the title through the
 * loading scene. EarnLePoint adds the parsed points and refreshes the label.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.IO;

public class Menu : MonoBehaviour {
	public GameObject m_PrefabHelp1;	
	public GameObject m_PrefabHelp2;	
	public GameObject m_PrefabHelp3;
	
	public GameObject m_PrefabGetLePoint;
	
	void Start () {
		Conf.Instance.InitMenu();
		
		UILabel lAchievement = GameObject.Find("/UI Root (3D)/PanelTopRight/Achievement").GetComponent<UILabel>();
		lAchievement.text = Conf.Instance.m_AchievementPool.GetScore().ToString();
		
		GameObject.Find("/UI Root (3D)/PanelMusic").GetComponent<MusicDraggablePanel>().Init();
		GameObject.Find("/UI Root (3D)/PanelAchievement").GetComponent<AchievementDraggablePanel>().Init();
		
		StartCoroutine(WanPuInitOffer());
		
		SetLePoint();
		
		Invoke("ShowChoise",0.8f);
	}
	
	public IEnumerator WanPuInitOffer()
	{
		// Polls once per frame until the request finishes. If there is an error, the button's
		// active state is left as it was.
		WWW www = NGUITools.OpenURL(Conf.Instance.m_ConfAndroid.getAdsOffersSwicthURL());
		while (!www.isDone)
		{
      		yield return 0;
		}
		
		if(!string.IsNullOrEmpty(www.error))
		{
			yield break;
		}
		
		m_PrefabGetLePoint.SetActive(ReadXML(www.text));
	}
	
	private void ShowChoise()
	{
		// A help counts as seen only when its flag equals exactly 1. The keys include the version,
		// so a different version has its own flags. Each call adds only the first unseen help,
		// checking 1, then 2, then 3.
		bool lShow = PlayerPrefs.GetInt("Menu_"+Conf.Instance.Ver+"_Help1",0) == 1 ? false : true;
		if(lShow == true)
		{
			Unitil.AddChild(gameObject,m_PrefabHelp1,new Vector3(0,0,-800));
			return;
		}
		
		lShow = PlayerPrefs.GetInt("Menu_"+Conf.Instance.Ver+"_Help2",0) == 1 ? false : true;
		if(lShow == true)
		{
			Unitil.AddChild(gameObject,m_PrefabHelp2,new Vector3(0,0,-800));
			return;
		}
		
		lShow = PlayerPrefs.GetInt("Menu_"+Conf.Instance.Ver+"_Help3",0) == 1 ? false : true;
		if(lShow == true)
		{
			Unitil.AddChild(gameObject,m_PrefabHelp3,new Vector3(0,0,-800));
			return;
		}
	}
	
	public void OnBackClick()
	{
		MusicDraggablePanel lMusicDraggablePanel = Unitil.FindComponent<MusicDraggablePanel>("/UI Root (3D)/PanelMusic");
		lMusicDraggablePanel.StopMusic();
		lMusicDraggablePanel.enabled = false;
		Load.LoadScence(Scence.Title);
	}
	
	public void OnGetLePointClick()
	{
		Conf.Instance.m_ConfAndroid.showAdsOffers();
	}
	
	/// <summary>
	/// int.Parse throws on non-numeric text, and in that case no points are added.
	/// </summary>
	public void EarnLePoint(string strLePoint)
	{
		Conf.Instance.m_cdGlobal.AddLePoint(int.Parse(strLePoint));
		SetLePoint();
		
		UILabel lLePoint = GameObject.Find("/UI Root (3D)/PanelTopLeft/LePoint").GetComponent<UILabel>();
		lLePoint.text = Conf.Instance.m_cdGlobal.GetLePoint().ToString();
	}
	
	public void SetLePoint()
	{
		UILabel lLePoint = GameObject.Find("/UI Root (3D)/PanelTopLeft/LePoint").GetComponent<UILabel>();
		lLePoint.text = Conf.Instance.m_cdGlobal.GetLePoint().ToString();
	}
	
	/// <summary>
	/// Returns true only when text inside an element named boolean is exactly "true". Empty input,
	/// a parse error or any other value yields false.
	/// </summary>
	private bool ReadXML(string strXML)
	{
		try
		{
			// The response may arrive entity-escaped, as in the example below. Replacing &lt; and
			// &gt; turns it back into markup before parsing.
			if(strXML.Length>0)
			{
				//&lt;?xml version=&quot;1.0&quot; encoding=&quot;UTF-8&quot;?&gt;&lt;boolean&gt;true&lt;/boolean&gt;
				strXML = strXML.Replace("&lt;","<");
				strXML = strXML.Replace("&gt;",">");
				
				string strNodeName = string.Empty;
				
				XmlTextReader reader = new XmlTextReader(new StringReader(strXML));
				// With no resolver, external resources referenced by the document are not fetched.
				reader.XmlResolver = null;
				while(reader.Read())
				{
					if(reader.NodeType == XmlNodeType.Element)
					{
						strNodeName = reader.Name;
					}
					else if(reader.NodeType == XmlNodeType.Text)
					{
						if((strNodeName.CompareTo("boolean")==0)&&(reader.Value == "true"))
						{
							return true;
						}
					}
				}
			}
		}
		catch 
		{
		}
		
		return false;
	}
}
