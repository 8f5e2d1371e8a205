/*
 * Checks the achievement panel and its detail dialog. Two achievement flags are saved and the menu
 * is restarted. The test then checks the score label, the ten items, and which items look earned.
 * Tapping an earned item opens a dialog and raises the tip count, and tapping the dialog closes
 * it.
 */
using UnityEngine;
using Xunit;

public class AchievementTests
{
    [Fact]
    public void EarnedAreWhiteAndTheDialogOpensAndCloses()
    {
        using (TestGame g = new TestGame())
        {
            ConfDataAchievement cd = new ConfDataAchievement();
            cd.SetBool("Achievement_3", true);
            cd.SetBool("Achievement_9", true);
            // The flags are written before the restart so the Menu scene starts with them earned.
            cd.Write();
            g.Restart("Menu");
            Assert.Contains("Achievement: label \"120\"", g.Show);
            Assert.Equal(10, Host.Scene().FindAll(go => go.name.StartsWith("item")).Count);
            // An earned item's sprite has a full green channel, while an unearned one is dimmed
            // below half.
            Assert.Equal(1f, g.Get<UISprite>("/PanelAchievement/Grid/item3/Sprite").color.g);
            Assert.True(g.Get<UISprite>("/PanelAchievement/Grid/item4/Sprite").color.g < 0.5f);

            g.Tap("/PanelAchievement/Grid/item3");
            // item3 shows the sprite Achievement04, so item and sprite numbers are offset by one.
            Assert.Contains("AchievementDlg(Clone)/Sprite: sprite Achievement04", g.Show);
            Assert.Contains("AchievementDlg(Clone)/Score: label \"20\"", g.Show);
            Assert.Equal(1, Conf.Instance.TipCount);
            g.Tap("/AchievementDlg(Clone)");
            Assert.DoesNotContain("AchievementDlg", g.Show);
            Assert.Equal(0, Conf.Instance.TipCount);
        }
    }
}
