/*
 * Tests the game scene's helper parts one at a time: the object pool, popups, mission points, the
 * mission list and its menu commands, the interactable searcher, the coin flip, and StaticData's
 * gold, level and price rules. Most tests call LoadGame(1) first so the singletons they reach
 * through Instance exist. The last two work without loading a scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void Job26_MonoPullPopReusesAFreeNodeExtendsFromTheTemplateAndReturnFreesIt()
    {
        LoadGame(1);
        var pull = MonoPull.Instance;
        var group = Find("Pool").transform.GetChild(0);
        int children = group.childCount;

        // The group's first child is never handed out. Popping as many nodes as the group has
        // children reuses every other free child and builds exactly one more from the template, so
        // the count grows by one.
        var popped = Enumerable.Range(0, children).Select(i => pull.Pop("Popup")).ToList();
        Assert.Equal(children + 1, group.childCount);
        Assert.DoesNotContain(group.GetChild(0).gameObject, popped);
        Assert.All(popped, p => Assert.True(p.activeSelf));

        // Return works with or without the key. Both returned nodes go inactive and are handed
        // back first on the next pops, popped[1] then popped[2].
        pull.Return(popped[1], "Popup");
        pull.Return(popped[2]);
        Assert.False(popped[1].activeSelf);
        // Asserts that pulled nodes come back active, since popped[1] was inactive after its
        // return.
        Assert.Same(popped[1], pull.Pop("Popup"));
        Assert.Same(popped[2], pull.Pop("Popup"));
        // A key with no group throws KeyNotFoundException instead of returning null.
        Assert.Throws<KeyNotFoundException>(() => pull.Pop("none"));
    }

    [Fact]
    public void Job27_InGamePopupRisesFadesAndGoesBackToItsGroupAfterItsTtl()
    {
        LoadGame(1);
        var popup = MonoPull.Instance.Pop("Popup").GetComponent<InGamePopup>();
        popup.Show(new Vector3(0, 0, 0), Color.yellow, "+5");

        // At 0.5 seconds the popup has risen and is fully opaque. By 1.5 seconds it fades, and by
        // 2.1 seconds it is inactive and back in its group, so the next Pop returns it.
        Assert.Contains("Popup: +5", Run("wait 0.5"));
        Assert.True(popup.transform.position.y > 0);
        Assert.Equal(1, popup.text.color.a);
        Run("wait 1");
        Assert.True(popup.text.color.a < 1);
        Run("wait 0.6");
        Assert.False(popup.gameObject.activeSelf);
        Assert.Same(popup.gameObject, MonoPull.Instance.Pop("Popup"));
    }

    [Fact]
    public void Job28_MissionPointsKeyChildrenByTheirDigitsAndGiveTheirOwnTransformForUnknownKeys()
    {
        LoadGame(1);
        var points = MainConroller.Instance.task_controller.MP;
        // A child added after start is keyed only once InitPoints runs again. Its name is reduced
        // to its digits, so "Spot_12b" becomes "12".
        new GameObject("Spot_12b").transform.SetParent(points.transform);
        points.InitPoints();

        Assert.Same(Find("Point_10").transform, points["10"]);
        Assert.Same(Find("Spot_12b").transform, points["12"]);
        // An unknown key returns the container's own transform, while Contains still reports it
        // absent.
        Assert.Same(points.transform, points["13"]);
        Assert.False(points.Contains("13"));
    }

    [Fact]
    public void Job29_MissionToolsParseTheTextRewardAddSurviveAndSetAMission()
    {
        LoadGame(1);
        var tasker = MainConroller.Instance.task_controller;
        var wolf = tasker.tasks[12];

        Assert.Equal(41, tasker.tasks.Count);
        Assert.Equal("[0] Survive!", tasker.tasks[0].description);
        Assert.Equal("[12] Kill wolf 1 Point_2", wolf.description);
        Assert.Equal(TaskAction.Kill, wolf.action_req);
        Assert.Equal(("wolf", 1), (wolf.task_keys_values[0].task_key, wolf.task_keys_values[0].value));
        Assert.Same(Find("Point_2").transform, wolf.point);
        // "Reach lake 0" parses to no key/value pairs.
        Assert.Empty(tasker.tasks[3].task_keys_values);
        // Missions 0, 9, 10 and 40 pay 0, 100, 200 and 500 gold.
        Assert.Equal(new[] { 0, 100, 200, 500 }, new[] { 0, 9, 10, 40 }.Select(i => tasker.tasks[i].reward));

        tasker.mission = 3;
        Assert.Contains("MissionText: [3] Reach lake 0 Point_3", Run("menu Task SetMission"));
        // ParseDescriptions rewrites every task except task 0 into comma-separated action, key,
        // count and point.
        Run("menu Task ParseDescriptions");
        Assert.Equal("[0] Survive!", tasker.tasks[0].description);
        Assert.Equal("Eat,apple,2,Point_1", tasker.tasks[1].description);
        Assert.Equal("Bring,foal,1,Point_6", tasker.tasks[26].description);
        Assert.Equal("Save,hunter,3,Point_10", tasker.tasks[40].description);
        // AddSurvive inserts another survive task at index 0 even though one already exists,
        // giving 42 tasks. The new one's text has no "[0]" prefix.
        Run("menu Task AddSurvive");
        Assert.Equal(42, tasker.tasks.Count);
        Assert.Equal("Survive!", tasker.tasks[0].description);
    }

    [Fact]
    public void Job30_TaskCopyIsCountedDownAloneAndZoneReqNeedsAPointAndARadius()
    {
        LoadGame(1);
        var tasker = MainConroller.Instance.task_controller;
        Run("goto -5 6", "click Eat");

        // One eaten apple counts down the current task to 1, while the listed task 1 still needs
        // 2, so the current task is a separate copy.
        Assert.Equal(1, tasker.Current_task.TotalReq);
        Assert.Equal(2, tasker.tasks[1].TotalReq);
        Assert.False(tasker.tasks[1].ZoneReq);
        // Task 1 names Point_1 yet has no zone requirement, so a point alone is not enough; task 3
        // has one.
        Assert.True(tasker.tasks[3].ZoneReq);
        Assert.False(tasker.tasks[0].ZoneReq);
    }

    [Fact]
    public void Job31_InterractableSercherReportsInterractablesEnteringAndLeavingAndIgnoresOthers()
    {
        LoadGame(1);
        var entered = new List<IInterractable>();
        var left = new List<IInterractable>();
        // The two callbacks replace the searcher's handlers so the test can record what it
        // reports.
        PlayerController.Instance.searcher.Init(entered.Add, x => left.Add(x));

        Run("goto -5 6");
        Assert.Equal(5, entered.Count);
        Assert.All(entered, x => Assert.Equal("apple", ((Food)x).task_keys[0]));
        Run("goto 7 6");
        // Moving away reports the same five apples leaving in the order they entered, and five new
        // interactables enter at the new spot.
        Assert.Equal(entered.Take(5), left);
        Assert.Equal(10, entered.Count);
    }

    [Fact]
    public void Job32_FlipCoinGivesBothSides()
    {
        var flips = Enumerable.Range(0, 100).Select(i => Lib.RND.FlipCoin()).ToList();
        Assert.Contains(true, flips);
        Assert.Contains(false, flips);
    }

    [Fact]
    public void StaticData_LevelRisesAtEachMarkOfGoldEarnedAndPricesRiseWithTheStatLevel()
    {
        StaticData.Init();
        StaticData.AddGold(99);
        Assert.Equal(1, StaticData.PlayerLevel);
        // The hundredth coin earned reaches level 2.
        StaticData.AddGold(1);
        Assert.Equal(2, StaticData.PlayerLevel);
        // Spending lowers the current gold but not the level. Another 250 brings the total earned
        // to 350 and the level to 4, while the current gold is 0 + 250 = 250.
        StaticData.GoldCurrent -= 100;
        StaticData.AddGold(250);
        Assert.Equal(4, StaticData.PlayerLevel);
        Assert.Equal(250, StaticData.GoldCurrent);

        Assert.Equal(100, StaticData.GetUpgradePrice(StatType.hunger));
        StaticData.StatLevels[StatType.hunger] = 3;
        // The price is 100 times the stat level: 100 at the start, 300 at level 3.
        Assert.Equal(300, StaticData.GetUpgradePrice(StatType.hunger));
    }
}
