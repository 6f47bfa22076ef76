using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    [Fact]
    public void Job10_TutorialPausesOnStep1MovesOnEachClickAndTheLastResumesForGood()
    {
        LoadGame(1, tutorial: true);
        Assert.Contains("TutorialText: Welcome", Commands.Screen());
        Assert.Equal(0, Time.timeScale);

        for (int i = 0; i < 9; i++) Run("click TutorialNext");
        Assert.Equal("TutorialNext is not interactable", Run("click TutorialNext"));
        Run("click MenuIcon", "click TutorialNext", "click TutorialNext", "click TutorialNext", "click TutorialNext", "click Upgrades");
        var screen = Run("click TutorialNext");

        Assert.DoesNotContain("TutorialText", screen);
        Assert.Equal(1, Time.timeScale);
        Engine.Load("game");
        Assert.False(Find("Tutorial").activeSelf);
    }

    [Fact]
    public void Tutorial_BorrowedButtonGoesBackToItsPlaceAndNoLongerMovesTheTutorial()
    {
        LoadGame(1, tutorial: true);
        var icon = Find("MenuIcon").transform;
        var hud = icon.parent;
        int index = icon.GetSiblingIndex();

        for (int i = 0; i < 9; i++) Run("click TutorialNext");
        Assert.Same(Find("Tutorial").transform, icon.parent);
        Run("click MenuIcon");

        Assert.Same(hud, icon.parent);
        Assert.Equal(index, icon.GetSiblingIndex());
        var message = Find("TutorialText").GetComponent<Text>().text;
        Run("click MenuIcon");
        Assert.Equal(message, Find("TutorialText").GetComponent<Text>().text);
    }

    [Fact]
    public void Job12_EatMissionCountsItsFoodAndEatenNpcsAndPassesOverOtherFood()
    {
        LoadGame(1);
        Assert.Contains("MissionProgress: 0/2", Run("goto 7 6", "click Eat"));
        Assert.Contains("MissionProgress: 1/2", Run("goto -5 6", "click Eat"));

        LoadGame(6);
        BotController.Instance.Spawn("rabbit");
        Assert.Contains("MissionProgress: 1/1", Run("wait 0.05", "click Eat"));
    }

    [Fact]
    public void Job21_TheCliffOrZeroHealthShowsTheLoseScreenAndPauses()
    {
        LoadGame(1);
        Assert.Contains("LoseTitle: You lose", Run("goto 0 -37"));
        Assert.Equal(0, Time.timeScale);

        LoadGame(1);
        PlayerController.Instance.Hit(99);
        Assert.False(Find("LoseScreen").activeSelf);
        PlayerController.Instance.Hit(1);
        Assert.True(Find("LoseScreen").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }
}
