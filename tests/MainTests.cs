/*
 * Checks the main screen end to end: each test boots the host, moves simulated time with Wait,
 * presses buttons by hierarchy path and reads texts, sprites and active states back from the UI
 * root. Expected labels and costs follow from the coins held, which come from the starting income
 * of 1 a second, taps and sent commands. The last test ends the host and then restores the table
 * loader, which the tests after it depend on.
 */
using System;
using System.IO;
using System.Reflection;
using DragonBones;
using Model;
using SDATA;
using UnityEngine;
using Xunit;

public class MainTests : GameTest
{
    private const string Main = "Common/Main/";
    private const string Cell = Main + "list_0/cell_1/";

    [Fact]
    public void MainScreenShowsTheEraCoinsIncomeAndTenCells()
    {
        Start();
        Assert.Equal("原始部落", Text(Main + "NowEra"));
        Assert.Equal("0", Text(Main + "count"));
        Assert.Equal("1/秒", Text(Main + "speed"));
        Assert.Equal("×1", Text(Main + "BtnMultiply/TextMultiply"));
        Assert.True(Shown(Main + "EraBg/era_1"));
        Assert.False(Shown(Main + "EraBg/era_2"));
        Assert.Equal("icon_huobi_1", Sprite(Main + "icon"));
        Assert.Equal("icon_t1", Sprite(Main + "head/headImg"));
        // The list holds one child besides its ten cells, hence the minus one.
        Assert.Equal(10, Find(Main + "list_0").childCount - 1);
        Assert.Equal("图腾", Text(Main + "list_0/cell_9/Name"));
        Assert.Equal("LV:0", Text(Cell + "Lv"));
        Assert.Equal("up_1_2", Sprite(Cell + "Icon"));
        Assert.Equal("60", Text(Cell + "Button/cost"));
        // With 0 coins the 60-coin cell can't be bought, and Show marks such a button with a
        // "(grey)" suffix.
        Assert.Contains(Main + "list_0/cell_1/Button [btn_shengji] (grey)", Host.Show());
        NoErrors();
    }

    [Fact]
    public void IncomeAddsTheTotalSpeedEachSecond()
    {
        Start();
        // At the start only the first upgrade earns, 1 coin a second, so three seconds give 3.
        Wait(3);
        Assert.Equal(3, Model.Money.Value);
        Assert.Equal("3", Text(Main + "count"));
    }

    [Fact]
    public void TapAboveTheLineAddsACoinWhenItLandsAndBelowNothing()
    {
        Start();
        Host.Run("tap 540 1500");
        // The tap itself pays nothing; the coin pays when it lands within half a second, and its
        // clone is then removed.
        Assert.True(Shown(Main + "Click(Clone)"));
        Assert.Equal(0, Model.Money.Value);
        Wait(0.5f);
        Assert.Equal(1, Model.Money.Value);
        Assert.Null(Find(Main + "Click(Clone)"));
        // A tap at this height spawns no coin, so the balance stays at 1.
        Host.Run("tap 540 100");
        Assert.Null(Find(Main + "Click(Clone)"));
        Wait(0.2f);
        Assert.Equal(1, Model.Money.Value);
    }

    [Fact]
    public void MultiplierCyclesAndTheCostsFollow()
    {
        Start();
        Send(new CMD_AddMoney(200));
        // A second of income brings the balance to 201; the max state prices the cell at what that
        // balance buys, shown as 198.
        Wait(1);
        Assert.Equal("60", Text(Cell + "Button/cost"));
        var costs = new[] {Costs(10), Costs(100), "198", "60"};
        var names = new[] {"×10", "×100", "最大", "×1"};
        for (var i = 0; i < 4; i++)
        {
            Click(Main + "BtnMultiply");
            Assert.Equal(names[i], Text(Main + "BtnMultiply/TextMultiply"));
            Assert.Equal(costs[i], Text(Cell + "Button/cost"));
        }
    }

