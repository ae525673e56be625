/*
 * Checks the game end to end through Host's text commands. Each test starts a fresh run, runs
 * commands, and asserts on the returned state line, on the game's objects and on how often given
 * lines were written to the console. The constructor points Console output at the test's own log
 * before NewRun, so Logged counts only what that test caused, startup included.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One class: the engine stand-in is static state.
public class GameTests
{
    readonly StringWriter log = new();
    static GameManager Game => Singleton<GameManager>.Instance;
    static ScoreCounter[] Boxes => Object.FindObjectsOfType<ScoreCounter>();
    static float Pusher => Object.FindObjectOfType<Player>().transform.position.z;

    public GameTests()
    {
        Console.SetOut(log);
        Host.NewRun();
    }

    /// <summary>
    /// Runs every command in order and returns only the last state, so earlier steps are checked
    /// only through their effects.
    /// </summary>
    static string Run(params string[] commands) => commands.Select(Host.Do).ToList().Last();
    /// <summary>
    /// Counts by splitting: text found twice splits the log into three parts, giving 2.
    /// </summary>
    int Logged(string text) => log.ToString().Split(text).Length - 1;

    [Fact]
    public void NewGameShowsTheSavedProgressAndAnInterstitial()
    {
        PlayerPrefs.SetInt("score", 7);
        PlayerPrefs.SetInt("level", 4);
        Assert.Equal("score 7 | level 4 next 5 | stages 0/3 | showing menu, start button | pusher at 0", Run("escape", "escape"));
        Assert.Equal(3, Boxes.Length);
        Assert.Equal((3, 2, 1), (Logged("Interstitial Loaded and Showed"), Logged("interstitial is closed"), Logged("LOAD")));
    }

    [Fact]
    public void StartMovesThePusherAndShowsTheGamePanel()
    {
        Assert.Contains("start button, game |", Run("start", "wait 1"));
        // Once moving, speed 10 at 0.02 seconds per frame moves the pusher 0.2 per frame, so the
        // 50 or so frames of "wait 1" carry it past z 9.
        Assert.True(Pusher > 9);
        Assert.Contains("Out", Game.menuPanel.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void EachPropInABoxRaisesBothLabels()
    {
        // The second command skips the two props already at the box, so three different props are
        // counted.
        Assert.StartsWith("score 3 |", Run("props 2", "props 1"));
        Assert.Equal("3/20", Boxes[0].scoreText.text);
    }

    [Fact]
    public void EnoughPropsPassTheStage()
    {
        Run("start", "props 20", "arrive", "wait 1.9");
        // The stage is expected to be still unpassed 1.9 seconds after arrival and passed once
        // three more seconds have gone.
        Assert.Equal(0, Game.stagesCompleted);
        Run("wait 3");
        Assert.Equal(new[] { Game.completedColor, Color.white, Color.white }, Game.stageProgress.Select(i => i.color));
        // Of the 25 props, only the 5 left outside the box are expected to remain live.
        Assert.Equal(5, Object.FindObjectsOfType<Collider>().Count(c => c.transform.parent == Boxes[0].transform.parent));
        Assert.Contains("Open", Boxes[0].gateAnim.triggers);
        Assert.Contains(UIMessages.instance.messageText.text, Boxes[0].stageCompletePhrases);
        Assert.True(Boxes[0].confetti.activeSelf && Pusher > 1);
    }

    [Fact]
    public void TooFewPropsEndTheGame()
    {
        Assert.Contains("game over", Run("start", "props 19", "arrive", "wait 2"));
        Assert.Equal(2, Logged("Interstitial Loaded and Showed"));
    }

    [Fact]
    public void ARewardedAdRevivesThroughAdMobThenUnityAds()
    {
        Run("start");
        for (int stage = 1; stage <= 2; stage++)
        {
            Assert.Contains("game over", Run("arrive", "wait 2"));
            Assert.DoesNotContain("game over", Run("revive"));
            Assert.Contains($"stages {stage}/3", Run("wait 2"));
        }
        Assert.Equal(1, Logged("The ad was successfully shown UNITY."));
    }

    [Fact]
    public void AnAdFreeReviveForcesOnlyABoxReached()
    {
        // Before any box is reached, an ad-free revive is expected to change nothing.
        Assert.Equal(Host.State(), Run("free", "wait 3"));
        Assert.Contains("stages 1/3", Run("props 5", "arrive", "wait 2", "free", "wait 2"));
        Assert.Equal(5, Game.score);
    }

    [Fact]
    public void NextLevelSavesAndLaysOutNewStages()
    {
        var old = Boxes;
        var theme = Object.FindObjectOfType<LevelTheme>().levelMaterial;
        var color = theme.color;
        Assert.StartsWith("score 20 | level 2 next 3 | stages 0/3", Run("start", "props 20", "arrive", "wait 5", "next"));
        Assert.Equal((20, 2), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("level")));
        Assert.Equal(3, Boxes.Length);
        // The new boxes are expected to be new objects, none of them one of the old three.
        Assert.Empty(Boxes.Intersect(old));
        // Expects the material's colour to change, as LevelTheme's first NewTheme does by moving
        // from colors[0] to colors[1].
        Assert.NotEqual(color, theme.color);
    }

    [Fact]
    public void RestartPlaysTheSavedLevelAgain()
    {
        PlayerPrefs.SetInt("level", 5);
        var old = Game;
        Assert.StartsWith("score 0 | level 5 next 6", Run("restart"));
        // Expects a GameManager other than the old one, as a rebuilt scene gives.
        Assert.NotSame(old, Game);
    }

    [Fact]
    public void EscapeDropsTheScoreNotSaved()
    {
        Assert.StartsWith("score 0 |", Run("props 3", "escape"));
    }

    [Fact]
    public void ANegativeAdCountSkipsInterstitials()
    {
        PlayerPrefs.SetInt("AdsM", -2);
        Run("escape", "escape");
        Assert.Equal((1, 0), (Logged("Interstitial Loaded and Showed"), PlayerPrefs.GetInt("AdsM")));
        Run("escape");
        Assert.Equal(2, Logged("Interstitial Loaded and Showed"));
    }
}
