/*
 * Plays mission levels of the game scene through the Engine driver and checks what each feature
 * leaves behind: the screen text returned by Run or Commands.Screen, StaticData and PlayerPrefs,
 * Time.timeScale and the state of found objects. Each test starts with LoadGame, several after
 * setting StaticData first so the level opens with that gold or level. Engine.Load only sends
 * Awake and Start comes with the first frame, so tests that read what Start sets play a frame
 * first as "wait 0.05", one Engine.FrameTime.
 */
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

        // Nine Next clicks reach the step that lends MenuIcon to the tutorial; there Next is
        // refused until the icon itself is clicked.
        for (int i = 0; i < 9; i++) Run("click TutorialNext");
        Assert.Equal("TutorialNext is not interactable", Run("click TutorialNext"));
        Run("click MenuIcon", "click TutorialNext", "click TutorialNext", "click TutorialNext", "click TutorialNext", "click Upgrades");
        var screen = Run("click TutorialNext");

        Assert.DoesNotContain("TutorialText", screen);
        Assert.Equal(1, Time.timeScale);
        // A fresh load checks that the end is kept: the tutorial stays hidden instead of starting
        // again.
        Engine.Load("game");
        Assert.False(Find("Tutorial").activeSelf);
    }

    [Fact]
    public void Tutorial_BorrowedButtonGoesBackToItsPlaceAndNoLongerMovesTheTutorial()
    {
        LoadGame(1, tutorial: true);
        var icon = Find("MenuIcon").transform;
        var hud = icon.parent;
        // The sibling index is taken before the tutorial borrows the icon, so the check below
        // proves it returns to the same slot, not just the same parent.
        int index = icon.GetSiblingIndex();

        for (int i = 0; i < 9; i++) Run("click TutorialNext");
        Assert.Same(Find("Tutorial").transform, icon.parent);
        Run("click MenuIcon");

        Assert.Same(hud, icon.parent);
        Assert.Equal(index, icon.GetSiblingIndex());
        var message = Find("TutorialText").GetComponent<Text>().text;
        // A second click on the returned icon must leave the tutorial text as it was, so the icon
        // no longer drives the tutorial.
        Run("click MenuIcon");
        Assert.Equal(message, Find("TutorialText").GetComponent<Text>().text);
    }

    [Fact]
    public void Job12_EatMissionCountsItsFoodAndEatenNpcsAndPassesOverOtherFood()
    {
        LoadGame(1);
        // Eating at (7, 6) leaves the count at 0/2, so that food is not the mission's; eating at
        // (-5, 6) counts 1/2.
        Assert.Contains("MissionProgress: 0/2", Run("goto 7 6", "click Eat"));
        Assert.Contains("MissionProgress: 1/2", Run("goto -5 6", "click Eat"));

        LoadGame(6);
        // At level 6 an eaten NPC counts: a spawned rabbit, given one frame to start, is eaten and
        // completes 1/1.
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
        // Health starts at 100, as the refresh in Job24 shows, so 99 damage leaves 1 and the lose
        // screen stays hidden; 1 more reaches 0.
        PlayerController.Instance.Hit(99);
        Assert.False(Find("LoseScreen").activeSelf);
        PlayerController.Instance.Hit(1);
        Assert.True(Find("LoseScreen").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    static TaskController Tasker()
    {
        // The running mission is read through MainConroller.Instance, so a game scene must be
        // loaded first.
        return MainConroller.Instance.task_controller;
    }

    [Fact]
    public void Job09_StartInitsTheSystemsShowsMissionProgressAndGoldAndTheAdTimerOnlyInSurvival()
    {
        StaticData.GoldCurrent = 250;
        LoadGame(2);
        var screen = Run("wait 0.05");

        Assert.True(MonoPull.Instance && BotController.Instance && PlayerController.Instance && AllyController.Instance);
        Assert.Contains("Gold: 250", screen);
        Assert.Contains("MissionText: [2] Kill rabbit 1 Point_2", screen);
        Assert.Contains("MissionProgress: 0/1", screen);
        // Level 2 leaves the ad timer off; level 0, the survival mode of the test's name, turns it
        // on.
        Assert.False(GMHZ_Show.Instance.show_on_timer);
        LoadGame(0);
        Run("wait 0.05");
        Assert.True(GMHZ_Show.Instance.show_on_timer);
    }

    [Fact]
    public void Job11_AKillPaysTheRewardWithPopupSoundAndLevelUpCountsAndMovesThePoint()
    {
        // 95 gold plus the kill's reward of 10 gives the 105 asserted below.
        StaticData.AddGold(95);
        LoadGame(19);
        BotController.Instance.Spawn("rabbit");
        var screen = Run("wait 0.05", "click Attack");

        Assert.Contains("Gold: 105", screen);
        Assert.Contains("Popup: +10", screen);
        Assert.Contains("Info: Level UP!", screen);
        Assert.Contains("MissionProgress: 1/2", screen);
        Assert.True(Find("event").GetComponent<AudioSource>().isPlaying);
        // The point moves to a new rabbit marked dontDestroy, the flag that keeps a bot out when
        // the player walks away, as Job23 shows.
        var next = Tasker().Current_task.point.GetComponent<NPCBehaviour>();
        Assert.True(next.gameObject.activeInHierarchy && next.dontDestroy);
        Assert.Equal("rabbit", next.task_keys[0]);
    }

    [Fact]
    public void TaskController_CountsOnlyTheMissionsKeysAndOnlyWhileCountsAreLeft()
    {
        LoadGame(2);
        var bots = BotController.Instance;
        // Level 2's mission is one rabbit kill: a killed deer and an eaten rabbit leave TotalReq
        // at 1.
        bots.Died(bots.Spawn("deer"));
        bots.Eated(bots.Spawn("rabbit"));
        Assert.Equal(1, Tasker().Current_task.TotalReq);

        // Two rabbit kills against one left check that the count stops at 0 and the screen still
        // reads 1/1.
        bots.Died(bots.Spawn("rabbit"));
        bots.Died(bots.Spawn("rabbit"));
        Assert.Equal(0, Tasker().Current_task.TotalReq);
        Assert.Contains("MissionProgress: 1/1", Commands.Screen());
    }

    [Fact]
    public void Job13_BiteMissionSpawnsItsTargetAndCountsEachBiteWithoutDamage()
    {
        LoadGame(4);
        var target = Tasker().Current_task.point.GetComponent<NPCBehaviour>();
        Assert.True(target.gameObject.activeInHierarchy);
        Assert.Equal("deer", target.task_keys[0]);

        Assert.Contains("MissionProgress: 1/2", Run("wait 0.05", "click Attack"));
        // The bite counted, yet the deer's health bar is still full at 1.
        Assert.Equal(1, target.health_indicator.value);
    }

    [Fact]
    public void Job14_SaveMissionPointsAtTheLevelsHuntersAndCountsTheirKills()
    {
        LoadGame(14);
        Assert.Equal(2, Engine.Objects.Count(g => g.name == "Hunter" && g.activeInHierarchy));
        var first = Tasker().Current_task.point;
        Assert.Equal(new Vector3(40, 0, 31), first.position);

        // After 20 damage the point moves to the second hunter at (41, 0, 31); two attacks there
        // bring the count to 2/2, so the first hunter counted too.
        first.GetComponent<NPCBehaviour>().Hit(20);
        Assert.Equal(new Vector3(41, 0, 31), Tasker().Current_task.point.position);
        Assert.Contains("MissionProgress: 2/2", Run("goto 41 31", "click Attack", "click Attack"));
    }

    [Fact]
    public void Job15_ReachAndBringZonesFollowTheirPointAndEnteringWins()
    {
        LoadGame(3);
        Assert.Equal(new Vector3(30, 0, 30), Tasker().transform.position);
        Assert.True(Find("Arrow").activeSelf);
        // The zone sits on level 3's point at (30, 0, 30), and (26, 30), 4 units off, is already
        // inside it.
        Assert.Contains("WinTitle", Run("goto 26 30", "wait 1.1"));

        LoadGame(7);
        Find("Point_7").transform.position = new Vector3(70, 0, 90);
        // The zone takes up the moved point within 1.05 s; from there (70, 60) is 30 units away
        // and outside, (70, 71) is 19 away and inside.
        Run("wait 1.05");
        Assert.Equal(new Vector3(70, 0, 90), Tasker().transform.position);
        Assert.DoesNotContain("WinTitle", Run("goto 70 60", "wait 1.1"));
        Assert.Contains("WinTitle", Run("goto 70 71", "wait 1.1"));
    }

    [Fact]
    public void Job16_AWonMissionCountsTheRewardUnlocksTheNextLevelAndSavesGold()
    {
        StaticData.HigestLevel = 3;
        LoadGame(3);
        var log = Logged("goto 30 30", "wait 1.1");
        var screen = Commands.Screen();

        Assert.Contains("Rate us: asked", log);
        Assert.Contains("Next", screen);
        // At the win the gold is already saved as 100 while the Reward text has not reached it;
        // with timeScale 0 Time.time stands still, so the text reaching 100 after 1.1 s more must
        // run on unscaled time.
        Assert.DoesNotContain("Reward: 100", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(4, StaticData.HigestLevel);
        Assert.Equal(100, StaticData.GoldCurrent);
        Assert.Contains("Reward: 100", Run("wait 1.1"));

        StaticData.HigestLevel = 40;
        // Level 40 acts as the last: no Next button, no rate-us request, and the highest level
        // stays 40.
        LoadGame(40);
        log = Logged("goto 101 31", "click Attack", "click Attack", "wait 1.1");
        Assert.Contains("WinTitle", Commands.Screen());
        Assert.DoesNotContain("Next", Commands.Screen());
        Assert.DoesNotContain("Rate us", log);
        Assert.Equal(40, StaticData.HigestLevel);
    }

    [Fact]
    public void Job17_PausePlayRestartMenuNextLevelLoadLastAndClearData()
    {
        LoadGame(2);
        Run("click MenuIcon");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find("Stick").activeSelf);
        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("Stick").activeSelf);

        Assert.Contains("MissionText: [2]", Run("click MenuIcon", "click Restart"));
        Assert.Equal(1, Time.timeScale);
        // Next after a win at level 2 opens level 3 and saves it as MissionLevel.
        Assert.Contains("MissionText: [3]", Run("click Win", "click Next", "wait 1"));
        Assert.Equal(3, StaticData.MissionLevel);
        Assert.Contains("scene: menu", Run("click MenuIcon", "click Menu"));

        StaticData.HigestLevel = 5;
        LoadGame(2);
        // LoadHigest jumps to the saved highest level, 5, not the current 2.
        Assert.Contains("MissionText: [5]", Run("menu Main LoadHigest"));
        Run("menu Main Clear");
        Assert.False(PlayerPrefs.HasKey("MissionLevel"));
    }

    [Fact]
    public void Job18_UpgradesShowLevelsAndPricesBuyWithGoldRefuseWithoutAndStopAtFull()
    {
        StaticData.GoldCurrent = 150;
        LoadGame(1);
        var screen = Run("click MenuIcon", "click Upgrades");
        Assert.Contains("UpgradeGold: 150", screen);
        Assert.Contains("healthPrice: 100", screen);
        var box = Find("UpgradeBox").GetComponent<UpgradeBox>();
        Assert.Same(box.crit_locked, box.crit.sprite);

        // One buy at 100 leaves 50 gold, raises the next price to 200 and health to 110; the
        // second is refused since 50 is under 200, so the level stays 2.
        Assert.Contains("healthPrice: 200", Run("click Buyhealth"));
        Assert.Equal(50, StaticData.GoldCurrent);
        Assert.Equal(110, PlayerController.Instance.Stats.GetCurrentValue(StatType.health));
        Run("click Buyhealth");
        Assert.Equal(2, StaticData.StatLevels[StatType.health]);
        Assert.Equal(50, StaticData.GoldCurrent);

        // Energy at level 10 is full, so even 5000 gold buys nothing, and player level 21 has
        // unlocked the crit sprite.
        StaticData.StatLevels[StatType.energy] = 10;
        StaticData.GoldCurrent = 5000;
        StaticData.PlayerLevel = 21;
        Assert.Contains("Buyenergy (off)", Run("click Buyenergy"));
        Assert.Contains("energyPrice: FULL", Commands.Screen());
        Assert.Same(box.crit_unlocked, box.crit.sprite);
    }

    [Fact]
    public void Job19_HudGaugesFollowThePlayersStatsAndAnNpcsBarItsHealth()
    {
        LoadGame(1);
        var health = Find("Health").GetComponent<Indicator>();
        Assert.Equal(1, health.Value);
        PlayerController.Instance.Hit(80);
        // 80 damage from 100 leaves 20, a fill of 0.2, low enough to panic.
        Assert.Equal(0.2f, Find("HealthFill").GetComponent<Image>().fillAmount, 3);
        Assert.True(health.Panic);

        var wolf = BotController.Instance.Spawn("wolf");
        var bar = wolf.health_indicator;
        Assert.False(bar.sr_fill.enabled);
        // The bar stays hidden while the wolf is unhurt; 15 damage halves it, so a wolf starts
        // with 30 health.
        wolf.Hit(15);
        Assert.Equal(0.5f, bar.value);
        Assert.True(bar.sr_fill.enabled);
    }

    [Fact]
    public void Job20_InRangeAnNpcFightsAndHitsThePlayerOutOfRangeItStopsAndItsBarFades()
    {
        LoadGame(1);
        var wolf = BotController.Instance.Spawn("wolf");
        var player = PlayerController.Instance;
        Run("wait 1.6");
        Assert.True(wolf.health_indicator.sr_fill.color.a >= 1);
        Run("wait 0.6");
        // Within 2.2 s in range the wolf takes the player from 100 to 95; 20 units away, 3 s bring
        // no more damage and the bar fades out.
        Assert.Equal(95, player.Stats.GetCurrentValue(StatType.health));

        Run("goto 20 0", "wait 3");
        Assert.Equal(95, player.Stats.GetCurrentValue(StatType.health));
        Assert.True(wolf.health_indicator.sr_fill.color.a <= 0);
    }

    [Fact]
    public void Job22_TheWaterBarrelHidesAndDropsItsTagForItsTimeThenComesBack()
    {
        LoadGame(1);
        var barrel = Find("WaterBarrel");
        // The barrel's time is set to 1 s so it comes back within the 1.1 s wait, and water is
        // lowered to 10 so the refill to full shows.
        barrel.GetComponent<water_barrel>().time = 1;
        PlayerController.Instance.Stats.SetCurrentValue(StatType.water, 10);
        Run("goto 0 -8", "click Eat");

        Assert.Equal(1, Find("Water").GetComponent<Indicator>().Value);
        Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("Untagged", barrel.tag);
        Run("wait 1.1");
        Assert.True(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("water", barrel.tag);
    }

    [Fact]
    public void Job23_BotsComeOutNearThePlayerUpToACountAndFarOnesGoBackButMissionPoints()
    {
        LoadGame(1);
        Run("wait 10.1");
        var bots = Engine.Active<NPCBehaviour>().ToList();
        // 9.01 is 3 squared plus a little slack, so near means within about 3 units of the player.
        System.Func<NPCBehaviour, bool> near = b => Vector3.SqrMagnitude(b.transform.position - PlayerController.Instance.position) < 9.01f;
        Assert.Equal(4, bots.Count);
        Assert.All(bots, b => Assert.True(near(b)));

        // Marked dontDestroy, this bot must stay out when the player leaves for (100, 100), while
        // the others may go back to the pool.
        bots[0].dontDestroy = true;
        Run("goto 100 100", "wait 2.05");
        Assert.True(bots[0].gameObject.activeSelf);
        // A far bot went back to the pool, or came out again near the player.
        Assert.All(bots.Skip(1), b => Assert.True(!b.gameObject.activeSelf || near(b)));
    }

    [Fact]
    public void Job24_TestPanelGivesLevelsGoldAWinARefreshAndClearsData()
    {
        LoadGame(2);
        Run("click GetLvl");
        Assert.Equal(2, StaticData.PlayerLevel);
        Run("click GetGold");
        Assert.Equal(1000, StaticData.GoldCurrent);

        PlayerController.Instance.Hit(50);
        Run("click RefreshPlayer");
        Assert.Equal(100, PlayerController.Instance.Stats.GetCurrentValue(StatType.health));
        Assert.Contains("WinTitle", Run("click Win"));

        Assert.Contains("scene: menu", Run("click ClearData"));
        Assert.Equal(1, StaticData.PlayerLevel);
        Assert.Equal(0, StaticData.GoldCurrent);
    }
}
