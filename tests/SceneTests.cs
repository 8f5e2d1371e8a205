/*
 * Each test starts a TestGame, then either calls a component directly or restarts a scene, and
 * asserts on the labels, transforms and clone counts that result.
 */
using UnityEngine;
using Xunit;

// AddScore, Splash and ConfScreen, which no scene here reaches.
public class SceneTests
{
    [Fact]
    public void AddScoreFloatsUpFadesAndGoes()
    {
        using (TestGame g = new TestGame())
        {
            GameObject go = new GameObject("Score");
            UILabel label = go.AddComponent<UILabel>();
            // Move(12, false) writes the amount with an explicit plus sign and starts the label 46
            // wide.
            go.AddComponent<AddScore>().Move(12, false);
            Assert.Equal("+12", label.text);
            Assert.Equal(46f, go.transform.localScale.x);
            // Runs frames until the object is destroyed; the asserts after this read the values it
            // ended on: 45 up, height 32.8 × 1.4 and alpha 0.2.
            g.Until(() => !go);
            Assert.Equal(45f, go.transform.localPosition.y);
            Assert.Equal(32.8f * 1.4f, go.transform.localScale.y, 3);
            Assert.Equal(0.2f, label.color.a, 3);

            go = new GameObject("Score");
            label = go.AddComponent<UILabel>();
            go.AddComponent<AddScore>().Move(-3, true);
            Assert.Equal("-3", label.text);
            // 64.4 is 46 × 1.4: with the flag set, the label starts 1.4 times wider, the same
            // factor seen in the final height above.
            Assert.Equal(64.4f, go.transform.localScale.x);
        }
    }

    [Fact]
    public void SplashFinishedRunsTheTitle()
    {
        using (TestGame g = new TestGame())
        {
            new GameObject("Splash").AddComponent<Splash>().OnSplashFinished();
            // The finish handler is expected to leave 24 box clones, twice the 12 the title shows
            // when started directly.
            Assert.Equal(24, Host.Scene().FindAll(go => go.name == "Box(Clone)").Count);
        }
    }

    [Fact]
    public void CameraFollowsScreenSizeOrSavedSize()
    {
        using (TestGame g = new TestGame())
        {
            Screen.width = 1024;
            Screen.height = 552;
            g.Restart("Title");
            Assert.Equal(230f, Camera.main.orthographicSize);
            Assert.Equal(-10f, Camera.main.transform.localPosition.y);
            Screen.width = 960;
            Screen.height = 640;

            // Saved values win over the screen size. The size is stored as an int and the height
            // offset as a string, so each key must be written with the matching setter.
            PlayerPrefs.SetInt("Global_OrthographicSize", 222);
            PlayerPrefs.SetString("Global_OrthographicY", "4");
            g.Restart("Menu");
            Assert.Equal(222f, Camera.main.orthographicSize);
            Assert.Equal(4f, Camera.main.transform.localPosition.y);
        }
    }
}
