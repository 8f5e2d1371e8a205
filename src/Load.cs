/*
 * Acts as an intermediate loading scene. A static call records the target scene and loads the Load
 * scene, whose Start sets up the loading screen and then starts an asynchronous load of the
 * recorded target. Game and both replay targets show the selected song's logo, while other targets
 * hide it. Each visit also rotates a help image through three variants, with the counter stored
 * per version in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Load : MonoBehaviour {
	public static Scence m_Scence = Scence.Title;
	
	void Start () {
		Conf.Instance.InitLoad();
		
		if(m_Scence == Scence.Game || m_Scence == Scence.GameReplaySelf || m_Scence == Scence.GameReplayOther)
		{
			GameObject lUI = GameObject.Find("/UI Root (3D)/PanelLoad/UI");
			// Game and both replay modes set the UI's y to -120 to make room for the song logo.
			Unitil.SetY(lUI,-120);
			
			MusicConf lMusicConf = Conf.Instance.m_MusicConfPool.GetMusicConf(Conf.Instance.m_MusicConfPool.ID);
			if(lMusicConf != null)
			{
				StartCoroutine(lMusicConf.GetLogo(Unitil.FindChildTransformComponent<UITexture>(gameObject,"Logo")));
			}
		}
		else
		{
			GameObject lLogo = GameObject.Find("Logo");
			lLogo.SetActiveRecursively(false);
		}
		
		// The counter cycles 1, 2, 3. After showing 3 the stored value becomes 4, which wraps to 1
		// on the next visit.
		int lHelp = PlayerPrefs.GetInt("Load_"+Conf.Instance.Ver+"_Help",1);
		if(lHelp > 3)
		{
			lHelp = 1;
		}
		UISprite lUISpriteHelp = Unitil.FindComponent<UISprite>("/UI Root (3D)/PanelLoad/UI/Sprite (Help)");
		lUISpriteHelp.spriteName = "LoadHelp" + lHelp;
		lUISpriteHelp.MakePixelPerfectPer();
		
		lHelp++;
		PlayerPrefs.SetInt("Load_"+Conf.Instance.Ver+"_Help",lHelp);
		
		StartCoroutine(LoadScence());
	}
	
	IEnumerator LoadScence()
	{
		// Waits one frame so the loading screen is drawn before unused assets are unloaded and the
		// target load begins.
		yield return 0;
		Resources.UnloadUnusedAssets();
		if(m_Scence == Scence.Title)
		{
			Application.LoadLevelAsync("Title");
		}
		else if(m_Scence == Scence.Help)
		{
			Application.LoadLevelAsync("Help");
		}
		else if(m_Scence == Scence.Menu)
		{
			Application.LoadLevelAsync("Menu");
		}
		else if(m_Scence == Scence.Game)
		{
			Application.LoadLevelAsync("Game");
		}
		else if(m_Scence == Scence.Store)
		{
			Application.LoadLevelAsync("Store");
		}
		else if(m_Scence == Scence.GameReplaySelf)
		{
			Application.LoadLevelAsync("Game");
		}
		else if(m_Scence == Scence.GameReplayOther)
		{
			Application.LoadLevelAsync("Game");
		}
	}
	
	/// <summary>
	/// The target is kept in a static field because it has to survive the switch to the Load scene,
	/// where Start reads it.
	/// </summary>
	public static void LoadScence(Scence s)
	{
		m_Scence = s;
		Application.LoadLevelAsync("Load");
	}
}
