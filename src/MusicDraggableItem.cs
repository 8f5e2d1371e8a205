/*
 * A song list entry whose Set, Up and Down calls choose a song index and start Init, which loads
 * the song's name image from an .mbx file and shows it in a compact layout, or in a larger one for
 * the main entry. The main layout also starts InitChoise, which fills a details panel with the
 * logo, time, stats, bomb and rank sprites, up to three difficulty buttons and a replay button.
 * That panel is held in static fields, so every entry shares it, and the parent
 * MusicDraggablePanel records which song ID it shows. A delayed SetHardMove slides the difficulty
 * buttons in. The OnHard*Click handlers switch difficulty without reloading, and OnBombClick
 * toggles the bomb flag of the selected difficulty.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class MusicDraggableItem : MonoBehaviour {
    public int Index { get { return m_iIndex; } }
    public int Hard { get { return m_iHard; } }

    /// <summary>
    /// Index -1 is a slot of its own in the Up/Down cycle, between the last song and the first;
    /// when the pool returns no conf for it, Init shows the "Wait" image.
    /// </summary>
    private int m_iIndex = -1;
    /// <summary>
    /// The selected difficulty, 0 to 2, set by InitChoise and the OnHard*Click handlers; it picks
    /// the replay file suffix and the item that OnBombClick toggles.
    /// </summary>
    private int m_iHard = 0;

    UILabel m_ulTime;
    UITexture m_utName;
    /// <summary>
    /// True while m_utName shows a texture from Resources.Load, false when it shows one loaded from
    /// a file; only a file-loaded texture is destroyed before it is replaced.
    /// </summary>
    bool m_bLastNameResources = true;

    /// <summary>
    /// These statics point into the details panel and are shared by all entries; the first Awake
    /// that finds m_utLogo null fills them all by scene path.
    /// </summary>
    static UITexture m_utLogo;
    /// <summary>
    /// The tint for song name images loaded from files; each channel is a byte value divided by
    /// 255.
    /// </summary>
    static Color m_ColorSong = new Color(0x24 / 255.0f, 0x34 / 255.0f, 0xff / 255.0f, 1.0f);
    static UILabel m_ulChoiseTime;
    static UILabel m_ulChoiseSeg;
    static UILabel m_ulChoiseScore;
    static UILabel m_ulChoiseHit;
    static UILabel m_ulChoiseMaxHit;
    static UILabel m_ulChoiseMis;
    static UISlicedSprite m_usChoiseBomb;
    static UISprite m_usChoiseBombForbit;
    static UISlicedSprite m_usChoiseRank;
    static Color m_ColorDefault = new Color(0xff / 255.0f, 0xff / 255.0f, 0xff / 255.0f, 1.0f);
    static PackedSprite m_psPlay;
    static GameObject m_goChoiseHard0;
    static GameObject m_goChoiseHard1;
    static GameObject m_goChoiseHard2;
    static UISprite m_usChoiseValue0;
    static UISprite m_usChoiseValue1;
    static UISprite m_usChoiseValue2;
    static GameObject m_goStore;
    static GameObject m_goReplay;

    /// <summary>
    /// The tweens started by the last SetHardMove, kept so that InitChoise can remove them before
    /// it starts a new slide.
    /// </summary>
    static TweenPosition m_tp1;
    static TweenPosition m_tp2;
    static TweenPosition m_tp3;

    /// <summary>
    /// Each entry finds its own Time and Name children, while the shared panel lookups run only on
    /// the first call.
    /// </summary>
    void Awake() {
        m_ulTime = Unitil.FindChildTransformComponent<UILabel>(gameObject, "Time");
        m_utName = Unitil.FindChildTransformComponent<UITexture>(gameObject, "Name");

        if (m_utLogo == null) {
            m_utLogo = Unitil.FindComponent<UITexture>("/UI Root (3D)/PanelSong/PanelLogo/Logo");
            m_ulChoiseTime = Unitil.FindComponent<UILabel>("/UI Root (3D)/PanelSong/PanelCount/Time");
            m_ulChoiseSeg = Unitil.FindComponent<UILabel>("/UI Root (3D)/PanelSong/PanelCount/Seg");
            m_ulChoiseScore = Unitil.FindComponent<UILabel>("/UI Root (3D)/PanelSong/PanelCount/Score");
            m_ulChoiseHit = Unitil.FindComponent<UILabel>("/UI Root (3D)/PanelSong/PanelCount/Hit");
            m_ulChoiseMaxHit = Unitil.FindComponent<UILabel>("/UI Root (3D)/PanelSong/PanelCount/MaxHit");
            m_ulChoiseMis = Unitil.FindComponent<UILabel>("/UI Root (3D)/PanelSong/PanelCount/Mis");
            m_usChoiseBomb = Unitil.FindComponent<UISlicedSprite>("/UI Root (3D)/PanelSong/Bomb/Background");
            m_usChoiseBombForbit = Unitil.FindComponent<UISprite>("/UI Root (3D)/PanelSong/Bomb/Sprite (Forbit)");
            m_usChoiseRank = Unitil.FindComponent<UISlicedSprite>("/UI Root (3D)/PanelSong/Rank/Background");
            m_psPlay = Unitil.FindComponent<PackedSprite>("/UI Root (3D)/PanelChoise/Play");
            m_goChoiseHard0 = GameObject.Find("/UI Root (3D)/PanelSong/Hard0");
            m_goChoiseHard1 = GameObject.Find("/UI Root (3D)/PanelSong/Hard1");
            m_goChoiseHard2 = GameObject.Find("/UI Root (3D)/PanelSong/Hard2");
            m_usChoiseValue0 = Unitil.FindComponent<UISprite>("/UI Root (3D)/PanelSong/Hard0/Value");
            m_usChoiseValue1 = Unitil.FindComponent<UISprite>("/UI Root (3D)/PanelSong/Hard1/Value");
            m_usChoiseValue2 = Unitil.FindComponent<UISprite>("/UI Root (3D)/PanelSong/Hard2/Value");
            m_goStore = GameObject.Find("/UI Root (3D)/PanelSong/Store");
            m_goReplay = GameObject.Find("/UI Root (3D)/PanelSong/Replay");
        }
    }
    void Start() {
    }
    void Update() {
    }

    /// <summary>
    /// A click is forwarded to the parent panel only when this entry's x scale is 1; Approximately
    /// allows for float rounding, and clicks at any other scale are ignored.
    /// </summary>
    public void OnClick() {
        if (Mathf.Approximately(transform.localScale.x, 1.0f)) {
            MusicDraggablePanel mdp = NGUITools.FindInParents<MusicDraggablePanel>(gameObject);
            mdp.OnClick();
        }
    }

    /// <summary>
    /// The index is stored even when the Time or Name child is missing, but then nothing is loaded
    /// or shown.
    /// </summary>
    public void Set(int iIndex, bool bMain)
    {
        m_iIndex = iIndex;
        if (m_ulTime == null || m_utName == null) return;
        StartCoroutine(Init(m_iIndex, bMain));
    }

    /// <summary>
    /// Steps forward with wrap-around through -1; for example, with 5 songs, 4 gives 5, which is at
    /// least 5 and so becomes -1, and -1 gives 0.
    /// </summary>
    public void Up(int iIndex)
    {
        m_iIndex = iIndex + 1;
        if (m_iIndex >= Conf.Instance.m_MusicConfPool.GetCount()) {
            m_iIndex = -1;
        }
        StartCoroutine(Init(m_iIndex, false));
    }

    /// <summary>
    /// Steps back with wrap-around; 0 gives -1, which is kept, and -1 gives -2, which is below -1
    /// and so becomes the last index, 4 for 5 songs.
    /// </summary>
    public void Down(int iIndex)
    {
        m_iIndex = iIndex - 1;
        if (m_iIndex < -1) {
            m_iIndex = Conf.Instance.m_MusicConfPool.GetCount() - 1;
        }
        StartCoroutine(Init(m_iIndex, false));
    }

    /// <summary>
    /// Hides the name and time first, then loads the name image a frame at a time; on a load error
    /// or a superseded index it exits with both left hidden. The time label is shown again only by
    /// SetMenu.
    /// </summary>
    public IEnumerator Init(int iIndex, bool bMain) {
        m_utName.enabled = false;
        m_ulTime.enabled = false;

        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(iIndex);
        if (conf == null) {
            m_ulTime.text = string.Empty;
            // The previous texture is destroyed only when it came from a file, so the texture
            // memory is freed before the "Wait" image takes its place.
            if (!m_bLastNameResources && m_utName.material.mainTexture) {
                Object.Destroy(m_utName.material.mainTexture);
            }
            Unitil.ReTexturePer(m_utName, (Texture2D)Resources.Load("Wait"), m_ColorDefault, 0.7f, 0.7f);
            m_bLastNameResources = true;
        } else {
            m_ulTime.text = conf.TimeFormat;
            // The file path is the configured Android path, then the song name, then ".mbx",
            // opened as a file URL.
            WWW nameResources = NGUITools.OpenURL("file://" + Conf.Instance.m_ConfAndroid.Path + conf.Name + ".mbx");
            while (!nameResources.isDone) {
                yield return 0;
            }

            // A newer Init for another song has taken this entry over while this one loaded.
            if (iIndex != m_iIndex) {
                yield break;
            }

            if (!string.IsNullOrEmpty(nameResources.error)) {
                yield break;
            }

            if (!m_bLastNameResources && m_utName.material.mainTexture) {
                Object.Destroy(m_utName.material.mainTexture);
            }
            Unitil.ReTexturePer(m_utName, nameResources.texture, m_ColorSong, 0.7f, 0.7f);
            m_bLastNameResources = false;
        }

        // The main entry gets the large layout, which also fills the details panel; the others get
        // the compact layout.
        if (bMain) { SetMenuMain(); } else { SetMenu(); }

        m_utName.enabled = true;
    }

    /// <summary>
    /// Fills the details panel for the song at iIndex. The song ID shown is kept on the parent
    /// panel, with -1 for no song, so a repeat call for the same ID exits at once, before anything
    /// is hidden or any music is stopped.
    /// </summary>
    public IEnumerator InitChoise(int iIndex)
    {
        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(iIndex);

        MusicDraggablePanel mp = NGUITools.FindInParents<MusicDraggablePanel>(gameObject);
        int iLastMusicID = -1;
        if (conf != null) iLastMusicID = conf.ID;

        if (mp.m_iLastMusicID == iLastMusicID) yield break;
        mp.m_iLastMusicID = iLastMusicID;

        // The music and any pending button slide-in are stopped before the panel is cleared for
        // the new song.
        mp.StopMusic();

        CancelInvoke("SetHardMove");

        // Every panel element is hidden first, so an early exit below leaves the panel empty
        // rather than showing stats from the previous song.
        m_utLogo.enabled = false;
        m_ulChoiseTime.enabled = false;
        m_ulChoiseSeg.enabled = false;
        m_ulChoiseScore.enabled = false;
        m_ulChoiseHit.enabled = false;
        m_ulChoiseMaxHit.enabled = false;
        m_ulChoiseMis.enabled = false;
        m_usChoiseBomb.enabled = false;
        m_usChoiseBombForbit.enabled = false;
        m_usChoiseRank.enabled = false;
        m_goChoiseHard0.SetActiveRecursively(false);
        m_goChoiseHard1.SetActiveRecursively(false);
        m_goChoiseHard2.SetActiveRecursively(false);
        m_usChoiseValue0.enabled = false;
        m_usChoiseValue1.enabled = false;
        m_usChoiseValue2.enabled = false;
        m_goStore.SetActiveRecursively(false);
        m_goReplay.SetActiveRecursively(false);

        // When there is no song, the default logo is restored, the store button is shown and the
        // play animation is stopped.
        if (conf == null)
        {
            m_psPlay.StopAnim();

            if (!mp.m_bLastResource && m_utLogo.material.mainTexture)
            {
                Object.Destroy(m_utLogo.material.mainTexture);
            }
            Unitil.ReTexturePer(m_utLogo, (Texture2D)Resources.Load("Logo"), m_ColorDefault, 1.01f, 1.01f);

            mp.m_bLastResource = true;
            m_utLogo.enabled = true;
            m_goStore.SetActiveRecursively(true);
        } else {
            // The checks run 2, then 1, then 0, so the last one found wins and the lowest existing
            // difficulty is chosen; for example, with only items 1 and 2, iHard ends at 1, and
            // with no items it stays -1.
            int iHard = -1;
            MusicConfItem item2 = conf.Get(2);
            if (item2 != null)
            {
                iHard = 2;
            }
            MusicConfItem item1 = conf.Get(1);
            if (item1 != null)
            {
                iHard = 1;
            }
            MusicConfItem item0 = conf.Get(0);
            if (item0 != null)
            {
                iHard = 0;
            }
            // On the panel's first fill only, the saved difficulty is restored when this song
            // matches the pool's saved ID and still has it. Otherwise the lowest existing
            // difficulty is used.
            if (mp.m_bInit) {
                mp.m_bInit = false;
                if (conf.ID == Conf.Instance.m_MusicConfPool.ID && conf.Get(Conf.Instance.m_MusicConfPool.Hard) != null) {
                    iHard = Conf.Instance.m_MusicConfPool.Hard;
                }
            }
            m_iHard = iHard;
            MusicConfItem item = conf.Get(m_iHard);
            // When there is no item, the coroutine exits with the panel left hidden, but
            // m_iLastMusicID already holds this song's ID.
            if (item == null)
            {
                yield break;
            }

            WWW logoResources = NGUITools.OpenURL("file://" + Conf.Instance.m_ConfAndroid.Path + conf.Logo + ".mbx");
            while (!logoResources.isDone) {
                yield return 0;
            }

            if (!string.IsNullOrEmpty(logoResources.error)) {
                // The panel shows no song, so the next call for this one fills it again.
                mp.m_iLastMusicID = -2;
                yield break;
            }

            if (!mp.m_bLastResource && m_utLogo.material.mainTexture)
            {
                Object.Destroy(m_utLogo.material.mainTexture);
            }
            Unitil.ReTexturePer(m_utLogo, logoResources.texture, m_ColorDefault, 1.0f, 1.0f);
            mp.m_bLastResource = false;

            // Waits one frame after the logo swap before filling and showing the stats.
            yield return 0;

            m_ulChoiseTime.text = conf.TimeFormat;
            m_ulChoiseSeg.text = item.SegCount.ToString();
            m_ulChoiseScore.text = item.Score.ToString();
            m_ulChoiseHit.text = item.Hit.ToString();
            m_ulChoiseMaxHit.text = item.MaxHit.ToString();
            m_ulChoiseMis.text = item.Mis.ToString();
            m_utLogo.enabled = true;
            m_ulChoiseTime.enabled = true;
            m_ulChoiseSeg.enabled = true;
            m_ulChoiseScore.enabled = true;
            m_ulChoiseHit.enabled = true;
            m_ulChoiseMaxHit.enabled = true;
            m_ulChoiseMis.enabled = true;
            m_usChoiseBomb.enabled = true;
            m_usChoiseRank.enabled = true;
            // The forbid sprite is shown only when the selected difficulty has bombs turned off.
            m_usChoiseBombForbit.enabled = !item.UseBomb;

            if (item0 != null)
            {
                m_usChoiseValue0.spriteName = item0.GetValue();
                m_usChoiseValue0.MakePixelPerfectPer(0.5f, 0.5f);
                // Each existing difficulty button is set to x 800, with its value sprite still
                // hidden, until SetHardMove moves it.
                Unitil.SetX(m_goChoiseHard0, 800.0f);
                m_goChoiseHard0.SetActiveRecursively(true);
            }
            if (item1 != null)
            {
                m_usChoiseValue1.spriteName = item1.GetValue();
                m_usChoiseValue1.MakePixelPerfectPer(0.5f, 0.5f);
                Unitil.SetX(m_goChoiseHard1, 800.0f);
                m_goChoiseHard1.SetActiveRecursively(true);
            }
            if (item2 != null)
            {
                m_usChoiseValue2.spriteName = item2.GetValue();
                m_usChoiseValue2.MakePixelPerfectPer(0.5f, 0.5f);
                Unitil.SetX(m_goChoiseHard2, 800.0f);
                m_goChoiseHard2.SetActiveRecursively(true);
            }

            // Removes the tween components left on the buttons by the previous slide before a new
            // one is begun.
            if (m_tp1)
            {
                Destroy(m_tp1);
                m_tp1 = null;
            }
            if (m_tp2)
            {
                Destroy(m_tp2);
                m_tp2 = null;
            }
            if (m_tp3)
            {
                Destroy(m_tp3);
                m_tp3 = null;
            }

            yield return 0;

            // The slide-in starts 0.1 s later; a difficulty click or the next InitChoise cancels
            // it.
            Invoke("SetHardMove", 0.1f);

            // The replay file name is "Game", the song ID and a letter for the difficulty, with
            // ".gpy" added; for example, ID 12 at difficulty 1 gives "Game12B.gpy" under the GPY
            // path. The replay button is shown only if that file exists.
            string strGPYFile = Conf.Instance.m_ConfAndroid.GPYPath + "Game" + conf.ID;
            if (m_iHard == 0) {
                strGPYFile += "A";
            } else if (m_iHard == 1) {
                strGPYFile += "B";
            } else if (m_iHard == 2) {
                strGPYFile += "C";
            }
            strGPYFile += ".gpy";
            if (File.Exists(strGPYFile)) {
                m_goReplay.SetActiveRecursively(true);
            }
        }

        // Frees assets left unreferenced after the texture swaps above.
        Resources.UnloadUnusedAssets();

        yield return 0;

        // After one more frame, the play animation and the song's preview sound start on the
        // parent panel.
        if (conf != null)
        {
            m_psPlay.PlayAnim(0);
            StartCoroutine(mp.ListenSound(conf.Sound));
        }
    }

    /// <summary>
    /// The compact layout shows the time label and draws the name at 0.8 scale at (-120, 0).
    /// </summary>
    public void SetMenu() {
        m_ulTime.enabled = true;
        m_utName.MakePixelPerfectPer(0.8f, 0.8f);
        Unitil.SetXY(m_utName.gameObject, -120, 0);
    }

    /// <summary>
    /// The main layout hides the time label, draws the name at full scale at (-100, 10) and starts
    /// filling the shared panel; it always returns true.
    /// </summary>
    public bool SetMenuMain() {
        m_ulTime.enabled = false;
        m_utName.MakePixelPerfectPer(1.0f, 1.0f);
        Unitil.SetXY(m_utName.gameObject, -100, 10);
        
        StartCoroutine(InitChoise(m_iIndex));
        return true;
    }

    /// <summary>
    /// Switches to difficulty 0 without reloading the logo; it does nothing when the song or its
    /// difficulty-0 item is missing. It updates the stats and bomb sprite, shows or hides the
    /// replay button by whether the file exists, and rescales the buttons.
    /// </summary>
    public void OnHard0Click()
    {
        CancelInvoke("SetHardMove");

        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(m_iIndex);
        if (conf == null)
        {
            return;
        }

        MusicConfItem item = conf.Get(0);
        if (item == null)
        {
            return;
        }

        m_iHard = 0;
        m_ulChoiseSeg.text = item.SegCount.ToString();
        m_ulChoiseScore.text = item.Score.ToString();
        m_ulChoiseHit.text = item.Hit.ToString();
        m_ulChoiseMaxHit.text = item.MaxHit.ToString();
        m_ulChoiseMis.text = item.Mis.ToString();
        m_usChoiseBombForbit.enabled = !item.UseBomb;

        // The same replay file naming as in InitChoise; here m_iHard is always 0, so the suffix is
        // "A".
        string strGPYFile = Conf.Instance.m_ConfAndroid.GPYPath + "Game" + conf.ID;
        if (m_iHard == 0) {
            strGPYFile += "A";
        } else if (m_iHard == 1) {
            strGPYFile += "B";
        } else if (m_iHard == 2) {
            strGPYFile += "C";
        }
        strGPYFile += ".gpy";
        if (File.Exists(strGPYFile)) {
            m_goReplay.SetActiveRecursively(true);
        } else {
            m_goReplay.SetActiveRecursively(false);
        }

        SetHard0Pos();
    }

    /// <summary>
    /// The same as OnHard0Click, but for difficulty 1, with the "B" replay file.
    /// </summary>
    public void OnHard1Click()
    {
        CancelInvoke("SetHardMove");

        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(m_iIndex);
        if (conf == null)
        {
            return;
        }

        MusicConfItem item = conf.Get(1);
        if (item == null)
        {
            return;
        }

        m_iHard = 1;
        m_ulChoiseSeg.text = item.SegCount.ToString();
        m_ulChoiseScore.text = item.Score.ToString();
        m_ulChoiseHit.text = item.Hit.ToString();
        m_ulChoiseMaxHit.text = item.MaxHit.ToString();
        m_ulChoiseMis.text = item.Mis.ToString();
        m_usChoiseBombForbit.enabled = !item.UseBomb;

        string strGPYFile = Conf.Instance.m_ConfAndroid.GPYPath + "Game" + conf.ID;
        if (m_iHard == 0) {
            strGPYFile += "A";
        } else if (m_iHard == 1) {
            strGPYFile += "B";
        } else if (m_iHard == 2) {
            strGPYFile += "C";
        }
        strGPYFile += ".gpy";
        if (File.Exists(strGPYFile)) {
            m_goReplay.SetActiveRecursively(true);
        } else {
            m_goReplay.SetActiveRecursively(false);
        }

        SetHard1Pos();
    }

    /// <summary>
    /// The same as OnHard0Click, but for difficulty 2, with the "C" replay file.
    /// </summary>
    public void OnHard2Click()
    {
        CancelInvoke("SetHardMove");

        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(m_iIndex);
        if (conf == null)
        {
            return;
        }

        MusicConfItem item = conf.Get(2);
        if (item == null)
        {
            return;
        }

        m_iHard = 2;
        m_ulChoiseSeg.text = item.SegCount.ToString();
        m_ulChoiseScore.text = item.Score.ToString();
        m_ulChoiseHit.text = item.Hit.ToString();
        m_ulChoiseMaxHit.text = item.MaxHit.ToString();
        m_ulChoiseMis.text = item.Mis.ToString();
        m_usChoiseBombForbit.enabled = !item.UseBomb;

        string strGPYFile = Conf.Instance.m_ConfAndroid.GPYPath + "Game" + conf.ID;
        if (m_iHard == 0) {
            strGPYFile += "A";
        } else if (m_iHard == 1) {
            strGPYFile += "B";
        } else if (m_iHard == 2) {
            strGPYFile += "C";
        }
        strGPYFile += ".gpy";
        if (File.Exists(strGPYFile)) {
            m_goReplay.SetActiveRecursively(true);
        } else {
            m_goReplay.SetActiveRecursively(false);
        }

        SetHard2Pos();
    }

    /// <summary>
    /// Flips UseBomb on the item of the selected difficulty; it does nothing when the song or item
    /// is missing, and the forbid sprite then shows the new value.
    /// </summary>
    public void OnBombClick() {
        MusicConf conf = Conf.Instance.m_MusicConfPool.Get(m_iIndex);
        if (conf == null) {
            return;
        }

        MusicConfItem item = conf.Get(m_iHard);
        if (item == null) {
            return;
        }

        item.UseBomb = !item.UseBomb;

        m_usChoiseBombForbit.enabled = !item.UseBomb;
    }

    /// <summary>
    /// The selected button is drawn at scale 1 and the other two at 0.8; the Y offsets differ for
    /// each selection, so this and the next two layouts are not mirror images.
    /// </summary>
    private void SetHard0Pos()
    {
        Unitil.SetScaleXY(m_goChoiseHard0, 1.0f, 1.0f);
        Unitil.SetScaleXY(m_goChoiseHard1, 0.8f, 0.8f);
        Unitil.SetScaleXY(m_goChoiseHard2, 0.8f, 0.8f);

        Unitil.SetY(m_goChoiseHard0, 105);
        Unitil.SetY(m_goChoiseHard1, 40);
        Unitil.SetY(m_goChoiseHard2, -19);
    }
    private void SetHard1Pos()
    {
        Unitil.SetScaleXY(m_goChoiseHard0, 0.8f, 0.8f);
        Unitil.SetScaleXY(m_goChoiseHard1, 1.0f, 1.0f);
        Unitil.SetScaleXY(m_goChoiseHard2, 0.8f, 0.8f);

        Unitil.SetY(m_goChoiseHard0, 109);
        Unitil.SetY(m_goChoiseHard1, 44);
        Unitil.SetY(m_goChoiseHard2, -22);
    }
    private void SetHard2Pos()
    {
        Unitil.SetScaleXY(m_goChoiseHard0, 0.8f, 0.8f);
        Unitil.SetScaleXY(m_goChoiseHard1, 0.8f, 0.8f);
        Unitil.SetScaleXY(m_goChoiseHard2, 1.0f, 1.0f);

        Unitil.SetY(m_goChoiseHard0, 111);
        Unitil.SetY(m_goChoiseHard1, 53);
        Unitil.SetY(m_goChoiseHard2, -13);
    }

    /// <summary>
    /// Lays out the buttons for the current m_iHard, moves all three to x 240 and tweens each to x
    /// 320 over 0.5 s with ease-in, keeping its Y. When m_iHard is outside 0 to 2, the scales and Y
    /// values are left as they are.
    /// </summary>
    private void SetHardMove()
    {
        if (m_iHard == 0)
        {
            SetHard0Pos();
        }
        else if (m_iHard == 1)
        {
            SetHard1Pos();
        }
        else if (m_iHard == 2)
        {
            SetHard2Pos();
        }

        Unitil.SetX(m_goChoiseHard0, 240);
        Unitil.SetX(m_goChoiseHard1, 240);
        Unitil.SetX(m_goChoiseHard2, 240);

        // On completion, each tween calls the matching OnHard*MoveFinished on this entry's object.
        m_tp1 = TweenPosition.Begin(m_goChoiseHard0, 0.5f, new Vector3(320, m_goChoiseHard0.transform.localPosition.y, 0), gameObject, "OnHard0MoveFinished");
        m_tp1.method = UITweener.Method.EaseIn;
        m_tp2 = TweenPosition.Begin(m_goChoiseHard1, 0.5f, new Vector3(320, m_goChoiseHard1.transform.localPosition.y, 0), gameObject, "OnHard1MoveFinished");
        m_tp2.method = UITweener.Method.EaseIn;
        m_tp3 = TweenPosition.Begin(m_goChoiseHard2, 0.5f, new Vector3(320, m_goChoiseHard2.transform.localPosition.y, 0), gameObject, "OnHard2MoveFinished");
        m_tp3.method = UITweener.Method.EaseIn;
    }

    /// <summary>
    /// The value sprite hidden by InitChoise is shown only after its button has finished sliding
    /// in.
    /// </summary>
    private void OnHard0MoveFinished()
    {
        m_usChoiseValue0.enabled = true;
    }

    private void OnHard1MoveFinished()
    {
        m_usChoiseValue1.enabled = true;
    }

    private void OnHard2MoveFinished()
    {
        m_usChoiseValue2.enabled = true;
    }
}
