/*
 * Checks the model, its commands and the data layer beneath the screen. Host tests send commands
 * through the architecture and read the model and the values saved through the DataBase utility.
 * The table tests feed ReadTable raw tab-separated text without the host. Several expected values
 * are derived from the first era's table rows and COST_DEFINE rather than written as fixed
 * numbers.
 */
using System;
using System.Collections.Generic;
using Model;
using SDATA;
using Xunit;

public class ModelTests : GameTest
{
    [Fact]
    public void FirstStateHasTheFirstEraAndOneUpgradeAtLevelOne()
    {
        Start();
        Assert.Equal(1, Model.Era.Value);
        Assert.Equal(0, Model.Money.Value);
        Assert.Equal(0, Model.Direction);
        Assert.Equal(10, Model.UpItems.Count);
        Assert.Equal(1, Model.UpItems["1"].level);
        // At the start only the first upgrade earns, so the total speed is its level-1 drop.
        Assert.Equal(DataUp.getData(1, 1).getDrop(), Model.TotalSpeed);
        Assert.Equal(0, Model.UpItems["2"].level);
        Assert.Equal(0, Model.UpItems["2"].speed);
    }

    [Fact]
    public void UpLevelPaysEachLevelAndRaisesTheSpeedUntilLevelHundred()
    {
        Start();
        Send(new CMD_AddMoney(1e12));
        var data = DataUp.getData(1, 2);
        // Buys two levels of upgrade 2: the first costs the table cost, the second that times
        // COST_DEFINE; the next price then grows by one COST_DEFINE factor per level and the speed
        // by 1.1 per level.
        Send(new CMD_UpLevel(2, 2));
        var up = Model.UpItems["2"];
        Assert.Equal(2, up.level);
        Assert.Equal(1e12 - data.getCost() - data.getCost() * AppConfig.COST_DEFINE, Model.Money.Value, 0);
        Assert.Equal(data.getCost() * AppConfig.COST_DEFINE * AppConfig.COST_DEFINE, up.cost, 6);
        Assert.Equal(data.getDrop() * 1.1f * 1.1f, up.speed, 4);
        Assert.Equal(Model.UpItems["1"].speed + up.speed, Model.TotalSpeed, 6);

        // A request for 500 levels stops at the cap of 100, and at the cap a further purchase
        // leaves the balance untouched.
        Send(new CMD_UpLevel(2, 500));
        Assert.Equal(100, up.level);
        var money = Model.Money.Value;
        Send(new CMD_UpLevel(2, 1));
        Assert.Equal(money, Model.Money.Value);
    }

    [Fact]
    public void DirectionAddsUpAndIsSaved()
    {
        Start();
        Send(new CMD_UpdateDirection(3));
        Send(new CMD_UpdateDirection(-5));
        Assert.Equal(-2, Model.Direction);
        Assert.Equal(-2, GameArchitecture.Interface.GetUtility<DataBase>().LoadInt("Direction"));
    }

    [Fact]
    public void AddMoneyDropsTheFractionAndSavesTheCount()
    {
        Start();
        // Fractions never reach the long balance: 2.9 then −0.5 leave 2 in the model and in the
        // saved Money key.
        Send(new CMD_AddMoney(2.9));
        Send(new CMD_AddMoney(-0.5));
        Assert.Equal(2, Model.Money.Value);
        Assert.Equal(2, GameArchitecture.Interface.GetUtility<DataBase>().LoadLong("Money"));
    }

    [Fact]
    public void CoinsAndUpgradesAreKeptOverARestart()
    {
        Start();
        Send(new CMD_AddMoney(1000));
        Send(new CMD_UpLevel(2, 1));
        var speed = Model.TotalSpeed;
        // The next start of the game, with the saved prefs.
        GameArchitecture.Interface.Deinit();
        // The model read after Deinit is rebuilt from the saved prefs, so the 1000 coins minus the
        // level's cost come back.
        Assert.Equal(1000 - (long) DataUp.getData(1, 2).getCost(), Model.Money.Value);
        Assert.Equal(1, Model.UpItems["2"].level);
        Assert.Equal(speed, Model.TotalSpeed, 6);
    }

    [Fact]
    public void DataBaseKeepsALongBeyondInt()
    {
        Start();
        var db = GameArchitecture.Interface.GetUtility<DataBase>();
        db.SaveLong("big", 5000000000L);
        // A value above the int range round-trips, and a key never saved reads as 0.
        Assert.Equal(5000000000L, db.LoadLong("big"));
        Assert.Equal(0, db.LoadLong("missing"));
    }

#pragma warning disable CS0169 // the table fields are set by ReadTable
    /// <summary>
    /// Its field names match the header columns, which is how ReadTable fills them; _list takes an
    /// underscore-separated cell.
    /// </summary>
    private class Row : BaseData
    {
        private int _era;
        private int _id;
        private List<int> _list = new List<int>();
        private string _name;
        public List<int> getList() => _list;
    }

    [Fact]
    public void ReadTableJoinsKeysReadsListsAndFailsOnBadRows()
    {
        var dic = new Dictionary<string, Row>();
        var text = "era\tid\tlist\tname\n2\t5\t1_2_3\t甲\n\nignored";
        DataUtil.ReadTable(ref text, "row", ref dic, "era", "id");
        // The key joins the era and id columns with an underscore, and the blank line ends the
        // table, so the row after it is never read.
        Assert.Equal(new[] {"2_5"}, dic.Keys);
        Assert.Equal(new List<int> {1, 2, 3}, dic["2_5"].getList());

        var shortRow = "era\tid\tlist\tname\n1\t1";
        // A row shorter than the header and a non-number in an int column each throw rather than
        // being skipped.
        Assert.Throws<IndexOutOfRangeException>(() => DataUtil.ReadTable(ref shortRow, "row", ref dic, "era", "id"));
        var badNumber = "era\tid\tlist\tname\nx\t1\t1\ta";
        Assert.Throws<FormatException>(() => DataUtil.ReadTable(ref badNumber, "row", ref dic, "era", "id"));
    }

    [Fact]
    public void ClearAllTableCacheEmptiesEveryTableUntilItIsReadAgain()
    {
        Start();
        Assert.NotEmpty(DataEra.getCache());
        DataUtil.ClearAllTableCache();
        Assert.Empty(DataEra.getCache());
        Assert.Empty(DataUp.getCache());
        // After clearing, a lookup reads the table again on demand.
        Assert.Equal("原始部落", DataEra.getData(1).getName());
    }

    [Fact]
    public void MultiKeyDictionaryMakesInnerOnReadOnly()
    {
        var d = new MultiKeyDictionary<int, string, int>();
        Assert.False(d.ContainsKey(1, "a"));
        Assert.Empty(d);
        // Reading d[1] creates the inner dictionary, so this assignment works, while ContainsKey
        // on a missing key adds nothing.
        d[1]["a"] = 7;
        Assert.True(d.ContainsKey(1, "a"));
        Assert.False(d.ContainsKey(1, "b"));
        Assert.Equal(7, d[1]["a"]);
    }

    [Fact]
    public void DataUpManagerDisposeMakesANewInstance()
    {
        var first = DataUpManager.Instance;
        Assert.Same(first, DataUpManager.Instance);
        // Dispose drops the shared instance, so the next read of Instance builds a new one.
        first.Dispose();
        Assert.NotSame(first, DataUpManager.Instance);
    }
}
