/*
 * Plays Level1, and once Level2 and MainMenu, through the shared command runner, then checks the
 * game's state at set times after the load. Each wait adds to the time since the load, so the
 * assertions follow the timeline above: intro cameras and the drive to the line, the countdown,
 * the race, the finish and the results, then the HUD and the pause menu. SceneTest's constructor
 * clears PlayerPrefs and sets Time.timeScale to 1 before each test. The car, race and camera
 * objects are read through RaceManager.instance, so they are looked up again after every reload.
 */
using ixvitro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level1 through the start: the player's car reaches the start line at about 2.3 s, the race
/// starts at about 10.3 s, BeforeFinish comes at about 20.7 s, Finish at 22.1 s, StopTimer at
/// 22.8 s.
/// </summary>
public class RaceTests : SceneTest
{
    /// <summary>
    /// Read on each use, so after a restart it gives the new scene's manager and not the one a test
    /// held before.
    /// </summary>
    static RaceManager Race => RaceManager.instance;
    static RCC_CarControllerV3 Player => Race.playerCar.GetComponent<RCC_CarControllerV3>();
    static RCC_CarControllerV3 AI => Race.aiCar.GetComponent<RCC_CarControllerV3>();

    [Fact]
    public void IntroPlacesTheCarsDrivesThePlayerToTheLineAndTurnsTheCinematicCameras()
    {
        Run("load Level1");
        Assert.Equal("PlayerCar", Race.playerCar.name);
        Assert.Equal(-2, Race.playerCar.transform.position.x);
        Assert.Equal(2, Race.aiCar.transform.position.x);
        Assert.True(Race.playerCar.transform.position.z < 0.1f);
        Assert.Equal(50, Player.maxspeed);
        Assert.Equal(50, AI.maxspeed);
        Assert.NotNull(Race.playerCar.GetComponent<RCC_AICarController>());
        CameraManager cameras = CameraManager.instance;

        // 2.1 s after the load the first of the three cinematic cameras is on. At 3.1 s the
        // player's car has stopped inside 17.5..22.5 on z, and its AI controller has gone, since
        // the car reached the line at about 2.3 s.
        Run("wait 2.1");
        Assert.Equal("100", Shown(cameras.CinematicCameras));
        Run("wait 1");
        Assert.Equal(0, Player.speed);
        Assert.InRange(Race.playerCar.transform.position.z, 17.5f, 22.5f);
        Assert.Null(Race.playerCar.GetComponent<RCC_AICarController>());
        // The shots change at 4.1 s and 6.1 s. By 8.1 s the race camera has taken over, and the UI
        // panel stays hidden until 10.1 s.
        Run("wait 1");
        Assert.Equal("010", Shown(cameras.CinematicCameras));
        Run("wait 2");
        Assert.Equal("001", Shown(cameras.CinematicCameras));
        Assert.False(cameras.RaceCamera[0].activeSelf);
        Run("wait 2");
        Assert.False(cameras.CinemaCamContainer.activeSelf);
        Assert.True(cameras.RaceCamera[0].activeSelf);
        Assert.False(Race.UIPanel.activeSelf);
        Run("wait 2");
        Assert.True(Race.UIPanel.activeSelf);
    }

    [Fact]
    public void TheRaceCameraTakesOverAfterTheThreeCinematicShotsWhateverTheirLength()
    {
        // LoadLevel is called directly so that changeTime can be set before the first frame. The
        // stub frame loop only calls Start in RunFrame, so the new length is in place before any
        // Start runs. Three shots of 3 s each end well before 12.1 s.
        Application.LoadLevel("Level1");
        CameraManager.instance.changeTime = 3;
        Run("wait 12.1");
        Assert.False(CameraManager.instance.CinemaCamContainer.activeSelf);
        Assert.True(CameraManager.instance.RaceCamera[0].activeSelf);
    }

