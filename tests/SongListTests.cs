/*
 * Exercises the song menu against songs installed into the sandbox caches: which entry is centred,
 * and what the choice panel, logo and counters show for it. It also checks how the difficulty,
 * bomb and replay markers react to taps. Swipes go through the player's drag command on the music
 * panel, and each wait polls the player's text dump until a marker appears. The last two tests
 * follow a selection through Load into Game, read the chosen ID and difficulty back from the
 * config pool, and check the pool's ordering and replacement rules directly.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SongListTests
{
    [Fact]
    public void CentredSongFillsTheChoicePanelAndPlays()
    {
        using (TestGame g = new TestGame())
        {
            g.Install(1001, 1002);
            g.Restart("Menu");
            g.UntilShows("Hard0/Value: sprite Value2");
            // Hard0 slides in; waiting for x to reach 320 lets the panel settle before the whole
            // dump is taken.
            g.Until(() => g.Get<Transform>("/PanelSong/Hard0").localPosition.x == 320f);
            string strShow = g.Show;
            Assert.Contains("Item2/Name: texture M1001Name.mbx", strShow);
            Assert.Contains("Item3/Time: label \"2:08\"", strShow);
            // Item2 is the centred 1001 and Item3 shows the other song's length; Item1 holds no
            // song and shows the Wait texture.
            Assert.Contains("Item1/Name: texture Wait", strShow);
            Assert.Contains("PanelLogo/Logo: texture M1001Logo.mbx", strShow);
            Assert.Contains("PanelCount/Time: label \"1:35\"", strShow);
            Assert.Contains("PanelCount/Seg: label \"60\"", strShow);
            Assert.Contains("PanelCount/Score: label \"0\"", strShow);
            // 1001 shows three difficulties. With no replay file and no bomb tapped, neither
            // marker appears, and neither does the store entry.
            Assert.Contains("Hard2/Value: sprite Value4", strShow);
            Assert.Contains("Play: anim 0", strShow);
            Assert.Contains("Camera: plays M1001.mp3", strShow);
            Assert.DoesNotContain("Forbit", strShow);
            Assert.DoesNotContain("Replay", strShow);
            Assert.DoesNotContain("PanelSong/Store", strShow);
        }
    }

    [Fact]
    public void SwipeDifficultyBombAndReplay()
    {
        using (TestGame g = new TestGame())
        {
            g.Install(1001, 1002);
            g.Restart("Menu");
            g.UntilShows("Hard2/Value");
            // A 40-unit upward drag moves the list one song on, centring 1002, which has only
            // Hard0 and Hard1.
            Player.Run("drag 0 40 " + TestGame.R + "/PanelMusic");
            g.UntilShows("PanelLogo/Logo: texture M1002Logo.mbx");
            g.UntilShows("Hard1/Value");
            Assert.DoesNotContain("Hard2", g.Show);
            Assert.Contains("Item1/Name: texture M1001Name.mbx", g.Show);

            // An empty file is enough: its presence under the replay path makes Replay appear once
            // that difficulty is tapped.
            File.WriteAllText(Conf.Instance.m_ConfAndroid.GPYPath + "Game1002B.gpy", string.Empty);
            g.Tap("/PanelSong/Hard1");
            Assert.Contains("PanelCount/Seg: label \"120\"", g.Show);
            Assert.Contains("PanelSong/Replay", g.Show);
            Assert.Equal(1f, g.Get<Transform>("/PanelSong/Hard1").localScale.x);
            g.Tap("/PanelSong/Bomb");
            Assert.Contains("Bomb/Sprite (Forbit)", g.Show);
            // Switching to Hard0 drops both the Replay entry and the Forbit mark.
            g.Tap("/PanelSong/Hard0");
            Assert.DoesNotContain("Replay", g.Show);
            Assert.DoesNotContain("Forbit", g.Show);
        }
    }

    [Fact]
    public void EmptySlotLeadsToTheStore()
    {
        using (TestGame g = new TestGame())
        {
            g.Install(1001);
            g.Restart("Menu");
            g.UntilShows("Hard0/Value");
            // With a single song, dragging the other way lands on an empty slot: the default logo,
            // no difficulties, and a Store entry instead.
            Player.Run("drag 0 -40 " + TestGame.R + "/PanelMusic");
            g.UntilShows("PanelLogo/Logo: texture Logo");
            Assert.DoesNotContain("Hard0", g.Show);
            g.Tap("/PanelSong/Store");
            g.Until(() => Host.LoadedScene == "Store");
        }
    }

    [Fact]
    public void TappedSongIsSavedAndLoadedWithItsLogo()
    {
        using (TestGame g = new TestGame())
        {
            g.Install(1001, 1002);
            g.Restart("Menu");
            Player.Run("drag 0 40 " + TestGame.R + "/PanelMusic");
            g.UntilShows("Hard1/Value");
            g.Tap("/PanelSong/Hard1");
            g.Tap("/PanelMusic/Item2");
            // Tapping the centred item starts the song. Load shows its logo, then Game runs, and
            // the pool records ID 1002 at difficulty 1.
            g.Until(() => Host.LoadedScene == "Load");
            g.UntilShows("PanelLoad/Logo: texture M1002Logo.mbx");
            g.Until(() => Host.LoadedScene == "Game");
            Assert.Equal(1002, Conf.Instance.m_MusicConfPool.ID);
            Assert.Equal(1, Conf.Instance.m_MusicConfPool.Hard);

            g.Restart("Menu");
            // The selection survives a restart: the menu reopens on 1002, and its difficulty 1
            // gives 120 segments.
            g.UntilShows("PanelCount/Seg: label \"120\"");
            Assert.Contains("PanelLogo/Logo: texture M1002Logo.mbx", g.Show);

            // A saved difficulty that the song lacks gives way to its lowest one.
            Conf.Instance.m_MusicConfPool.Hard = 2;
            g.Restart("Menu");
            g.UntilShows("PanelCount/Seg: label \"60\"");
            g.Tap("/PanelMusic/Item2");
            g.Until(() => Host.LoadedScene == "Game");
            Assert.Equal(0, Conf.Instance.m_MusicConfPool.Hard);
        }
    }

    [Fact]
    public void PoolReplacesDifficultiesAndKeepsTheMenuOrder()
    {
        using (TestGame g = new TestGame())
        {
            g.Install(1001, 1005, 1003);
            g.Restart("Title");
            MusicConfPool pool = Conf.Instance.m_MusicConfPool;
            // Indexes outside 0..count-1 give null rather than throwing.
            Assert.Null(pool.Get(-1));
            Assert.Null(pool.Get(3));
            // Installed as 1001, 1005, 1003, the songs come back sorted by ID.
            Assert.Equal(new int[] { 1001, 1003, 1005 }, new int[] { pool.Get(0).ID, pool.Get(1).ID, pool.Get(2).ID });

            File.WriteAllText(g.m_strCaches + "M1003_0.xml", "<Music ID=\"1003\" Hard=\"0\" ConfVer=\"2\" Time=\"61\" />");
            File.WriteAllText(g.m_strCaches + "Bad.xml", "<Music ID=\"1009\" Hard=\"3\" />");
            // A file for an existing song and difficulty replaces that entry: ConfVer becomes 2,
            // and 61 seconds formats as 1:01.
            pool.Add(g.m_strCaches + "M1003_0.xml");
            // Bad.xml lacks ConfVer and Time and leaves no 1009 entry. M1002_0.xml is added once
            // before its file exists and again after Install.
            pool.Add(g.m_strCaches + "Bad.xml");
            pool.Add(g.m_strCaches + "M1002_0.xml");
            g.Install(1002);
            pool.Add(g.m_strCaches + "M1002_0.xml");
            Assert.Equal(2, pool.GetMusicConfItem(1003, 0).ConfVer);
            Assert.Equal("1:01", pool.GetMusicConf(1003).TimeFormat);
            Assert.Null(pool.GetMusicConf(1009));
            Assert.Null(pool.GetMusicConfItem(1001, 3));
            // Saves the current menu order so the next start keeps it.
            pool.ReSaveMenuItemIndex();

            g.Install(1006);
            g.Restart("Title");
            pool = Conf.Instance.m_MusicConfPool;
            // With a saved order, 1002 stays fourth even though its ID sorts before 1003, and the
            // newly installed 1006 is appended last.
            Assert.Equal(new int[] { 1001, 1003, 1005, 1002, 1006 }, new int[] { pool.Get(0).ID, pool.Get(1).ID, pool.Get(2).ID, pool.Get(3).ID, pool.Get(4).ID });
        }
    }
}
