/*
 * Drives the Store scene through its buy dialog for each kind of purchase. Open waits for the
 * store's loading overlay and the chosen slot before tapping it. UntilClosed waits for the dialog
 * to go and checks that no tip is left open. The tests then read the dialog text, the saved
 * LePoint and installs, and the cached files. Some tests change the server's files under
 * g.m_strData and restart the scene so that it reads them again.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BuyTests
{
    private const string Info = "Buy(Clone)/Tip/Info: label \"";

    // Opens the buy dialog of a slot of a category once the slot has loaded.
    private static void Open(TestGame g, int iType, int iSlot)
    {
        // The LoadStore overlay covers the panel while data loads, so category taps are held until
        // it is gone.
        g.Until(() => GameObject.Find(TestGame.R + "/LoadStore(Clone)") == null);
        g.Tap("/Panel/Type" + iType);
        // The category switch reloads the slots, so the test waits both for the overlay to go and
        // for this slot's item to finish its setup.
        g.Until(() => GameObject.Find(TestGame.R + "/LoadStore(Clone)") == null && g.Get<StoreGlidePanel>("/Panel/StoreGlide").m_Items[iSlot].InitSucess);
        g.Tap("/Panel/StoreGlide/Item" + iSlot);
        // Two frames let the dialog build its tip before the text is read.
        g.Frames(2);
    }

    private static void UntilClosed(TestGame g)
    {
        g.Until(() => GameObject.Find(TestGame.R + "/Buy(Clone)") == null);
        // A closed dialog must leave no tip counted, or later dialogs would stack on a stale
        // count.
        Assert.Equal(0, Conf.Instance.TipCount);
    }

    [Fact]
    public void FreeSongInstallsAndAppearsInTheMenu()
    {
        using (TestGame g = new TestGame("Store"))
        {
            // The server's download count for song 1001 may already be nonzero, so the test
            // compares against the value read here.
            int iCount = Server.DownLoads.GetValueOrDefault(1001);
            Open(g, 1, 0);
            Assert.Contains(Info + "确定要安装歌曲吗?\"", g.Show);
            g.Tap("/Buy(Clone)/Tip/OK");
            Assert.Contains("Buy(Clone)/Tip/Progress Bar: slider", g.Show);
            // While the progress slider runs, the OK button is gone, so the install cannot be
            // started twice.
            Assert.DoesNotContain("Buy(Clone)/Tip/OK", g.Show);
            UntilClosed(g);
            Assert.Contains("Item0/Sprite (Install)", g.Show);
            Assert.DoesNotContain("Item0/Sprite (New)", g.Show);
            // A song install leaves the two difficulty sheets, the music, the logo and the name
            // image in the cache.
            foreach (string strFile in new string[] { "M1001_0.xml", "M1001_2.xml", "M1001.mp3", "M1001Logo.mbx", "M1001Name.mbx" })
            {
                Assert.True(File.Exists(g.m_strCaches + strFile), strFile);
            }
            Assert.Equal(iCount + 1, Server.DownLoads[1001]);
            g.Tap("/Panel/Back");
            // Back in the menu, the logo panel shows the installed song's logo texture.
            g.UntilShows("PanelLogo/Logo: texture M1001Logo.mbx");
        }
    }

    [Fact]
    public void LePointSongTakesTheServerPriceAndRefundsAFailedInstall()
    {
        using (TestGame g = new TestGame("Store"))
        {
            Conf.Instance.m_cdGlobal.AddLePoint(100);
            Open(g, 1, 2);
            // The prompt quotes the 100 LePoint held and the 30 that the server prices this song
            // at.
            Assert.Contains(Info + "您有100乐币,安装歌曲需要花费30乐币,确定要安装歌曲吗?\"", g.Show);
            // A corrupt difficulty sheet on the server makes the install fail after the charge, so
            // the test can check the refund.
            File.WriteAllText(g.m_strData + "/Files/M1003_0.xml", "broken");
            g.Tap("/Buy(Clone)/Tip/OK");
            g.UntilShows(Info + "歌曲下载安装失败.\"");
            // The failed install is refunded, leaving the 100 LePoint untouched, and the song is
            // not marked installed.
            Assert.Equal(100, Conf.Instance.m_cdGlobal.GetLePoint());
            Assert.False(Conf.Instance.m_cdStore.IsInstall(1003));

            // The good file is restored and the cached broken copy is deleted, so the retry
            // fetches the sheet again instead of reusing it.
            File.Copy(TestGame.m_strRepo + "/stubs/Server/data/Files/M1003_0.xml", g.m_strData + "/Files/M1003_0.xml", true);
            File.Delete(g.m_strCaches + "M1003_0.xml");
            g.Restart("Store");
            Open(g, 1, 2);
            g.Tap("/Buy(Clone)/Tip/OK");
            UntilClosed(g);
            // 100 minus the 30 price leaves 70.
            Assert.Equal(70, Conf.Instance.m_cdGlobal.GetLePoint());
            Assert.True(Conf.Instance.m_cdStore.IsInstall(1003));
            Assert.DoesNotContain("Item2/LePoint", g.Show);
        }
    }

    [Fact]
    public void ItemIsBoughtWithLePointAndKept()
    {
        using (TestGame g = new TestGame("Store"))
        {
            Conf.Instance.m_cdGlobal.AddLePoint(100);
            Open(g, 4, 0);
            // The prompt quotes the 100 LePoint held and the item's cost of 20.
            Assert.Contains(Info + "您有100乐币,购买此道具需要花费20乐币,确定要购买吗?\"", g.Show);
            g.Tap("/Buy(Clone)/Tip/OK");
            UntilClosed(g);
            Assert.Equal(80, Conf.Instance.m_cdGlobal.GetLePoint());

            g.Restart("Store");
            // After the restart, only the game ad-removal prop bought here is owned, and the other
            // prop is not.
            Assert.True(Conf.Instance.m_cdGlobal.m_PropAdGameDel.IsInstall());
            Assert.False(Conf.Instance.m_cdGlobal.m_PropAdAllDel.IsInstall());
            Open(g, 4, 0);
            Assert.Contains("Item0/Sprite (Install)", g.Show);
            Assert.Contains(Info + "你已经购买过此道具.\"", g.Show);
            // An owned item shows a notice and no OK button, so it cannot be bought twice.
            Assert.DoesNotContain("Buy(Clone)/Tip/OK", g.Show);
        }
    }

    [Fact]
    public void InAppPurchaseIsAnsweredUnpaid()
    {
        using (TestGame g = new TestGame("Store"))
        {
            Open(g, 3, 0);
            Assert.Contains(Info + "确定要购买吗?\"", g.Show);
            // The tap goes through Player.Run, and the next check reads the waiting text before
            // any frames are waited for.
            Player.Run("tap " + TestGame.R + "/Buy(Clone)/Tip/OK");
            Assert.Contains(Info + "正在购买......\"", g.Show);
            // Cancel is hidden while the purchase is pending and comes back once the failure is
            // shown.
            Assert.DoesNotContain("Buy(Clone)/Tip/Cancel", g.Show);
            g.UntilShows(Info + "购买失败！  FailedTransaction\"");
            Assert.Contains("Buy(Clone)/Tip/Cancel", g.Show);
            // A failed in-app purchase grants no LePoint.
            Assert.Equal(0, Conf.Instance.m_cdGlobal.GetLePoint());
        }
    }

    [Fact]
    public void TooNewOrTooFewLePointAndCancelSlidesOut()
    {
        using (TestGame g = new TestGame("Store"))
        {
            Open(g, 2, 0);
            // This song needs a newer game version, so no OK button is offered.
            Assert.Contains(Info + "歌曲需要安装最新版游戏,请升级您的游戏.\"", g.Show);
            Assert.DoesNotContain("Buy(Clone)/Tip/OK", g.Show);
            // Escape with the dialog open must not leave the Store scene.
            Player.Run("escape");
            g.Frames(2);
            Assert.Equal("Store", Host.LoadedScene);
            Transform tip = GameObject.Find(TestGame.R + "/Buy(Clone)/Tip").transform;
            g.Tap("/Buy(Clone)/Tip/Cancel");
            UntilClosed(g);
            // Cancel slides the tip out to x = -854 before the dialog is removed.
            Assert.Equal(-854f, tip.localPosition.x);

            Open(g, 1, 3);
            // The 500 LePoint price exceeds the zero held, so only the shortage notice is shown.
            Assert.Contains(Info + "歌曲安装需要500乐币,您的乐币不足.\"", g.Show);
            Assert.DoesNotContain("Buy(Clone)/Tip/OK", g.Show);
        }
    }

    [Fact]
    public void NewerThirdDifficultyIsFetchedAgain()
    {
        using (TestGame g = new TestGame("Store"))
        {
            Open(g, 1, 0);
            g.Tap("/Buy(Clone)/Tip/OK");
            UntilClosed(g);
            // Raising Conf2Ver in Store.xml and serving a third-difficulty sheet with ConfVer 2
            // makes the installed song show as New again.
            File.WriteAllText(g.m_strData + "/Store.xml", File.ReadAllText(g.m_strData + "/Store.xml").Replace("<Conf2Ver>1</Conf2Ver>", "<Conf2Ver>2</Conf2Ver>"));
            File.WriteAllText(g.m_strData + "/Files/M1001_2.xml", "<Music ID=\"1001\" Hard=\"2\" ConfVer=\"2\" />");
            g.Restart("Store");
            Open(g, 1, 0);
            Assert.Contains("Item0/Sprite (New)", g.Show);
            g.Tap("/Buy(Clone)/Tip/OK");
            UntilClosed(g);
            // Buying again fetches the newer sheet, so difficulty 2 of song 1001 now has ConfVer
            // 2.
            Assert.Equal(2, Conf.Instance.m_MusicConfPool.GetMusicConfItem(1001, 2).ConfVer);
            Assert.DoesNotContain("Item0/Sprite (New)", g.Show);
        }
    }
}
