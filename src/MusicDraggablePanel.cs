using UnityEngine;
using System.Collections;

/// <summary>
/// The menu's song wheel: fixed entries, the one at scale 1 in the centre and main. They show the
/// installed songs in menu order and one empty slot (-1) that leads to the store.
/// </summary>
public class MusicDraggablePanel : MonoBehaviour
{
    // The song the choice panel shows; at first no slot's.
    public int m_iLastMusicID = -2;
    // Whether the choice panel's logo is the Resources one, which is never destroyed.
    public bool m_bLastResource = true;
    // The saved difficulty is restored on the first fill only.
    public bool m_bInit = true;

    private MusicDraggableItem[] m_Items;
    private MusicDraggableItem m_Main;

    // Centres the saved song, or the first.
    public void Init()
    {
        m_Items = GetComponentsInChildren<MusicDraggableItem>();
        MusicConfPool pool = Conf.Instance.m_MusicConfPool;
        int iCount = pool.GetCount();
        int iCenter = 0;
        for (int i = 0; i < iCount; i++)
        {
            if (pool.Get(i).ID == pool.ID)
            {
                iCenter = i;
            }
        }
        int iMain = 0;
        for (int i = 0; i < m_Items.Length; i++)
        {
            if (Mathf.Approximately(m_Items[i].transform.localScale.x, 1.0f))
            {
                iMain = i;
                m_Main = m_Items[i];
            }
        }
        // The list wraps through the empty slot: -1, 0 .. count - 1.
        for (int i = 0; i < m_Items.Length; i++)
        {
            int iIndex = ((iCenter + 1 + i - iMain) % (iCount + 1) + iCount + 1) % (iCount + 1) - 1;
            m_Items[i].Set(iIndex, m_Items[i] == m_Main);
        }
    }

    // A swipe up brings the next song to the centre.
    void OnDrag(Vector2 delta)
    {
        foreach (MusicDraggableItem item in m_Items)
        {
            if (delta.y > 0)
            {
                item.Up(item.Index);
            }
            else
            {
                item.Down(item.Index);
            }
        }
        m_Main.Set(m_Main.Index, true);
    }

    // A song is saved with the centred difficulty and played; the empty slot leads to the store.
    public void OnClick()
    {
        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(m_Main.Index);
        if (conf == null)
        {
            Load.LoadScence(Scence.Store);
            return;
        }
        Conf.Instance.m_MusicConfPool.ID = conf.ID;
        Conf.Instance.m_MusicConfPool.Hard = m_Main.Hard;
        Load.LoadScence(Scence.Game);
    }

    public IEnumerator ListenSound(string strFile)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Conf.Instance.m_ConfAndroid.InitMusic(Conf.Instance.m_ConfAndroid.Path + strFile);
            Conf.Instance.m_ConfAndroid.PlayMusic();
            yield break;
        }
        WWW www = NGUITools.OpenURL("file://" + Conf.Instance.m_ConfAndroid.Path + strFile);
        while (!www.isDone)
        {
            yield return 0;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        NGUITools.PlaySound(www.audioClip);
    }

    public void StopMusic()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Conf.Instance.m_ConfAndroid.StopMusic();
            return;
        }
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
