/*
 * Runs the store scene against the sample server data. The tests cover categories, paging, images,
 * difficulty and New markers, a failed catalogue load and the one-time ad tip. They wait on the
 * player's text dump, count markers by splitting the dump on them, and read slot state through
 * TestGame.Get.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void CategoriesPagesImagesAndMarkers()
    {
        using (TestGame g = new TestGame("Store"))
        {
            // Split yields one more part than there are matches, so 7 parts means six Hard0
            // markers, one per item on a full first page.
            g.Until(() => g.Show.Split("Sprite (Hard0)").Length == 7);
            string strShow = g.Show;
            Assert.Contains("Page1: label \"1\"", strShow);
            Assert.Contains("Page2: label \"2\"", strShow);
            Assert.Contains("Item0/Sprite (Hard2)", strShow);
            Assert.DoesNotContain("Item1/Sprite (Hard2)", strShow);
            Assert.Contains("Item2/LePoint: label \"30\"", strShow);
            Assert.Contains("Item2/Sprite (New)", strShow);
            Assert.DoesNotContain("Item0/LePoint", strShow);
            Assert.DoesNotContain("Panel/Left", strShow);
            // Showing an item caches its logo under the .mbx name.
            Assert.True(File.Exists(g.m_strCaches + "M1006Logo.mbx"));

            // The second page holds a single item and has no Right arrow. On returning left, the
            // first item's name comes from the cached .mbx rather than the served .png.
            g.Tap("/Panel/Right");
            g.UntilShows("Item0/Name: texture M1007Name.png");
            Assert.Contains("Page1: label \"2\"", g.Show);
            Assert.DoesNotContain("Item1", g.Show);
            Assert.DoesNotContain("Panel/Right", g.Show);
            g.Tap("/Panel/Left");
            g.UntilShows("Item0/Name: texture M1001Name.mbx");

            g.Tap("/Panel/Type4");
            // Type4 narrows the list to three New markers on one page, with no Item3.
            g.Until(() => g.Show.Split("Sprite (New)").Length == 4);
            Assert.Contains("Item2/LePoint: label \"60\"", g.Show);
            Assert.Contains("Page2: label \"1\"", g.Show);
            Assert.DoesNotContain("Item3", g.Show);
        }
    }

    [Fact]
    public void PagingStopsTheSlotsEarlierDownload()
    {
        using (TestGame g = new TestGame())
        {
            g.Install(1007);
            g.Restart("Store");
            g.UntilShows("Page2: label \"2\"");
            g.Tap("/Panel/Right");
            Stopwatch watch = Stopwatch.StartNew();
            // Waits a full second on page two, so that a download begun for this slot on page one
            // would have finished, then expects the slot to still show 1007's installed images.
            g.Until(() => watch.ElapsedMilliseconds > 1000);
            Assert.Contains("Item0/Name: texture M1007Name.mbx", g.Show);
            Assert.Contains("Item0/Logo: texture M1007Logo.mbx", g.Show);
            // With six items a page, the first slot of page two holds index 1 × 6 + 0 = 6.
            Assert.Equal(6, g.Get<StoreGlideItem>("/Panel/StoreGlide/Item0").Index);
        }
    }

    [Fact]
    public void FailedLoadOffersRetryAndCancel()
    {
        using (TestGame g = new TestGame())
        {
            // With the server down, the load dialog appears. Once the server is back, OK retries
            // and the dialog goes away.
            g.StopServer();
            g.Restart("Store");
            g.UntilShows("LoadStore(Clone)/OK: [tap]");
            Assert.Contains("LoadTip: sprite LoadTip2", g.Show);
            g.StartServer();
            g.Tap("/LoadStore(Clone)/OK");
            g.UntilShows("Item0/Name: texture M1001Name.png");
            Assert.DoesNotContain("LoadStore", g.Show);
            Player.Run("escape");
            g.Until(() => Host.LoadedScene == "Menu");

            // Cancel gives up on the load and returns to the menu.
            g.StopServer();
            g.Restart("Store");
            g.UntilShows("LoadStore(Clone)/Cancel: [tap]");
            g.Tap("/LoadStore(Clone)/Cancel");
            g.Until(() => Host.LoadedScene == "Menu");
        }
    }

    [Fact]
    public void AdTipShowsOnceAndHoldsEscape()
    {
        using (TestGame g = new TestGame())
        {
            // Escape on the title opens the store, which shows the ad tip and records the ad name
            // in PlayerPrefs.
            Player.Run("escape");
            g.UntilShows("ServerTip(Clone)/Tip: texture ad.png");
            Assert.Equal("ad.png", PlayerPrefs.GetString("WebService_14_AD", string.Empty));
            // While the tip is up, escape does not leave the store.
            Player.Run("escape");
            g.Frames(2);
            Assert.Equal("Store", Host.LoadedScene);
            g.Tap("/ServerTip(Clone)/Hide");
            g.Tap("/Panel/Back");
            g.Until(() => Host.LoadedScene == "Menu");
            // With the ad name already recorded, entering the store again shows no tip.
            Load.LoadScence(Scence.Store);
            g.UntilShows("Item0/Name");
            Assert.DoesNotContain("ServerTip", g.Show);
        }
    }
}
