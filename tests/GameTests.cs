using System;
using System.IO;
using System.Linq;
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
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        AudioListener.pause = false;
        TCS_MenuHandlerMainMenu.arena3Level = false;
        Console.SetOut(output);
        Game.Start();
    }

    static void Run(params string[] lines) => Array.ForEach(lines, Game.Run);
    static void Menu(params string[] presses) => Run(presses.Select(p => "TCS_MenuHandlerMainMenu." + p).ToArray());
    static void Press(params string[] presses) => Run(presses.Select(p => "TCS_MenuHandlerGameplay." + p).ToArray());
    static void Play(string scene, params string[] menuPresses)
    {
        Run("wait 6.1");
        Menu(menuPresses.Append("SelectScene " + scene).Append("StartScene").ToArray());
        Run("wait 7.1");
    }

    static string Scene => SceneManager.GetActiveScene().name;
    static bool Shown(string name) => GameObject.Find(name);
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static float Bar(string name) => GameObject.Find(name).GetComponent<Slider>().value;
    static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;
    static bool Flag(string name, string flag) => Engine.objects.First(g => g.name == name).GetComponent<Animator>().GetBool(flag);
    static TCS_PlayerHandler Player => Object.FindObjectOfType<TCS_PlayerHandler>();

    [Fact]
    public void Loading_ShowsItsAdAt4sAndTheMainMenuAt6s_OrOnlyWaits2sWithoutAds()
    {
        Run("wait 3.9");
        Assert.DoesNotContain("ShowGameLoadingAds", output.ToString());
        Run("wait 0.2");
        Assert.Contains("Ads: ShowGameLoadingAds", output.ToString());
        Run("wait 1.8");
        Assert.Equal("Loading", Scene);
        Run("wait 0.2");
        Assert.Equal("MainMenu", Scene);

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
}
