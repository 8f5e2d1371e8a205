/*
 * Drives the title screen. Start readies Conf and the draggable menu, then sends OnSplashFinished
 * to the UI root, whose handler here starts the music and the floating boxes. Each menu click
 * shuts down the draggable panel and slides the two choice sprites to fixed positions. When the
 * right tween ends, its callback stops the music and loads the Help, Menu or Store scene. Escape
 * skips the slide and loads Store at once.
 */
using AnimationOrTween;
using System.IO;
using UnityEngine;

public class Title : MonoBehaviour 
{
	public AudioClip 	m_alButton = null;
	public GameObject 	m_PrefabSplash = null;
	
	private GameObject 	m_Splash;

	// Use this for initialization
	void Start () 
	{
        // Conf is set up first because the click handlers below read its InitSucess, VerInfo and
        // UpdateInfo.
        Conf.Instance.InitTitle();
        GameObject.Find("/UI Root (3D)/PanelMenu").GetComponent<TitleDraggablePanel>().Init();
        GameObject.Find("UI Root (3D)").SendMessage("OnSplashFinished");
	}
	
	void Update() 
	{
       	if (Input.GetKeyDown(KeyCode.Escape))
		{
            OnMenuExitClickFinished();
        }
	}

    public void EarnLePoint(string strLePoint)
    {
        // int.Parse throws on text that is not a number or does not fit an int, so no points are
        // added then.
        Conf.Instance.m_cdGlobal.AddLePoint(int.Parse(strLePoint));
    }

    public void OnMenuStartClick()
    {
		NGUITools.PlaySound (m_alButton);
        // If init failed, a notice is shown and the player stays on the title screen.
        if (!Conf.Instance.InitSucess)
        {
            Conf.Instance.m_ConfAndroid.ShowInfo("提示", "请您确认SD卡开启状态.", "确认");
            return;
        }
        else
        {
            // A version message is shown but the transition still goes ahead. The update message
            // is reached only when VerInfo is empty, and it stops the transition.
            if (Conf.Instance.VerInfo.Length > 0)
            {
                Conf.Instance.m_ConfAndroid.ShowInfo("提示", Conf.Instance.VerInfo, "确认");
            }
            else if (Conf.Instance.UpdateInfo.Length > 0)
            {
                Conf.Instance.m_ConfAndroid.ShowInfo("提示", Conf.Instance.UpdateInfo, "确认");
                return;
            }
        }

        TitleDraggablePanel panel = Unitil.FindComponent<TitleDraggablePanel>("/UI Root (3D)/PanelMenu");
        panel.Uninit();
        GameObject goL = GameObject.Find("/UI Root (3D)/PanelChoise/ChoiseL");
        GameObject goR = GameObject.Find("/UI Root (3D)/PanelChoise/Sprite (ChoiseR)");
        // Both tweens last 0.5 s, so they finish together. Only the right one carries the finished
        // callback that loads the scene.
        TweenPosition tpL = TweenPosition.Begin(goL, 0.5f, new Vector3(-110f, -155f, 0f));
        tpL.method = UITweener.Method.EaseIn;
        TweenPosition tpR = TweenPosition.Begin(goR, 0.5f, new Vector3(140f, -155f, 0f), gameObject, "OnMenuStartClickFinished");
        tpR.method = UITweener.Method.EaseIn;
    }

    public void OnMenuHelpClick()
    {
        TitleDraggablePanel panel = Unitil.FindComponent<TitleDraggablePanel>("/UI Root (3D)/PanelMenu");
        panel.Uninit();

        NGUITools.PlaySound(m_alButton);
        GameObject goL = GameObject.Find("/UI Root (3D)/PanelChoise/ChoiseL");
        GameObject goR = GameObject.Find("/UI Root (3D)/PanelChoise/Sprite (ChoiseR)");
        TweenPosition tpL = TweenPosition.Begin(goL, 0.5f, new Vector3(-110f, -155f, 0f));
        tpL.method = UITweener.Method.EaseIn;
        TweenPosition tpR = TweenPosition.Begin(goR, 0.5f, new Vector3(140f, -155f, 0f), gameObject, "OnMenuHelpClickFinished");
        tpR.method = UITweener.Method.EaseIn;
    }
	
	public void OnMenuExitClick()
	{
        TitleDraggablePanel panel = Unitil.FindComponent<TitleDraggablePanel>("/UI Root (3D)/PanelMenu");
        panel.Uninit();

        NGUITools.PlaySound(m_alButton);
        GameObject goL = GameObject.Find("/UI Root (3D)/PanelChoise/ChoiseL");
        GameObject goR = GameObject.Find("/UI Root (3D)/PanelChoise/Sprite (ChoiseR)");
        TweenPosition tpL = TweenPosition.Begin(goL, 0.5f, new Vector3(-110f, -155f, 0f));
        tpL.method = UITweener.Method.EaseIn;
        TweenPosition tpR = TweenPosition.Begin(goR, 0.5f, new Vector3(140f, -155f, 0f), gameObject, "OnMenuExitClickFinished");
        tpR.method = UITweener.Method.EaseIn;
	}
	
	public void OnMenuStartClickFinished ()
	{
        StopMusic();
        Load.LoadScence(Scence.Menu);
	}
	
	public void OnMenuHelpClickFinished()
	{
        StopMusic();
        Load.LoadScence(Scence.Help);
	}
	
	public void OnMenuExitClickFinished()
	{
        // Exit and Escape both end in the Store scene, not in quitting the app.
        StopMusic();
        Load.LoadScence(Scence.Store);
	}

    public void OnAndroidClickFinished()
    {
        // Opens an external download page in the browser.
        Application.OpenURL("http://down.muzhiwan.com/MzwMarket_Diablo_301_Release_LD.apk");
    }
	 
    public void OnSplashFinished()
    {
        ListenSound();
        Unitil.FindComponent<TitleMiddle>("/UI Root (3D)/PanelUI").Run();
        // m_Splash is not assigned anywhere in this class.
        DestroyObject(m_Splash);
    }

    private void ListenSound()
    {
        // On Android the native player in m_ConfAndroid handles the music. On other platforms the
        // file is read through WWW and played as a clip.
        if (Application.platform == RuntimePlatform.Android)
        {
            string strPath = Conf.Instance.m_ConfAndroid.Path + "Title.mp3";
            Conf.Instance.m_ConfAndroid.InitMusic(strPath);
            Conf.Instance.m_ConfAndroid.PlayMusic();
        }
        else
        {
            string strURL = "file://" + Conf.Instance.m_ConfAndroid.Path + "Title.mp3";
            WWW www = NGUITools.OpenURL(strURL);
            // This loop holds the frame until the file is read. If the read fails, the method
            // returns without playing anything.
            while (!www.isDone)
            {
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                return;
            }
            NGUITools.PlaySound(www.audioClip);
        }
    }
    
    public void StopMusic()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Conf.Instance.m_ConfAndroid.StopMusic();
        }
        else
        {
            // Stops the AudioSource on the first AudioListener's object. If either is missing,
            // nothing is stopped.
            AudioListener al = FindObjectOfType(typeof(AudioListener)) as AudioListener;

            if (al)
            {
                AudioSource audio = al.GetComponent<AudioSource>();
                if (audio)
                {
                    audio.Stop();
                }
            }
        }
    }
}
