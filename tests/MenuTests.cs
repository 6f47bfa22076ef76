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
        Assert.Equal(new[] { 15, 15, 10 }, new[] { "Block_1", "Block_2", "Block_3" }.Select(b => Find(b).transform.childCount));
        Assert.Equal(new[] { true, true, true, false }, menu.lvl_buttons.Take(4).Select(b => b.btn.interactable));
        Assert.Same(menu.lvl_completed, menu.lvl_buttons[1].GetComponent<Image>().sprite);
        Assert.Same(menu.lvl_opened, menu.lvl_buttons[2].GetComponent<Image>().sprite);
    }

    [Fact]
    public void OpenLevels_AfterATryAtLevel1OpensNoOtherAndStaysInsideTheButtons()
    {
        StaticData.MissionLevel = 1;
        Engine.Load("menu");
        Assert.False(Menu().lvl_buttons[1].btn.interactable);

        StaticData.MissionLevel = 40;
        Menu().OpenLevels();
        Assert.Equal(1, Menu().lvl_buttons.Count(b => b.btn.interactable));
    }
}
