/*
 * Drives the game through text lines handed to Game.Run: "wait N" lines advance game time and
 * "Class.Method args" lines call a menu or gameplay handler. Each test then checks the active
 * scene, which GameObjects Find can see, UI text, slider and sprite values, PlayerPrefs, and the
 * console output, where ad and URL calls appear as "Ads: ..." and "Open URL: ..." lines. The
 * constructor resets the shared globals, captures the console and starts the game, so every fact
 * begins from the same state. Menu and Press prefix a handler class name, and Play waits out
 * loading, starts a scene and waits for it to load.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example's scenes with the console's presses and waits; the engine's state
// is static, so each test starts clean at scene 0.
public class GameTests
{
    /// <summary>
    /// Collects everything written to the console after the constructor redirects it, so tests can
    /// check ad calls by substring; a test that restarts the game can clear it to see only the new
    /// run.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each fact, so this reset runs before every test. Prefs, time
    /// scale, audio and the arena flag are cleared before Game.Start, so the new game reads clean
    /// values and its output is already captured.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        AudioListener.pause = false;
        // A static flag the later Arena test expects to be true after playing "Arena 3"; without
        // this reset it would carry into the next test.
        TCS_MenuHandlerMainMenu.arena3Level = false;
        Console.SetOut(output);
        Game.Start();
    }

    static void Run(params string[] lines) => Array.ForEach(lines, Game.Run);
    /// <summary>
    /// For example, Menu("SelectScene Town") sends "TCS_MenuHandlerMainMenu.SelectScene Town".
    /// </summary>
    static void Menu(params string[] presses) => Run(presses.Select(p => "TCS_MenuHandlerMainMenu." + p).ToArray());
    static void Press(params string[] presses) => Run(presses.Select(p => "TCS_MenuHandlerGameplay." + p).ToArray());
    /// <summary>
    /// The menu presses run before the scene is chosen, so Play("Town", "negativeCarIndex",
    /// "SelectCar") picks the helicopter first and then starts Town.
    /// </summary>
    static void Play(string scene, params string[] menuPresses)
    {
        // 6.1 s passes the 6 s loading scene that the loading test checks, and 7.1 s passes the 7
        // s delay that the level start test checks.
        Run("wait 6.1");
        Menu(menuPresses.Append("SelectScene " + scene).Append("StartScene").ToArray());
        Run("wait 7.1");
    }

    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// GameObject.Find returns only active objects, and a missing object converts to false, so this
    /// is a visibility check.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name);
    /// <summary>
    /// Text, Bar and Sprite throw if the object is not active or lacks the component, which fails
    /// the test at that point.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static float Bar(string name) => GameObject.Find(name).GetComponent<Slider>().value;
    static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;
    /// <summary>
    /// Looks the object up by exact name in Engine.objects instead of Find, and First throws if no
    /// name matches.
    /// </summary>
    static bool Flag(string name, string flag) => Engine.objects.First(g => g.name == name).GetComponent<Animator>().GetBool(flag);
    static TCS_PlayerHandler Player => Object.FindObjectOfType<TCS_PlayerHandler>();

    [Fact]
    public void Loading_ShowsItsAdAt4sAndTheMainMenuAt6s_OrOnlyWaits2sWithoutAds()
    {
        // The ad must fire between 3.9 s and 4.1 s, and the main menu must appear between 6.0 s
        // and 6.2 s.
        Run("wait 3.9");
        Assert.DoesNotContain("ShowGameLoadingAds", output.ToString());
        Run("wait 0.2");
        Assert.Contains("Ads: ShowGameLoadingAds", output.ToString());
        Run("wait 1.8");
        Assert.Equal("Loading", Scene);
        Run("wait 0.2");
        Assert.Equal("MainMenu", Scene);

        // With Removeads set, the game restarts without a reset. Loading must then end between 1.9
        // s and 2.1 s and print no ad load or ad show line.
        PlayerPrefs.SetInt("Removeads", 1);
        output.GetStringBuilder().Clear();
        Game.Start();
        Run("wait 1.9");
        Assert.Equal("Loading", Scene);
        Run("wait 0.2");
        Assert.Equal("MainMenu", Scene);
        Assert.DoesNotContain("Ads: Load", output.ToString());
        Assert.DoesNotContain("ShowGameLoadingAds", output.ToString());
    }

    [Fact]
    public void MainMenu_PanelsOpenAndCloseEachOther()
    {
        Run("wait 6.1");
        Menu("OptionsMenu");
        Assert.True(Shown("optionsMenu"));
        Menu("GraphicsMenu");
        Assert.True(Shown("graphicsMenu"));
        Assert.False(Shown("optionsMenu"));
        Menu("OptionsMenu");
        Assert.False(Shown("graphicsMenu"));
        Menu("EnableMenu gameTypeMenu");
        Assert.True(Shown("gameTypeMenu"));
        Assert.False(Shown("optionsMenu") || Shown("entranceMenu"));
        // The back press with the exit panel open is expected to log both the quit ad and the
        // "BackPress1" ad.
        Menu("exitMenuFuncation", "DisableBackground", "back");
        Assert.True(Shown("exitMenu"));
        Assert.False(Shown("backgroundMenu"));
        Assert.Contains("Ads: ShowLevelPauseCompleteQuitAds Quit", output.ToString());
        Assert.Contains("Ads: BackPress1", output.ToString());
        Menu("exitMenuFuncation", "EnableBackground");
        Assert.False(Shown("exitMenu"));
        Assert.True(Shown("backgroundMenu"));
    }

    [Fact]
    public void Sound_IsSavedAndAGameStartsWithIt()
    {
        // Toggling sound in the main menu stores PlayerVolume 1, which the game starts muted; the
        // gameplay toggle then restores 0 and full volume.
        Play("Town", "EnableSound");
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerVolume"));
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("soundsOFFSprite", Sprite("soundSprite"));
        Press("EnableSound");
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerVolume"));
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("soundsONSprite", Sprite("soundSprite"));
    }

    [Fact]
    public void Graphics_SetsTheQualityLevel()
    {
        Run("wait 6.1");
        Menu("HighGraphics");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Menu("MedGraphics");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Menu("LowGraphics");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void Showroom_BrowsesCarsAndShowsWhatEachAllows()
    {
        Run("wait 6.1");
        Menu("ShowroomMenu");
        Assert.True(Shown("showroom") && Shown("showroomCamera") && Shown("Car(Clone)") && Shown("selectButton"));
        // The showroom copy of the car is for display only and must not take driving input.
        Assert.False(GameObject.Find("Car(Clone)").GetComponent<RCC_CarControllerV3>().canControl);
        // Index 1 is the unowned Sports car, so the select button hides, the buy button appears
        // and the price reads 1000.
        Menu("positiveCarIndex");
        Assert.False(Shown("Car(Clone)") || Shown("selectButton"));
        Assert.True(Shown("Sports(Clone)") && Shown("buyThisVehicle"));
        Assert.Equal("1000", Text("priceText"));
        Menu("ShowroomMenu");
        Assert.False(Shown("showroom") || Shown("showroomCamera"));
    }

    // Car 0, sold 1000, sold 3000 (not for the arena), and an unlocked helicopter for free roam only.
    [Fact]
    public void Showroom_WrapsAtBothEndsAndKeepsCarsToTheirModes()
    {
        // Marks index 2 as owned before the game starts. Trace: index 0 wraps back to the
        // helicopter (3), then forward to 0. Mode 2 blocks the helicopter. Mode 7 blocks the owned
        // truck without offering it for sale. Mode 1 selects the truck and blocks the helicopter.
        // Mode 0 offers Sports (1) for sale.
        PlayerPrefs.SetInt("OwnedCarIndex2", 1);
        Run("wait 6.1");
        Menu("ShowroomMenu", "negativeCarIndex");
        Assert.True(Shown("Helicopter(Clone)") && Shown("selectButton"));
        Menu("positiveCarIndex");
        Assert.True(Shown("Car(Clone)"));
        Menu("SelectMode 2", "negativeCarIndex");
        Assert.True(Shown("cantSelectThisVehicle"));
        Assert.False(Shown("selectButton"));
        Menu("SelectMode 7", "negativeCarIndex");
        Assert.True(Shown("Truck(Clone)") && Shown("cantSelectThisVehicle"));
        Assert.False(Shown("buyThisVehicle"));
        Menu("SelectMode 1");
        Menu("negativeCarIndex", "positiveCarIndex");
        Assert.True(Shown("selectButton"));
        Menu("positiveCarIndex");
        Assert.True(Shown("Helicopter(Clone)") && Shown("cantSelectThisVehicle"));
        Menu("SelectMode 0", "negativeCarIndex", "negativeCarIndex");
        Assert.True(Shown("Sports(Clone)") && Shown("buyThisVehicle"));
        Assert.False(Shown("selectButton") || Shown("cantSelectThisVehicle"));
    }

    [Fact]
    public void Buying_TakesThePrice_OrShowsTheShortfallAndChangesNothing()
    {
        Run("wait 6.1");
        // With 0 coins the 1000 price fails, the error shows the full shortfall and nothing is
        // saved.
        Menu("ShowroomMenu", "positiveCarIndex", "BuyVehicle");
        Assert.True(Shown("errorPanel"));
        Assert.Contains("earn 1000 tokens", Text("errorText"));
        Assert.False(PlayerPrefs.HasKey("OwnedCarIndex1"));
        // The reward adds 1500, so buying at 1000 leaves 500. The next car costs 3000, so the
        // error asks for 2500 and coins and ownership stay unchanged.
        Menu("EarnVirtualItem true", "BuyVehicle");
        Assert.Equal("500", Text("coinsText"));
        Assert.True(PlayerPrefs.HasKey("OwnedCarIndex1"));
        Assert.True(Shown("selectButton"));
        Assert.False(Shown("buyThisVehicle"));
        Menu("positiveCarIndex", "BuyVehicle");
        Assert.Contains("earn 2500 tokens", Text("errorText"));
        Assert.Equal(500, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.False(PlayerPrefs.HasKey("OwnedCarIndex2"));
    }

    [Fact]
    public void StartingALevel_ShowsTheAdsAndLoadsTheSceneAfter7s()
    {
        Run("wait 6.1");
        // Stepping back from index 0 wraps to the helicopter, which is why SelectedVehicleIndex is
        // 3.
        Menu("ShowroomMenu", "negativeCarIndex", "SelectCar", "SelectMode 0", "SelectScene Town", "StartScene");
        Assert.Contains("Ads: HideAdmobSmallBannerAtTopLeft\nAds: ShowAdmobLargeBannerAtBottomLeft\nAds: ShowAdmobLargeBannerAtBottomRight", output.ToString());
        Assert.Equal(3, PlayerPrefs.GetInt("SelectedVehicleIndex"));
        // The interstitial fires about 2 s after StartScene, and the scene changes between 6.8 s
        // and 7.0 s after the next check.
        Run("wait 1.9");
        Assert.DoesNotContain("ShowFacebookInterstitial", output.ToString());
        Run("wait 0.2");
        Assert.Contains("Ads: ShowFacebookInterstitial", output.ToString());
        Run("wait 4.8");
        Assert.Equal("MainMenu", Scene);
        Run("wait 0.2");
        Assert.Equal("Town", Scene);
        Assert.True(Shown("Helicopter(Clone)"));
        Assert.False(TCS_MenuHandlerMainMenu.arena3Level);
    }

    [Fact]
    public void Coins_ShowTheSavedCoinsAndARewardedVideoAdds1500()
    {
        Run("wait 6.1");
        PlayerPrefs.SetInt("PlayerCoins", 20);
        // "false" only refreshes the label from the saved 20, and "true" adds 1500, giving 1520.
        Menu("EarnVirtualItem false");
        Assert.Equal("20", Text("coinsText"));
        Menu("EarnVirtualItem true");
        Assert.Equal("1520", Text("coinsText"));
    }

    [Fact]
    public void ExitRateUsAndMoreGames()
    {
        Run("wait 6.1");
        Menu("rateus", "moregames");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.example.carsgame", output.ToString());
        Assert.Contains("Open URL: https://play.google.com/store/apps/developer?id=Example+Studio", output.ToString());
        Menu("Exit");
        Assert.True(Engine.quit);
        // Engine.quit is static, so it is cleared here to keep it from leaking into later tests.
        Engine.quit = false;
    }

    [Fact]
    public void FreeRoam_PutsTheCameraOnTheCarAndCountsThePlay()
    {
        // Turning lens flares off must remove the light's flare and disable the camera's
        // FlareLayer once the level loads.
        PlayerPrefs.SetInt("LensFlares", 0);
        Play("Town_Night");
        Assert.Equal(new Vector3(0, 2, -6), GameObject.Find("vehicleCamera").transform.position);
        Assert.Equal(1, PlayerPrefs.GetInt("FreeRoamPlays"));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalPlays"));
        Assert.Null(Object.FindObjectOfType<Light>().flare);
        Assert.False(GameObject.Find("vehicleCamera").GetComponent<FlareLayer>().enabled);
        // Gameplay runs at the time scale from TCS_Properties, not the 1 set in the constructor.
        Assert.Equal(TCS_Properties.Instance.timeScale, Time.timeScale);
    }

    [Fact]
    public void Highway_HUDShowsEnergyNoSCoinsAndOverspeed()
    {
        Play("Town_Highway");
        // After 2 s of driving, energy has drained to about 0.979 while NoS stays full and the
        // overspeed bar is counting coins.
        Run("wait 2");
        Assert.NotNull(Object.FindObjectOfType<Light>().flare);
        Assert.Equal(0.979f, Bar("totalEnergyBar"), 2);
        Assert.Equal(1, Bar("nosBar"));
        Assert.Equal(Player.totalCoins.ToString(), Text("totalPointsLabel"));
        Assert.True(Flag("overSpeedBarAnimator", "BarEnabled"));
        int overSpeedCoins = int.Parse(Text("overSpeedBarText"));
        Assert.InRange(overSpeedCoins, 19, 21);
        int coins = Player.totalCoins;
        // Stopping the car ends overspeed within 0.1 s and banks the bar's coins into the total.
        Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Run("wait 0.1");
        Assert.False(Flag("overSpeedBarAnimator", "BarEnabled"));
        Assert.Equal((coins + overSpeedCoins).ToString(), Text("totalPointsLabel"));
    }

    [Fact]
    public void Helicopter_HasNoNoSAndShowsTheTiltHint()
    {
        Play("Town", "negativeCarIndex", "SelectCar");
        // The helicopter starts with an empty NoS bar.
        Assert.Equal(0, Bar("nosBar"));
        Assert.True(Shown("tiltInfo"));
        Assert.False(Shown("platform02"));
    }

    [Fact]
    public void GameOver_OnTheHighway_ContinueIn6sOrTheGameOverPanel()
    {
        PlayerPrefs.SetInt("PlayerCoins", 100);
        Play("Town_Highway");
        // Draining the energy on the highway offers a rewarded continue instead of ending the run
        // at once.
        Run("wait 100");
        Assert.True(Shown("rewardedPanel"));
        Run("TCS_GameplayHandler.ContinueToGame", "wait 7");
        Assert.False(Shown("gameOverPanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.93f, Bar("totalEnergyBar"), 2);
        // After continuing, the run stays alive through 98.9 s and ends by 99.1 s, switching to
        // the game over canvas with time stopped.
        Run("wait 93", "wait 5.9");
        Assert.True(Shown("gameplayCanvas"));
        Run("wait 0.2");
        Assert.False(Shown("gameplayCanvas"));
        Assert.True(Shown("gameoverCanvas") && Shown("gameOverPanel"));
        Assert.Equal("Out Of Battery", Text("titleLabel"));
        int coins = Player.totalCoins;
        Assert.Equal(coins.ToString(), Text("coinsLabel"));
        Assert.Contains("Ads: ShowLevelPauseCompleteQuitAds levelFailed", output.ToString());
        Assert.Equal(0, Time.timeScale);
        // After a further 10 s the run's coins are added to the saved 100, and the main menu later
        // shows the same sum.
        Run("wait 10");
        Assert.Equal(100 + coins, PlayerPrefs.GetInt("PlayerCoins"));
        Press("MainMenu");
        Run("wait 6.1");
        Assert.Equal((100 + coins).ToString(), Text("coinsText"));
    }

    [Fact]
    public void GameOver_InFreeRoam_ShowsThePanelAtOnce()
    {
        Play("Town");
        // Free roam has no continue offer, so the game over panel appears directly.
        Run("wait 100");
        Assert.False(Shown("rewardedPanel") || Shown("gameoverCanvas"));
        Assert.True(Shown("gameOverPanel"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseMenu_StopsTimeAndResumesAtTheSettingsTimeScale()
    {
        Play("Town");
        Press("OptionsMenu");
        Assert.True(Shown("optionsMenu") && AudioListener.pause);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Ads: ShowLevelPauseCompleteQuitAds Pause", output.ToString());
        // With time scale 0, energy must not change over a 1 s wait.
        float energy = Player.totalEnergy;
        Run("wait 1");
        Assert.Equal(energy, Player.totalEnergy);
        Press("OptionsMenu");
        Assert.False(Shown("optionsMenu") || AudioListener.pause);
        Assert.Equal(TCS_Properties.Instance.timeScale, Time.timeScale);
        // Leaving to the main menu from the pause menu must also unpause audio.
        Press("OptionsMenu", "MainMenu");
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void ResetRestartAndBackToTheMainMenu()
    {
        Play("Town_Highway");
        Press("ResetCar");
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Equal(Vector3.zero, Player.GetComponent<Rigidbody>().velocity);
        // Restarting counts a second highway play and a second total play.
        Press("RestartScene");
        Run("wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("TotalHighwayPlays"));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalPlays"));
        Press("MainMenu");
        Assert.Equal("Loading", Scene);
        // Returning to the main menu goes through the Loading scene, and the last console line
        // must hide the top banner.
        Assert.EndsWith("Ads: HideAdmobSmallBannerAtTopLeft\n", output.ToString());
    }

    /// <summary>
    /// Any object whose name starts with "AI " counts as an AI car.
    /// </summary>
    static GameObject[] AICars => Engine.objects.Where(g => g.name.StartsWith("AI ")).ToArray();
    /// <summary>
    /// True when no AI car can be controlled, which also holds when no AI cars exist.
    /// </summary>
    static bool Frozen => AICars.All(ai => !ai.GetComponent<RCC_CarControllerV3>().canControl);

    [Fact]
    public void Arena_CountsDownThenWinsWhenEveryAICarIsOut()
    {
        Play("Arena");
        Assert.Equal(1, PlayerPrefs.GetInt("TotalArenaPlays"));
        // The arena spawns AI cars at three different z positions, frozen behind the intro camera.
        Assert.Equal(3, AICars.Select(ai => ai.transform.position.z).Distinct().Count());
        Assert.True(Frozen && Shown("introCamera"));
        // The countdown lasts 5 s: the cars are still frozen at 4.8 s and free by 5.0 s.
        Run("wait 4.8");
        Assert.True(Frozen);
        Run("wait 0.2");
        Assert.False(Frozen || Shown("introCamera"));
        Assert.True(Shown("vehicleCamera") && Shown("gameplayCanvas"));
        Assert.False(Shown("skipUIButton"));
        // Dropping a car to y -10 counts it as out. Two out leaves "2/3", and the third out
        // triggers the win platform and win camera.
        AICars[0].transform.position = AICars[1].transform.position = new Vector3(0, -10, 0);
        Run("wait 1");
        Assert.Equal("2/3", Text("enemiesLeftLabel"));
        Assert.False(Flag("platform", "PlatformEngaged"));
        AICars[2].transform.position = new Vector3(0, -10, 0);
        Run("wait 0.1");
        Assert.True(Flag("platform", "PlatformEngaged") && Flag("introCamera", "Win"));
        // The player is kinematic while the win platform is engaged and is freed with the normal
        // camera by 3.5 s later.
        Assert.True(Player.GetComponent<Rigidbody>().isKinematic);
        Run("wait 3.5");
        Assert.False(Player.GetComponent<Rigidbody>().isKinematic || Shown("introCamera"));
        Assert.True(Shown("vehicleCamera"));
        // changeCam toggles between cam1 and cam2 on each call.
        Run("TCS_ArenaHandler.changeCam");
        Assert.True(Shown("cam2"));
        Assert.False(Shown("cam1"));
        Run("TCS_ArenaHandler.changeCam");
        Assert.True(Shown("cam1"));
    }

    [Fact]
    public void Arena_SkipIntroAndArena3FreeTheAICarsAtOnce()
    {
        // Arena 3 sets the static flag and starts with the AI free, no intro camera and no skip
        // button.
        Play("Arena 3");
        Assert.True(TCS_MenuHandlerMainMenu.arena3Level);
        Assert.False(Frozen || Shown("introCamera") || Shown("skipUIButton"));
        Press("MainMenu");
        Play("Arena 1");
        Assert.True(Frozen);
        // In other arenas, SkipIntro ends the frozen intro at once.
        Run("TCS_ArenaHandler.SkipIntro");
        Assert.False(Frozen || Shown("introCamera"));
        Assert.True(Shown("vehicleCamera"));
    }

    [Fact]
    public void Highway_RecyclesRoadTrafficAndCoinsAheadAndCountsCoinsDrivenThrough()
    {
        Play("Town_Highway");
        Vector3 camera = GameObject.Find("vehicleCamera").transform.position;
        // The chase camera sits 7.5 high and 8.5 behind the player on z.
        Assert.Equal(7.5f, camera.y);
        Assert.Equal(6.5f + 2, Player.transform.position.z - camera.z, 1);
        Run("wait 5");
        float z = Player.transform.position.z;
        Assert.True(z > 500);
        // Only the pooled road, traffic and coin objects end in a single digit. The 11 of them
        // must stay between 100 behind and 300 ahead of the car as it passes z 500.
        var pooled = Engine.objects.Where(g => Regex.IsMatch(g.name, @"^(road|traffic|coin)\d$")).ToList();
        Assert.Equal(11, pooled.Count);
        Assert.All(pooled, g => Assert.InRange(g.transform.position.z, z - 100, z + 300));
        int coins = Player.totalCoins;
        // Driving straight for 5 s along the coin lane collects 12 coins.
        Assert.Equal(12, coins);
        // Moving the car 3 to the side takes it off the coin lane, so 2 more seconds add no coins.
        Player.transform.position += new Vector3(3, 0, 0);
        Run("wait 2");
        Assert.Equal(coins, Player.totalCoins);
    }
}