    [Fact]
    public void CountdownShowsThreeTwoOneThenGivesBothCarsTheirControlAndTopSpeeds()
    {
        // The saved AISpeed becomes the AI car's top speed once the race starts, here 120, while
        // the player's car gets 250.
        PlayerPrefs.SetInt("AISpeed", 120);
        Run("load Level1", "wait 3");
        Assert.Equal("000", Shown(Race.StartCount));
        Assert.False(Player.canControl);
        // The count-up goes 4.5 s "100", 6.5 s "010", 8.5 s "001". At 8.5 s the race has not
        // started and the timer still reads zero.
        Run("wait 1.5");
        Assert.Equal("100", Shown(Race.StartCount));
        Run("wait 2");
        Assert.Equal("010", Shown(Race.StartCount));
        Run("wait 2");
        Assert.Equal("001", Shown(Race.StartCount));
        Assert.False(Race.raceStart);
        Assert.Equal("TIME : 00:00:000", Race.lblTimer.text);

        // 10.5 s is past the start at about 10.3 s. One more second gives about 1.2 s of race, so
        // the seconds field reads 01.
        Run("wait 2");
        Assert.True(Race.raceStart);
        Assert.False(Race.StartCountainer.activeSelf);
        Assert.True(Player.canControl);
        Assert.Equal(250, Player.maxspeed);
        Assert.True(AI.canControl);
        Assert.Equal(120, AI.maxspeed);
        Run("wait 1");
        Assert.Matches(@"^TIME : 00:01:\d+$", Race.lblTimer.text);
        Assert.True(Player.speed > 0 && AI.speed > 0);
    }

    [Fact]
    public void TheCarChosenInTheMenuRacesInPlaceOfTheScenesCar()
    {
        // NextArrow picks Car_1, and Play saves it. Level1 then races an instantiated copy, named
        // with the "(Clone)" suffix, in place of the scene's PlayerCar. The copy takes the
        // player's tag, lane and camera target.
        Run("load MainMenu", "CarSelection.NextArrow", "CarSelection.Play", "load Level1");
        Assert.Equal("Car_1(Clone)", Race.playerCar.name);
        Assert.Null(GameObject.Find("PlayerCar"));
        Assert.Equal("Player", Race.playerCar.tag);
        Assert.Equal(-2, Race.playerCar.transform.position.x);
        Run("wait 11");
        Assert.True(Race.raceStart);
        Assert.True(Player.speed > 0);
        Assert.Same(Race.playerCar.transform, GameObject.Find("CameraTarget").GetComponent<FollowTarget>().target);
    }

    [Fact]
    public void DistancesGrowAndTheCamerasFollowTheLeaderAndTheTopGear()
    {
        PlayerPrefs.SetInt("AISpeed", 120);
        // At 17 s the player, on 250 top speed, leads the AI on 120. The camera target then faces
        // a yaw of 340, and stays 1 ahead of the player's car on z.
        Run("load Level1", "wait 17");
        float player = Race.playerDistance, ai = Race.aiDistance;
        Assert.True(player > ai && ai > 0);
        Transform target = GameObject.Find("CameraTarget").transform;
        Assert.Equal(340, target.eulerAngles.y);
        Run("wait 1");
        Assert.True(Race.playerDistance > player && Race.aiDistance > ai);
        Assert.Equal(Race.playerCar.transform.position.z + 1, target.position.z, 3);
        SmoothFollow chase = CameraManager.instance.RaceCamera[0].GetComponent<SmoothFollow>();
        Assert.Equal(6, chase.distance);
        // At 20.5 s the player's car is in gear 6, and the chase camera has come in from 6 to 3.5.
        Run("wait 2.5");
        Assert.Equal(6, Player.currentGear);
        Assert.Equal(3.5f, chase.distance);
    }

