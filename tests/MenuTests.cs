/*
 * Checks the menu scene through the shared base class. Each test sets StaticData before
 * Engine.Load("menu"), because the assertions expect the loaded menu to reflect those values. The
 * test then drives the menu with text commands through Run and inspects the MenuController, its
 * level buttons and sprites, or StaticData. Menu() looks the controller up again on every call, so
 * after a reload it returns the new scene's instance.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static MenuController Menu()
    {
        return Object.FindObjectOfType<MenuController>();
    }

    [Fact]
    public void Job01_CarouselHas40ButtonsInBlocksAndOpensLevelsUpToTheHighest()
    {
        StaticData.HigestLevel = 3;
        Engine.Load("menu");
        var menu = Menu();

        Assert.Equal(40, menu.lvl_buttons.Count);
        // The three blocks hold 15 + 15 + 10 = 40 buttons, matching the count asserted above.
        Assert.Equal(new[] { 15, 15, 10 }, new[] { "Block_1", "Block_2", "Block_3" }.Select(b => Find(b).transform.childCount));
        // With HigestLevel at 3, buttons 1 to 3 open and button 4 stays locked. Button 2 shows the
        // completed sprite, and button 3, the highest, shows the opened sprite.
        Assert.Equal(new[] { true, true, true, false }, menu.lvl_buttons.Take(4).Select(b => b.btn.interactable));
        Assert.Same(menu.lvl_completed, menu.lvl_buttons[1].GetComponent<Image>().sprite);
        Assert.Same(menu.lvl_opened, menu.lvl_buttons[2].GetComponent<Image>().sprite);
    }

    [Fact]
    public void OpenLevels_AfterATryAtLevel1OpensNoOtherAndStaysInsideTheButtons()
    {
        // With HigestLevel at its default, a try at mission 1 still opens only level 1.
        StaticData.MissionLevel = 1;
        Engine.Load("menu");
        Assert.False(Menu().lvl_buttons[1].btn.interactable);

        // A mission number of 40, one past the last index, must neither throw nor open any button
        // beyond level 1.
        StaticData.MissionLevel = 40;
        Menu().OpenLevels();
        Assert.Equal(1, Menu().lvl_buttons.Count(b => b.btn.interactable));
    }

    [Fact]
    public void Job02_ForwAndPrewMoveTheStripACellAndTurnOffAtItsEnds()
    {
        Engine.Load("menu");
        var strip = Menu().Levels;
        float start = strip.anchoredPosition.x;

        // Each Forw shifts the strip 640 to the left. Three clicks reach the end at start − 1920,
        // where Forw turns off and a further click returns the refusal text instead of a screen.
        // Three Prew clicks then bring it back to the start with Prew off again.
        Assert.Contains("buttons: Forw, Prew (off),", Run("click Play"));
        Run("click Forw");
        Assert.Equal(start - 640, strip.anchoredPosition.x);
        Assert.Contains("buttons: Forw (off), Prew,", Run("click Forw", "click Forw"));
        Assert.Equal("Forw is not interactable", Run("click Forw"));
        Assert.Contains("buttons: Forw, Prew (off),", Run("click Prew", "click Prew", "click Prew"));
    }

    [Fact]
    public void Job03_ALevelsButtonSetsTheMissionRunsTheLoadingBarAndOpensThatMission()
    {
        StaticData.HigestLevel = 2;
        Engine.Load("menu");
        Run("click Play");
        // The button named "2" is level 2, which HigestLevel 2 has opened.
        Find("2").GetComponent<Button>().onClick.Invoke();

        Assert.Equal(2, StaticData.MissionLevel);
        Assert.True(Find("Loading").activeSelf);
        Assert.True(Find("LoadingBar").GetComponent<Slider>().value > 0);
        // Eight seconds is enough for the loading bar to finish and the game scene to show mission
        // 2's text.
        Assert.Contains("MissionText: [2] Kill rabbit 1 Point_2", Run("wait 8"));
        Assert.Equal("game", Engine.Scene);
    }

    [Fact]
    public void Job04_SurvivalPlaysMission0ThatNeverEndsWhileKillsPayGoldAndLevels()
    {
        StaticData.TutorialCompleted = true;
        Engine.Load("menu");
        Assert.Contains("MissionText: [0] Survive!", Run("click Survival", "wait 8"));
        // Four wolves, three attacks and two seconds give enough kills that the gold and level
        // checks below pass at their lower bounds.
        for (int i = 0; i < 4; i++) BotController.Instance.Spawn("wolf");
        Run("wait 0.05", "click Attack", "click Attack", "click Attack", "wait 2");

        Assert.Equal(0, StaticData.MissionLevel);
        Assert.True(StaticData.GoldCurrent >= 120);
        Assert.True(StaticData.PlayerLevel >= 2);
        // Mission 0 has no end, so the win screen stays hidden however many kills are made.
        Assert.False(Find("WinScreen").activeSelf);
    }

    [Fact]
    public void Job05_OpenAllOpensEveryLevel()
    {
        Engine.Load("menu");
        Run("click OpenAll");

        // OpenAll raises the highest level to the last one, so even button 40 shows the opened
        // sprite.
        Assert.Equal(40, StaticData.HigestLevel);
        Assert.All(Menu().lvl_buttons, b => Assert.True(b.btn.interactable));
        Assert.Same(Menu().lvl_opened, Menu().lvl_buttons[39].GetComponent<Image>().sprite);
    }

    [Fact]
    public void Job06_ClearLocksAllButLevel1AndWipesProgress()
    {
        StaticData.HigestLevel = 5;
        StaticData.GoldCurrent = 300;
        Engine.Load("menu");
        Run("click Clear");

        Assert.Equal(1, StaticData.HigestLevel);
        Assert.Equal(0, StaticData.GoldCurrent);
        Assert.Equal(1, Menu().lvl_buttons.Count(b => b.btn.interactable));
        // Locked buttons lose their label, as the fifth button shows after Clear drops HigestLevel
        // from 5 to 1.
        Assert.Equal("", Menu().lvl_buttons[4].lvlText.text);
    }

    [Fact]
    public void Job07_EscapeQuits()
    {
        Engine.Load("menu");
        // The short wait shows that loading the menu does not request quit by itself; only the
        // Escape key does.
        Run("wait 0.05");
        Assert.False(Engine.QuitRequested);
        Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job08_StopRectClampsTheScrollAfterFiveSeconds()
    {
        Engine.Load("menu");
        var scroll = Find("LevelsContainer").GetComponent<ScrollRect>();
        // At 4.5 seconds the scroll is still elastic, and by 5.5 seconds it is clamped, so the
        // switch happens between the two.
        Run("click Play", "wait 4.5");
        Assert.Equal(ScrollRect.MovementType.Elastic, scroll.movementType);
        Run("wait 1");
        Assert.Equal(ScrollRect.MovementType.Clamped, scroll.movementType);
    }

    [Fact]
    public void Job25_OneURLsManagerAcrossScenesAndItsButtonsOpenTheirAddresses()
    {
        Engine.Load("menu");
        var urls = URLsManager.instance;
        Engine.Load("game");
        Engine.Load("menu");

        // After two more loads the first instance survives and no second object carries the
        // component.
        Assert.Same(urls, URLsManager.instance);
        Assert.Single(Engine.Objects, g => g.GetComponent<URLsManager>() != null);
        // The URL openings are seen only as "OpenURL" lines written to standard error, which
        // Logged captures.
        var log = Logged("click Rate", "click MoreGames");
        Assert.Contains("OpenURL " + urls.gameURL, log);
        Assert.Contains("OpenURL " + urls.freeGamesURL, log);
    }
}
