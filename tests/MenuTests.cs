/*
 * Drives the menu scenes through the GameTest host: it taps UI objects by scene path, advances
 * frames and checks the loaded scene, dialogue texts, opened URLs and saved preferences. Tests
 * that read the map or its dialogues first record progress with Progress and then call LoadMap, so
 * what the map shows reflects that saved state. Tests are grouped by their J prefix.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void J1_ScenesFollowTheButtons()
    {
        Tap("Canvas/Play", 60);
        Assert.Equal("Map", Scene);
        Tap("Canvas/Back", 60);
        Assert.Equal("MainMenu", Scene);
        Tap("Canvas/Play", 60);
        Tap("Canvas/Board/Buttons/Choose", 60);
        Assert.Equal("Garage", Scene);
        Tap("Canvas/Header/Back", 60);
        Assert.Equal("Map", Scene);
    }

    [Fact]
    public void J1_FadeLoadsOnlyWhenItsClipEnds()
    {
        // Clicks Play through the host rather than with Tap. The scene must still be MainMenu 20
        // frames later and Map only after 40, so the load waits for the fade rather than happening
        // on the click.
        Host.Click(Get<UnityEngine.UI.Button>("Canvas/Play"));
        Frames(20);
        Assert.Equal("MainMenu", Scene);
        Frames(20);
        Assert.Equal("Map", Scene);
    }

    [Fact]
    public void J2_SettingsToggleAndSurviveARestart()
    {
        // The test treats an absent "GUI:" in ScreenText as the frame-rate readout being off and
        // "fps)" as it being on.
        Tap("Canvas/Settings");
        Assert.Equal("ON", Text("Canvas/SettingsDialogue/Sound/On"));
        Assert.DoesNotContain("GUI:", ScreenText);
        Tap("Canvas/SettingsDialogue/Sound", 2);
        Tap("Canvas/SettingsDialogue/Music", 2);
        Tap("Canvas/SettingsDialogue/Fps", 2);
        Assert.Contains("fps)", ScreenText);
        // Switching music off must stop the theme source at once, not on the next scene.
        Assert.False(UISoundEffectController.instance.themeSource.isPlaying);

        // After Restart the three toggles read OFF, OFF, ON, so the settings must be stored in
        // preferences and not only in memory.
        Restart();
        Tap("Canvas/Settings");
        Assert.Equal("OFF", Text("Canvas/SettingsDialogue/Sound/Off"));
        Assert.Equal("OFF", Text("Canvas/SettingsDialogue/Music/Off"));
        Assert.Equal("ON", Text("Canvas/SettingsDialogue/Fps/On"));
        Assert.Contains("fps)", ScreenText);
        Tap("Canvas/SettingsDialogue/Fps", 2);
        Assert.DoesNotContain("GUI:", ScreenText);

        Tap("Canvas/SettingsDialogue/Privacy");
        // Single() fails if Privacy opened no URL or more than one.
        Assert.StartsWith("http", Host.openedUrls.Single());
        Tap("Canvas/SettingsDialogue/Credits");
        Assert.Equal("VERSION: " + Application.version, Text("Canvas/CreditsDialogue/Version"));
    }

    [Fact]
    public void J3_RateYesThenYesOpensTheStoreAndStopsAsking()
    {
        // Five completed missions is the lowest count at which the rate prompt appears, per the
        // threshold rows below.
        Progress(5);
        LoadMap();
        string prompt = Text("Canvas/RateDialogue/Question");
        Assert.NotEqual("", prompt);
        Tap("Canvas/RateDialogue/Yes");
        // The first Yes must replace the question with a second one, and only the second Yes opens
        // the store and stores rate state 3.
        Assert.NotEqual(prompt, Text("Canvas/RateDialogue/Question"));
        Tap("Canvas/RateDialogue/Yes");
        Assert.StartsWith("market://", Host.openedUrls.Single());
        Assert.Equal(3, GamePreferences.preferences.GetGameRateState());
        LoadMap();
        Assert.Equal("", Text("Canvas/RateDialogue/Question"));
    }

    [Fact]
    public void J3_RateNoAsksForFeedbackWhoseYesOpensMail()
    {
        Progress(5);
        LoadMap();
        Tap("Canvas/RateDialogue/No");
        Tap("Canvas/RateDialogue/Yes");
        Assert.StartsWith("mailto:", Host.openedUrls.Single());
    }

    [Theory]
    [InlineData(0, 4, 0, false)] // below five missions: not asked
    [InlineData(0, 5, 1, true)]  // a "no" raises the state by one
    [InlineData(1, 9, 1, false)] // the second prompt waits for ten missions
    [InlineData(3, 10, 3, false)] // rated: never again
    public void J3_RatePromptThresholdsAndStates(int state, int missions, int stateAfterNo, bool asked)
    {
        // For five or more missions the count is split into 5 and the rest. For example, 9 gives
        // {5, 4} and 4 gives {4}.
        Progress(missions >= 5 ? new[] { 5, missions - 5 } : new[] { missions });
        GamePreferences.preferences.SetGameRateState(state);
        LoadMap();
        // An empty Question text counts as no prompt.
        Assert.Equal(asked, Text("Canvas/RateDialogue/Question") != "");
        if (!asked) return;
        // Two No taps answer the rating question and then the follow-up, which the previous test
        // shows is the feedback question. Row (0, 5) expects state 0 to become 1.
        Tap("Canvas/RateDialogue/No");
        Tap("Canvas/RateDialogue/No");
        Assert.Equal(stateAfterNo, GamePreferences.preferences.GetGameRateState());
    }

    [Fact]
    public void J4_BoardShowsThePickedStationAndChooseSelectsIt()
    {
        // The map should report 7 available missions and mark station 3 as New.
        Progress(5, 3);
        LoadMap();
        Assert.Equal("7 MISSIONS AVAILABLE", Text("Canvas/InfoBox/Text"));
        Assert.NotNull(Host.Find("Canvas/Map/Station3/New"));

        // Picking station 2 should show mission 4 as current, with mission 3 completed and mission
        // 5 locked.
        Tap("Canvas/Map/Station2/Station");
        Assert.Equal("STATION 2", Text("Canvas/Board/Title"));
        Assert.Equal("MISSION 4", Text("Canvas/Board/Description/Mission/Title"));
        Assert.Equal("DESTROY\n4 OBSTACLES\nAND FINISH WITHIN\n1M 15S", Text("Canvas/Board/Description/Mission/Text"));
        Assert.NotNull(Host.Find("Canvas/Board/Indicators/Mission3/Completed"));
        Assert.NotNull(Host.Find("Canvas/Board/Indicators/Mission4/Current"));
        Assert.NotNull(Host.Find("Canvas/Board/Indicators/Mission5/Locked"));

        Tap("Canvas/Board/Buttons/Choose", 60);
        Assert.Equal("Garage", Scene);
        // Compares station, mission and payout in one tuple, so any mismatch reports all three
        // values.
        Assert.Equal((2, 4, 650), (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION, StationManager.selectedMission.payout));
    }

    [Fact]
    public void J4_MissionTextsOfEachType()
    {
        // Progress(2), (1) and (0) each change the current mission, and the reload shows its
        // type's text: finish in seconds, destroy obstacles, then cross the line.
        Progress(2);
        LoadMap();
        Assert.Equal("FINISH\nIN LESS THAN\n45S", Text("Canvas/Board/Description/Mission/Text"));
        Progress(1);
        LoadMap();
        Assert.Equal("DESTROY\n3\nOBSTACLES\nAND FINISH", Text("Canvas/Board/Description/Mission/Text"));
        Progress(0);
        LoadMap();
        Assert.Equal("CROSS THE\nFINISH\nLINE", Text("Canvas/Board/Description/Mission/Text"));
    }

    [Fact]
    public void J4_FreeRunPaysHalfOfTheFirstMission()
    {
        Progress(5);
        LoadMap();
        // With the station's five missions done there is no Choose button. The completed station's
        // board offers FreeRun instead, which selects mission 6 with payout 100.
        Assert.Null(Host.Find("Canvas/Board/Buttons/Choose"));
        Tap("Canvas/Map/Station1/CurrentCompleted");
        Tap("Canvas/Board/Buttons/FreeRun", 60);
        Assert.Equal((1, 6, 100), (StationManager.SELECTED_STATION, StationManager.SELECTED_MISSION, StationManager.selectedMission.payout));
    }

    [Fact]
    public void J5_StationRewardShowsOnceAndCreditsItsGems()
    {
        Progress(5);
        // The gems are credited during LoadMap, before Close is tapped. The second LoadMap shows
        // no dialogue and leaves the total at 25, so the reward is paid only once.
        GamePreferences.preferences.SetStationRewardToBeClaimed();
        LoadMap();
        Assert.Equal("+25", Text("Canvas/RewardDialogue/Reward"));
        Assert.Equal(25, GamePreferences.preferences.GetGemsEarned());
        Tap("Canvas/RewardDialogue/Close");
        Assert.Null(Host.Find("Canvas/RewardDialogue"));
        LoadMap();
        Assert.Null(Host.Find("Canvas/RewardDialogue"));
        Assert.Equal(25, GamePreferences.preferences.GetGemsEarned());
    }
}