    [Fact]
    public void TheWinnerGetsTheResultsAndTheRewardIsCreditedToTheCoins()
    {
        PlayerPrefs.SetString("_Mode", "QuickRace");
        PlayerPrefs.SetInt("_LevelID", 1);
        PlayerPrefs.SetInt("TotalCoins", 5);
        // 21 s is after BeforeFinish at about 20.7 s, so the finish camera has replaced the race
        // camera. At 22.5 s Finish has passed and the winner is set.
        Run("load Level1", "wait 21");
        CameraManager cameras = CameraManager.instance;
        Assert.True(cameras.FinishCamera.activeSelf);
        Assert.False(cameras.RaceCamera[0].activeSelf);
        Run("wait 1.5");
        Assert.Equal("Player", Race.Winner);
        Assert.False(Race.FinishLine.activeSelf);
        // At 23.5 s the timer has stopped, at about 22.8 s. Race start at about 10.3 s gives
        // roughly 12.5 s, hence more than 12 and the "00:12:" summary.
        Run("wait 1");
        Assert.True(Race.playerTime > 12);
        Assert.False(Player.canControl);
        Assert.False(Race.resultLabel3d.gameObject.activeSelf);
        Run("wait 2");
        Assert.True(Race.resultLabel3d.gameObject.activeSelf);
        Assert.Equal("YOU WIN", Race.resultLabel3d.text);
        Assert.False(Race.EndPanel.activeSelf);

        Run("wait 2");
        Assert.True(Race.EndPanel.activeSelf);
        Assert.False(Race.ingamePanel.activeSelf);
        Assert.Equal("WINNER : YOU", Race.WinnerText.text);
        Assert.Equal("LOSSER : Opponent!", Race.LosserText.text);
        Assert.Matches(@"^RACE REWARD : 0\n \nGOOD SHIFT : 0\n \nPERFECT SHIFT : 0\n \nBONUS : \d\d$", Race.ResultInfo.text);
        Assert.StartsWith("Your Time : 00:12:", Race.SummaryInfo.text);
        Assert.InRange(Race.totalRewards, 10, 49);
        Assert.Equal(Race.totalRewards.ToString(), Race.TotalRewards.text);
        // The reward is added to the 5 coins set before the load. The QuickRace key, for _LevelID
        // 1, is expected to hold 2.
        Assert.Equal(5 + Race.totalRewards, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(2, PlayerPrefs.GetInt("QuickRace"));

        // Once the results are up, the pause button neither opens the pause panel nor stops time.
        Run("UIDisplay.pauseButton");
        Assert.False(Race.PausePanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // PlayerPrefs live for the whole run, so the main menu shows the coin total credited in
        // Level1.
        Run("load MainMenu");
        Assert.Equal((5 + Race.totalRewards).ToString(), Find<Text>("Coins").text);
    }

    [Fact]
    public void AFasterAICarWinsAndTheLateFinishCannotChangeTheWinner()
    {
        // At AISpeed 300 the AI leads by 21.5 s, and the camera target's yaw turns to 20. By 27 s
        // the AI has won. The player finishes later but keeps control, and the winner and texts
        // stay the AI's.
        PlayerPrefs.SetInt("AISpeed", 300);
        Run("load Level1", "wait 21.5");
        Assert.True(Race.aiDistance > Race.playerDistance);
        Assert.Equal(20, GameObject.Find("CameraTarget").transform.eulerAngles.y);
        Run("wait 5.5");
        Assert.Equal("AI", Race.Winner);
        Assert.Equal("YOU LOSE", Race.resultLabel3d.text);
        Assert.True(Player.canControl);
        Assert.InRange(Race.aiTime, 1, Race.playerTime - 0.1f);
        Assert.True(Race.EndPanel.activeSelf);
        Assert.Equal("WINNER : Opponent!", Race.WinnerText.text);
        Assert.Equal("LOSSER : You!", Race.LosserText.text);
    }

    [Fact]
    public void TheHudFollowsThePlayersCarAndFadesIn()
    {
        Run("load Level1");
        UIDisplay display = Find<UIDisplay>("Dashboard");
        // The fade image starts at an alpha of 1.5 and falls to at most 0.05 within 3.2 s.
        Assert.Equal(1.5f, display.img.color.a, 2);
        Assert.False(display.NOSGauge.activeSelf);
        Assert.False(display.turboGauge.activeSelf);
        Run("wait 3.2");
        Assert.InRange(display.img.color.a, 0, 0.05f);

        // At 12.2 s the race is under way. The needles are read back through Quaternion.Euler,
        // which wraps angles into 0..360, so 360 minus the RPM divided by 50, or minus the speed,
        // compares directly. For example, 3000 RPM gives 300.
        Run("wait 9");
        Assert.Equal(Player.engineRPM.ToString("0"), display.RPMLabel.text);
        Assert.Equal(Player.speed.ToString("0") + "\nKMH", display.KMHLabel.text);
        Assert.Equal((Player.currentGear + 1).ToString(), display.GearLabel.text);
        Assert.Equal(360 - Player.engineRPM / 50, display.RPMNeedle.transform.eulerAngles.z, 2);
        Assert.Equal(360 - Player.speed, display.KMHNeedle.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void TheHudShowsMilesReverseNeutralTheCarsExtrasAndTurnsOffWithNoUIType()
    {
        // RCC_Settings.Instance is not reset by SceneTest's constructor, so the finally block puts
        // back KMH and the UI type for later tests.
        try
        {
            // PreviousArrow from Car_0 wraps to Car_2, which has NOS and turbo gauges.
            Run("load MainMenu", "CarSelection.PreviousArrow", "CarSelection.Play", "load Level1", "wait 12");
            UIDisplay display = Find<UIDisplay>("Dashboard");
            Assert.True(display.NOSGauge.activeSelf);
            Assert.True(display.turboGauge.activeSelf);

            // In MPH the label and needle use speed times 0.62. A direction of -1 shows "R", a
            // gear change under way shows "N", and UIType None turns the whole dashboard off.
            RCC_Settings.Instance.units = RCC_Settings.Units.MPH;
            Player.direction = -1;
            Run("wait 0.02");
            Assert.Equal((Player.speed * 0.62f).ToString("0") + "\nMPH", display.KMHLabel.text);
            Assert.Equal(360 - Player.speed * 0.62f, display.KMHNeedle.transform.eulerAngles.z, 2);
            Assert.Equal("R", display.GearLabel.text);
            Player.changingGear = true;
            Run("wait 0.02");
            Assert.Equal("N", display.GearLabel.text);

            RCC_Settings.Instance.uiType = RCC_Settings.UIType.None;
            Run("wait 0.02");
            Assert.False(display.gameObject.activeSelf);
            Assert.False(display.enabled);
        }
        finally
        {
            RCC_Settings.Instance.units = RCC_Settings.Units.KMH;
            RCC_Settings.Instance.uiType = RCC_Settings.UIType.UI;
        }
    }

    [Fact]
    public void ThePauseMenuPausesResumesRestartsAndLeaves()
    {
        Run("load Level1", "wait 12");
        // Output catches what the pause button prints, which should mention an interstitial. With
        // timeScale 0, RunFrame makes deltaTime 0, so a 1 s wait leaves the timer text unchanged.
        Assert.Contains("interstitial", Output("UIDisplay.pauseButton"));
        Assert.True(Race.PausePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        string paused = Race.lblTimer.text;
        Run("wait 1");
        Assert.Equal(paused, Race.lblTimer.text);

        Run("UIDisplay.resumeButton", "wait 1");
        Assert.False(Race.PausePanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(paused, Race.lblTimer.text);

        RaceManager first = Race;
        // Restart reloads index 1 as a new RaceManager and puts timeScale back to 1. nextLevel
        // loads index 2, whose finish line is at z 800. backToMain loads index 0, where the coins
        // read 0 because PlayerPrefs were cleared for this test.
        Run("UIDisplay.pauseButton", "UIDisplay.restartButton", "wait 0.02");
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotSame(first, Race);
        Assert.Equal(1, Time.timeScale);
        Run("UIDisplay.nextLevel", "wait 0.02");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(800, Race.FinishLine.transform.position.z);
        Run("UIDisplay.backToMainButton", "wait 0.02");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal("0", Find<Text>("Coins").text);
    }
}
