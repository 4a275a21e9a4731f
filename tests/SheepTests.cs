/*
 * Drives the tile-matching challenge that is offered once the upgrades' levels add up to 1000.
 * ReachTheOffer funds and buys everything through the main screen. Tiles are the direct children
 * of Touch, read by their icon sprite and counted as covered while tinted exactly gray. Tests play
 * the board to its end, force chosen deals by overwriting icon sprites, and check the era each
 * evolution leads to.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SheepTests : GameTest
{
    private const string Main = "Common/Main/";
    private const string Sheep = "Common/UI_Sheep/";
    private const string Notice = "Common/NoticeTips/";

    /// <summary>Buys every upgrade up to level 100 through the main screen's cells at 最大.</summary>
    private static void ReachTheOffer()
    {
        Start();
        Send(new CMD_AddMoney(1e14));
        Wait(1);
        // Three presses step the multiplier from ×1 through ×10 and ×100 to the max state, so each
        // cell press buys up to the cap of 100.
        for (var i = 0; i < 3; i++) Click(Main + "BtnMultiply");
        for (var i = 0; i < 10; i++) Click(Main + "list_0/cell_" + i + "/Button");
    }

    /// <summary>
    /// GetComponentsInChildren also returns Touch itself and each tile's icon, so only transforms
    /// whose parent is Touch are kept.
    /// </summary>
    private static List<Transform> Tiles() => Find(Sheep + "Touch").GetComponentsInChildren<Transform>().Where(t => t.parent.gameObject.name == "Touch").ToList();

    private static string Icon(Transform tile) => tile.Find("icon").GetComponent<Image>().sprite.name;

    private static bool Covered(Transform tile) => tile.GetComponent<Image>().color == Color.gray;

    [Fact]
    public void TheOfferOpensAtLevelThousandAndYesStartsTheChallenge()
    {
        ReachTheOffer();
        Assert.Equal(1000, Model.UpItems.Values.Sum(u => u.level));
        Assert.True(Shown(Main + "BtnSheep"));
        Assert.Equal("进化挑战", Text(Notice + "TitleBg/Title"));
        Assert.True(Shown(Notice + "BtnYes") && Shown(Notice + "BtnNo") && !Shown(Notice + "BtnOK"));
        Click(Notice + "BtnNo");
        Assert.False(Shown("Common/NoticeTips"));
        Click(Main + "BtnSheep");
        Click(Notice + "BtnYes");
        Assert.False(Shown("Common/NoticeTips"));
        Assert.Equal(18, Tiles().Count);
        Assert.All(new[] {"1", "2", "3"}, k => Assert.Equal(6, Tiles().Count(t => Icon(t) == "icon_huobi_" + k)));
        Assert.Equal(12, Tiles().Count(Covered));
        Assert.True(Covered(Find(Sheep + "Touch/t01")) && !Covered(Find(Sheep + "Touch/t13")));
        foreach (var button in new[] {"BtnOut", "BtnRe", "BtnWash"})
        {
            // With no tools held, each tool button only shows the shortage tip.
            Click(Sheep + button);
            Assert.Equal("道具数量不足", Text("PopUI/SimpleTips(Clone)/Text"));
            Wait(1.1f);
        }

        Click(Sheep + "BtnClose");
        Assert.False(Shown("Common/UI_Sheep"));
        NoErrors();
    }

    [Fact]
    public void ClearingTheBoardEvolvesTheTribe()
    {
        ReachTheOffer();
        Click(Notice + "BtnYes");
        var bar = new List<string>();
        while (Shown("Common/UI_Sheep"))
        {
            // The uncovered tile whose kind the bar holds most of.
            var tile = Tiles().Where(t => !Covered(t)).OrderByDescending(t => bar.Count(b => b == Icon(t))).First();
            bar.Add(Icon(tile));
            Click(Sheep + "Touch/" + tile.gameObject.name);
            Assert.False(tile.gameObject.activeSelf);
            Wait(0.8f);
            // The test keeps its own copy of the bar: a kind is removed once three of it are in,
            // as the game clears them, and fewer than seven in the bar means the challenge has not
            // been lost.
            if (bar.Count(b => b == bar.Last()) == 3) bar.RemoveAll(b => b == bar.Last());
            Assert.True(bar.Count < 7);
        }

        Assert.False(Shown("Common/UI_Sheep"));
        // The game started in era 1 with direction 0, which evolves to era 4 as in the theory
        // below; coins go to zero and only the first upgrade keeps level 1.
        Assert.Equal(4, Model.Era.Value);
        Assert.Equal(0, Model.Money.Value);
        Assert.Equal(1, Model.UpItems.Values.Sum(u => u.level));
        Assert.True(Shown(Main + "EraBg/era_4") && !Shown(Main + "EraBg/era_1"));
        Assert.Equal("icon_huobi_4", Sprite(Main + "icon"));
        Assert.Equal("力量部落", Text(Main + "NowEra"));
        Assert.Equal("拳套", Text(Main + "list_0/cell_0/Name"));
        Assert.Equal("LV:0", Text(Main + "list_0/cell_9/Lv"));

        const string evolve = "Common/UI_Evolve/";
        // The evolve window shows its parts in steps 0.6 seconds apart, and its close button can't
        // be pressed before the last step.
        Assert.False(Shown(evolve + "ren"));
        Wait(0.6f);
        Assert.True(Shown(evolve + "ren/ren4") && !Shown(evolve + "ren/ren2"));
        Assert.False(Host.Click(evolve + "btnClose"));
        Wait(0.6f);
        Assert.Equal("原始部落", Text(evolve + "Era/oldEra"));
        Assert.Equal("力量部落", Text(evolve + "Era/newEra"));
        Wait(0.6f);
        Click(evolve + "btnClose");
        Assert.False(Shown("Common/UI_Evolve"));
        NoErrors();
    }

    /// <summary>
    /// In the first deal the fifth tile completes three 1s and the sixth lands during their long
    /// clearing, completing three 2s, so none is left; in the second the seventh tile lands while
    /// three 1s are clearing, making seven in the bar without the loss notice, and 3, 4, 5 and 6
    /// remain.
    /// </summary>
    [Theory]
    [InlineData(new[] {1, 1, 2, 2, 1, 2}, 0)]
    [InlineData(new[] {1, 1, 3, 4, 5, 1, 6}, 4)]
    public void TilesLandingWhileThreeAreClearedMatchAndFillTheBarOnTheirOwn(int[] deal, int left)
    {
        ReachTheOffer();
        Click(Notice + "BtnYes");
        // A clearing that lasts longer than a flight, so the last tile lands during it.
        Find(Sheep + "Use/Btn_Tmp/effect").GetComponent<DragonBones.UnityArmatureComponent>().events = "kaishi:a,kaishi:b,kaishi:c,kaishi:d,kaishi:end";
        // Uncovered tiles sort first, so every tile pressed is free; their icons are then replaced
        // with the deal.
        var tiles = Tiles().OrderBy(t => Covered(t)).Take(deal.Length).ToList();
        for (var i = 0; i < deal.Length; i++) tiles[i].Find("icon").GetComponent<Image>().sprite = AtlasManager.Instance.GetIcon("icon_huobi_" + deal[i]);
        foreach (var tile in tiles)
        {
            Click(Sheep + "Touch/" + tile.gameObject.name);
            Wait(0.6f);
        }

        // Two more seconds let every clearing finish before the bar is counted.
        Wait(2);
        Assert.Equal(left, Find(Sheep + "Use").GetComponentsInChildren<Transform>().Count(t => t.parent.gameObject.name == "Use"));
        Assert.False(Shown("Common/NoticeTips"));
        NoErrors();
    }

    [Fact]
    public void SevenInTheBarWithNoThreeAlikeLoses()
    {
        ReachTheOffer();
        Click(Notice + "BtnYes");
        // A deal of seven kinds among the tiles pressed: no three alike can meet.
        var tiles = Tiles().OrderBy(t => Covered(t)).Take(7).ToList();
        for (var i = 0; i < 7; i++) tiles[i].Find("icon").GetComponent<Image>().sprite = AtlasManager.Instance.GetIcon("icon_huobi_" + (i + 1));
        foreach (var tile in tiles)
        {
            Click(Sheep + "Touch/" + tile.gameObject.name);
            Wait(0.6f);
        }

        Assert.Equal("挑战失败", Text(Notice + "TitleBg/Title"));
        Assert.True(Shown(Notice + "BtnOK") && !Shown(Notice + "BtnYes"));
        Click(Notice + "BtnOK");
        Assert.False(Shown("Common/UI_Sheep"));
        Assert.False(Shown("Common/NoticeTips"));
        Assert.Equal(1, Model.Era.Value);
    }

    /// <summary>
    /// Rows give era, direction and the era expected next: from era 1, direction 1 leads to era 2
    /// and direction 0 to era 4; eras 2, 3 and 4 with direction 0 lead to 3, 5 and 4.
    /// </summary>
    [Theory]
    [InlineData(1, 1, 2)]
    [InlineData(1, 0, 4)]
    [InlineData(2, 0, 3)]
    [InlineData(3, 0, 5)]
    [InlineData(4, 0, 4)]
    public void EvolveMovesTheEraAndResetsTheUpgrades(int era, int direction, int next)
    {
        Start();
        Model.Era.Value = era;
        Send(new CMD_UpdateDirection(direction));
        Send(new CMD_AddMoney(500));
        // Evolving also zeros the balance and resets the upgrades to the next era's, with only the
        // first at level 1, so its drop is the total speed.
        Send(new CMD_Evolve());
        Assert.Equal(next, Model.Era.Value);
        Assert.Equal(0, Model.Money.Value);
        Assert.Equal(SDATA.DataUp.getData(next, 1).getDrop(), Model.TotalSpeed);
        Assert.Equal(new[] {1, 0}, new[] {Model.UpItems["1"].level, Model.UpItems["2"].level});
        Assert.True(Shown("Common/UI_Evolve"));
    }

    [Fact]
    public void TheLastEraStaysAsItIs()
    {
        Start();
        Model.Era.Value = 5;
        Send(new CMD_AddMoney(500));
        Send(new CMD_Evolve());
        Assert.Equal(5, Model.Era.Value);
        Assert.Equal(500, Model.Money.Value);
        Assert.False(Shown("Common/UI_Evolve"));
    }
}
