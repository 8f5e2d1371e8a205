/*
 * Covers the loading screen, the Menu scene and LePoint earned from outside the game. The tests
 * cover the loading tip cycle, the one-time help pages, the ads switch and the offers-wall button.
 * The last test drives a separate player run by script and reads its output.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LoadTipCyclesPerVersion()
    {
        using (TestGame g = new TestGame())
        {
            // Four loads of Title show tips 1, 2, 3 and then 1 again, so the tip wraps after the
            // third.
            foreach (int iTip in new int[] { 1, 2, 3, 1 })
            {
                Load.LoadScence(Scence.Title);
                g.Frames(2);
                Assert.Contains("Sprite (Help): sprite LoadHelp" + iTip, g.Show);
                // The loading panel's logo is not shown while the tip is up.
                Assert.DoesNotContain("PanelLoad/Logo", g.Show);
                g.Until(() => Host.LoadedScene == "Title");
            }
        }
    }

    [Fact]
    public void MenuShowsPointsOffersAndOneHelpPageAVisit()
    {
        using (TestGame g = new TestGame("Menu"))
        {
            g.UntilShows("MenuHelp1(Clone): [tap]");
            Assert.Contains("LePoint: label \"0\"", g.Show);
            Assert.Contains("Achievement: label \"0\"", g.Show);
            Assert.Contains("GetLePoint: [tap]", g.Show);
            // Each restart of the menu shows the next help page once, and a tap dismisses it.
            foreach (int iPage in new int[] { 1, 2, 3 })
            {
                g.Restart("Menu");
                g.UntilShows("MenuHelp" + iPage + "(Clone)");
                g.Tap("/MenuHelp" + iPage + "(Clone)");
                g.Frames(1);
                Assert.DoesNotContain("MenuHelp", g.Show);
            }
            g.Restart("Menu");
            // After all three pages have been seen, 40 frames pass without any help page
            // appearing.
            g.Frames(40);
            Assert.DoesNotContain("MenuHelp", g.Show);

            // AdsSwitch.xml set to false hides the button that leads to the offers wall.
            File.WriteAllText(g.m_strData + "/AdsSwitch.xml", "<boolean>false</boolean>");
            g.Restart("Menu");
            g.Frames(40);
            Assert.DoesNotContain("GetLePoint", g.Show);
            g.Tap("/PanelTopLeft/Back");
            g.Until(() => Host.LoadedScene == "Title");
        }
    }

    [Fact]
    public void EarnLePointAddsOnTitleAndMenu()
    {
        using (TestGame g = new TestGame())
        {
            // EarnLePoint reaches the game as a message to the UI root, as a native plugin would
            // send it. Here it adds 5 on Title, then 20 in Menu, for a label of 25.
            Host.UnitySendMessage("UI Root (3D)", "EarnLePoint", "5");
            g.Frames(1);
            Assert.Equal(5, Conf.Instance.m_cdGlobal.GetLePoint());
            g.Restart("Menu");
            Host.UnitySendMessage("UI Root (3D)", "EarnLePoint", "20");
            g.Frames(1);
            Assert.Contains("LePoint: label \"25\"", g.Show);
        }
    }

    [Fact]
    public void OffersWallOpens()
    {
        using (TestGame g = new TestGame())
        {
            // The script escapes to the menu, backs out, and then taps GetLePoint. The player's
            // output must report that the native offers wall opened.
            string strOut = g.RunPlayer("escape\nwait 1\ntap " + TestGame.R + "/Panel/Back\nwait 1\ntap " + TestGame.R + "/PanelTopLeft/GetLePoint\n");
            Assert.Contains("[native] offers wall opened", strOut);
        }
    }
}
