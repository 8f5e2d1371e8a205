/*
 * Covers the title scene's menu wheel: the music and box clones at start, which entry a tap or
 * swipe triggers, escape to the store, and the startup notices. The notice test runs the player as
 * a separate process so that its native alerts appear in the captured output.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void StartSlidesOutThenGoesThroughLoadToMenu()
    {
        using (TestGame g = new TestGame())
        {
            Assert.Contains("Camera: plays Title.mp3", g.Show);
            Assert.Equal(12, Host.Scene().FindAll(go => go.name == "Box(Clone)").Count);
            Transform choise = g.Get<UISprite>("/PanelChoise/ChoiseL").transform;
            g.Tap("/PanelMenu/Item2");
            g.Until(() => Host.LoadedScene == "Load");
            // By the time Load is active, the choice sprite has slid to y -155.
            Assert.Equal(-155f, choise.localPosition.y);
            g.Until(() => Host.LoadedScene == "Menu");
        }
    }

    [Fact]
    public void SwipeTurnsTheWheelAndOnlyTheCentredEntryAnswers()
    {
        using (TestGame g = new TestGame())
        {
            // Item1 is not centred, so tapping it leaves the title in place for 30 frames.
            g.Tap("/PanelMenu/Item1");
            g.Frames(30);
            Assert.Equal("Title", Host.LoadedScene);
            // A 40-unit drag turns the wheel one step: Item2 now shows the help entry and Item1
            // the exit entry.
            Player.Run("drag 40 0 " + TestGame.R + "/PanelMenu");
            Assert.Contains("Item2/Sprite: sprite MenuHelp", g.Show);
            Assert.Contains("Item1/Sprite: sprite MenuExit", g.Show);
            g.Tap("/PanelMenu/Item2");
            // After the tap, the reverse drag no longer turns the wheel, and Help loads.
            Player.Run("drag -40 0 " + TestGame.R + "/PanelMenu");
            Assert.Contains("Item2/Sprite: sprite MenuHelp", g.Show);
            g.Until(() => Host.LoadedScene == "Help");

            g.Restart("Title");
            // From a fresh title, dragging the other way centres the entry that opens the store.
            Player.Run("drag -40 0 " + TestGame.R + "/PanelMenu");
            g.Tap("/PanelMenu/Item2");
            g.Until(() => Host.LoadedScene == "Store");
        }
    }

    [Fact]
    public void EscapeGoesToTheStore()
    {
        using (TestGame g = new TestGame())
        {
            Player.Run("escape");
            g.Until(() => Host.LoadedScene == "Store");
        }
    }

    [Fact]
    public void NoticesShowAndOnlyTheUpdateNoticeStops()
    {
        using (TestGame g = new TestGame())
        {
            // Taps the centred entry, waits two steps and dumps the state.
            string strStart = "tap " + TestGame.R + "/PanelMenu/Item2\nwait 2\nshow\n";
            // A version notice only informs: after the alert the player moves on to Menu.
            File.WriteAllText(g.m_strData + "/GameInfo.xml", "<Info><VerInfo>New songs</VerInfo></Info>");
            string strOut = g.RunPlayer(strStart);
            Assert.Contains("[native] alert 提示: New songs [确认]", strOut);
            Assert.Contains("scene Menu", strOut);

            // An update notice holds the player on Title.
            File.WriteAllText(g.m_strData + "/GameInfo.xml", "<Info><UpdateInfo>Please update</UpdateInfo></Info>");
            strOut = g.RunPlayer(strStart);
            Assert.Contains("[native] alert 提示: Please update [确认]", strOut);
            Assert.Contains("scene Title", strOut);

            // No directory can be created under /dev/null, so this sandbox gives the storage alert
            // and the player stays on Title.
            strOut = g.RunPlayer(strStart, "/dev/null/NoStorage");
            Assert.Contains("[native] alert 提示: 请您确认SD卡开启状态. [确认]", strOut);
            Assert.Contains("scene Title", strOut);
        }
    }
}
