using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static GameObject Find(string name)
    {
        return Host.Objects.First(go => go.name == name);
    }

    static string[] Shown(params string[] names)
    {
        // Keeps the argument order, so expected arrays list names in the order passed.
        return names.Where(name => Find(name).activeSelf).ToArray();
    }

    [Fact]
    public void MainMenuButtonsLoadShowTheExitDialogQuitAndOpenTheStorePages()
    {
        MainMenu_GC02 menu = (MainMenu_GC02)Scenes.Build("menu");
        Host.RunFrame();

        menu.Play();
        menu.Continue();
        // Play and Continue each load level 1.
        Assert.Equal(2, Host.Log.Count(line => line == "Application.LoadLevel(1)"));

        menu.Exit();
        // Exit shows only the exit dialog and hides the other buttons; ButtonNo restores them.
        Assert.Equal(new[] { "dialogexit" }, Shown("dialogexit", "play", "feedback", "exitbt"));
        Assert.Equal("AdCalling.showAd(exit)", Host.Log.Last());

        menu.ButtonNo();
        Assert.Equal(new[] { "play", "feedback", "exitbt" }, Shown("dialogexit", "play", "feedback", "exitbt"));
        Assert.Contains("AdCallingHelper.HideBigBanner()", Host.Log);
        Assert.Equal("AdsMainManagerController.Load_Banner_Ad()", Host.Log.Last());

        menu.FeedBack();
        Assert.Equal("Application.OpenURL(https://play.google.com/store/apps/details?id=" + AGameUtils.m_appId + ")", Host.Log.Last());
        menu.moreapps();
        Assert.Equal("Application.OpenURL(https://play.google.com/store/apps/developer?id=" + AGameUtils.m_developerName + ")", Host.Log.Last());
        menu.ButtonYes();
        Assert.Equal("Application.Quit()", Host.Log.Last());
        // Seven sounds, one each for Play, Continue, Exit, ButtonNo, FeedBack, moreapps and
        // ButtonYes.
        Assert.Equal(7, Host.Log.Count(line => line == "AudioSource.PlayOneShot(button)"));
    }

    [Fact]
    public void LevelSelectionOpensTheSavedLevelsAndEachButtonLoadsGamePlayOnceTenSecondsLater()
    {
        // A new temporary file keeps saved values from other tests or earlier runs out of this
        // one.
        PlayerPrefs.path = Path.GetTempFileName();
        File.WriteAllText(PlayerPrefs.path, "Tank4=3\n");
        MissionFourSelection missions = (MissionFourSelection)Scenes.Build("missions");
        Host.RunFrame();
        // Each level button is interactable exactly when its first child is inactive; Tank4=3
        // opens levels 1 to 3.
        Assert.All(missions.levelsContent, level => Assert.Equal(level.GetComponent<Button>().interactable, !level.transform.GetChild(0).gameObject.activeSelf));
        Assert.Equal(new[] { "Level1", "Level2", "Level3" }, missions.levelsContent.Where(level => level.GetComponent<Button>().interactable).Select(level => level.name));

        for (int level = 1; level <= 10; level++)
        {
            // Each OnBtnLevelN method is invoked by reflection and sets CurrLevelIndex to 29 + N,
            // so level 1 gives 30 and level 10 gives 39.
            typeof(MissionFourSelection).GetMethod("OnBtnLevel" + level).Invoke(missions, null);
            Assert.Equal(29 + level, GlobalScripts.CurrLevelIndex);
        }

        Assert.Equal(new[] { "loading" }, Shown("loading", "back", "backBtn"));
        Assert.Equal(10, Host.Log.Count(line => line == "AudioSource.PlayOneShot(button)"));
        // Each of the ten presses schedules one GamePlay load 10 s later: none by 9.9 s, all ten
        // by 10.1 s.
        Host.Run(9.9f);
        Assert.DoesNotContain("SceneManager.LoadScene(GamePlay)", Host.Log);
        Host.Run(0.2f);
        Assert.Equal(10, Host.Log.Count(line => line == "SceneManager.LoadScene(GamePlay)"));

        missions.OnBtnBack();
        Assert.Equal("Application.LoadLevel(0)", Host.Log.Last());
    }

    [Theory]
    [InlineData("", 1)]
    [InlineData("Tank4=0", 1)]
    [InlineData("Tank4=15", 10)]
    public void SavedProgressIsKeptWithinOneToTen(string saved, int opened)
    {
        PlayerPrefs.path = Path.GetTempFileName();
        File.WriteAllText(PlayerPrefs.path, saved);
        MissionFourSelection missions = (MissionFourSelection)Scenes.Build("missions");
        Host.RunFrame();
        Assert.Equal(opened, PlayerPrefs.GetInt("Tank4"));
        Assert.Equal(opened, missions.levelsContent.Count(level => level.GetComponent<Button>().interactable));
    }
}