    /// <summary>
    /// Totals the cost of buying levels from level 0: the first costs 60 and each next one
    /// COST_DEFINE times the previous, so two levels cost 60 + 60 × COST_DEFINE; the sum is
    /// truncated and formatted like the cell's cost text.
    /// </summary>
    private static string Costs(int levels)
    {
        double sum = 0, cost = 60;
        for (var i = 0; i < levels; i++, cost *= AppConfig.COST_DEFINE) sum += cost;
        return CodeHelper.SetTextNumberPub((long) sum);
    }

    [Fact]
    public void BuyingAnAffordableCellRaisesItsLevelAndTheIncome()
    {
        Start();
        Send(new CMD_AddMoney(100));
        Wait(1);
        Assert.DoesNotContain(Cell + "Button [btn_shengji] (grey)", Host.Show());
        Click(Cell + "Button");
        // 100 coins plus one second of income make 101; the level costs 60, leaving 41, which the
        // count label shows at once.
        Assert.Equal(101 - 60, Model.Money.Value);
        Assert.Equal("LV:1", Text(Cell + "Lv"));
        Assert.Equal("+5/秒", Text(Cell + "Button/speed"));
        // The new level's 5 a second is added to the first upgrade's 1.
        Assert.Equal("6/秒", Text(Main + "speed"));
        Assert.Equal("41", Text(Main + "count"));
    }

    [Fact]
    public void TabsSwitchWhichOneIsChosen()
    {
        Start();
        Assert.True(Shown(Main + "btns/btn_0/choose"));
        Click(Main + "btns/btn_2/unchoose");
        Assert.True(Shown(Main + "btns/btn_2/choose"));
        Assert.False(Shown(Main + "btns/btn_2/unchoose"));
        Assert.False(Shown(Main + "btns/btn_0/choose"));
        Assert.True(Shown(Main + "btns/btn_0/unchoose"));
    }

    [Fact]
    public void TheLightTurnsAndTheFiguresWalkJumpAndFight()
    {
        Start();
        var walk = Find(Main + "figure_walk/ren");
        var jump = Find(Main + "figure_jump/ren");
        var enemy = Find(Main + "figure_hit/enemy");
        var start = (walk.localPosition, jump.localPosition);
        Wait(8.5f);
        // The test expects the light's angle to keep growing past 800 degrees in 8.5 seconds
        // rather than wrap.
        Assert.True(Find(Main + "light").eulerAngles.y > 800);
        Assert.NotEqual(start, (walk.localPosition, jump.localPosition));
        // Compared as text, so float differences below the printed precision don't fail the check.
        Assert.Equal(new Vector3(50, -800).ToString(), enemy.localPosition.ToString());
        Assert.Equal("gongji", enemy.GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Wait(1);
        Assert.Equal("si", Find(Main + "figure_hit/ren").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        NoErrors();
    }

    [Fact]
    public void ShowDrawsTheLogAndTheEndReleasesTheLoaders()
    {
        Start(sdk: true);
        var output = new StringWriter();
        var console = Console.Out;
        // Show writes to the console, so it is captured here and the console is put back in
        // finally even if Run throws.
        Console.SetOut(output);
        try
        {
            Host.Run("show");
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("| 初始化失败", output.ToString());
        // Taken before End, because ending the host empties Player.Roots.
        var initGame = System.Linq.Enumerable.First(Player.Roots).GetComponent<InitGame>();
        Host.End();
        Assert.Empty(Player.Roots);
        Assert.Null(typeof(InitGame).GetField("loader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(initGame));
        DataUtil.ClearAllTableCache();
        // With the cache cleared and DataUtil's loader released, reading a table fails;
        // RestoreTableLoader then gives later tests a working loader.
        Assert.Throws<NullReferenceException>(() => DataEra.getData(1));
        RestoreTableLoader();
    }
}
