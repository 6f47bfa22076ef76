using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
    [Fact]
    public void MonoPull_PopReusesFreeNodesExtendsFromTheTemplateAndReturnFreesThem()
    {
        LoadGame(1);
        var pull = MonoPull.Instance;
        var group = Find("Pool").transform.GetChild(0);
        int nodes = group.childCount;

        var popped = new GameObject[nodes];
        for (int i = 0; i < nodes; i++) popped[i] = pull.Pop("Popup");
        Assert.Equal(nodes + 1, group.childCount);
        Assert.True(popped[nodes - 1].activeSelf);
        Assert.NotSame(group.GetChild(0).gameObject, popped[0]);

        pull.Return(popped[1], "Popup");
        pull.Return(popped[2]);
        Assert.False(popped[1].activeSelf);
        Assert.Same(popped[1], pull.Pop("Popup"));
        Assert.Same(popped[2], pull.Pop("Popup"));
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => pull.Pop("none"));
    }

    [Fact]
    public void Job30_TaskCopyIsCountedDownAloneAndZoneReqNeedsAPointAndARadius()
    {
        LoadGame(1);
        var tasker = MainConroller.Instance.task_controller;
        Run("goto -5 6", "click Eat");

        Assert.Equal(1, tasker.Current_task.TotalReq);
        Assert.Equal(2, tasker.tasks[1].TotalReq);
        Assert.False(tasker.tasks[1].ZoneReq);
        Assert.True(tasker.tasks[3].ZoneReq);
        Assert.False(tasker.tasks[0].ZoneReq);
    }
}
