/*
 * Checks the slot wheel's three outcomes: coins, a battle and a random event. SpinUntil presses
 * start, waits out the spin and names the outcome by which window is shown. It then takes each
 * unwanted outcome's way back to the wheel and gives up after 300 spins. Payouts are checked as
 * ranges because income keeps adding a coin or two during the waits.
 */
using System;
using System.Linq;
using DragonBones;
using SDATA;
using Xunit;

public class SlotsTests : GameTest
{
    private const string Slots = "Common/Slots/";
    private const string Battle = "Common/UI_Battle/";
    private const string Event = "Common/UI_RandomEvent/";

    /// <summary>Spins until the roll gives the outcome wanted, taking each other outcome's own way back,
    /// which opens a new wheel. True when the wheel that gave it is a new one.</summary>
    private static bool SpinUntil(string want)
    {
        for (var i = 0; i < 300; i++)
        {
            Click(Slots + "BtnStart");
            // While the wheel spins, start can't be pressed again.
            Assert.False(Host.Click(Slots + "BtnStart"));
            Wait(1.8f);
            var outcome = Shown("Common/UI_Battle") ? "battle" : Shown("Common/UI_RandomEvent") ? "event" : "coins";
            // i > 0 means an earlier outcome was taken back first, which opens a new wheel.
            if (outcome == want) return i > 0;
            if (outcome == "battle")
            {
                Wait(5);
                Click(Battle + "BtnClose");
            }
            else if (outcome == "event") Click(Event + "Btn_1");
            else Wait(2);
        }

        Assert.Fail("the wheel never gave " + want);
        return false;
    }

    [Fact]
    public void CoinsDropTheErasCoinAndPayOncePerSpin()
    {
        Start();
        Model.Era.Value = 2;
        Click("Common/Main/BtnSlot");
        // Two coin outcomes in a row from one wheel, each paid once.
        for (var inRow = 0; inRow < 2; inRow++)
        {
            // When the coins came from a new wheel the count restarts, so the two checked payouts
            // come in a row from one wheel.
            if (SpinUntil("coins")) inRow = 0;
            Assert.True(Shown(Slots + "diaoqian"));
            // The dropping coin shows the current era's coin: era 2's index minus one selects the
            // display.
            Assert.Equal(DataEra.getData(2).getIndex() - 1,
                Find(Slots + "diaoqian").GetComponent<UnityArmatureComponent>().armature.GetSlot("icon_huobi_12").displayIndex);
            var before = Model.Money.Value;
            Wait(1.7f);
            // 300 coins plus up to two of income during the 1.7 seconds.
            Assert.InRange(Model.Money.Value - before, 300, 302);
            Assert.Contains("PopUI/SimpleTips(Clone)/Icon [icon_huobi_2]", Host.Show());
            Assert.Equal("×300", Text("PopUI/SimpleTips(Clone)/Text"));
            Assert.False(Shown(Slots + "diaoqian"));
            Wait(1);
        }

        Click(Slots + "BtnClose");
        Assert.False(Shown("Common/Slots"));
        NoErrors();
    }

    [Fact]
    public void BattleMarchesCoversTheEnemyPaysAndOnlyThenCloses()
    {
        Start();
        Click("Common/Main/BtnSlot");
        SpinUntil("battle");
        Assert.False(Shown("Common/Slots"));
        Wait(3.3f);
        // 3.3 seconds in, the march has reached x −180 and the enemy lies covered, but the title
        // and the close button wait for the payout.
        Assert.Equal(-180, Find(Battle + "ren_1").localPosition.x);
        Assert.Equal("si", Find(Battle + "xiang_1").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.True(Shown(Battle + "wu"));
        Assert.False(Shown(Battle + "Title"));
        Assert.False(Host.Click(Battle + "BtnClose"));
        var before = Model.Money.Value;
        Wait(1.2f);
        Assert.True(Shown(Battle + "Title"));
        // The 600-coin payout comes 1.2 seconds later, plus up to two coins of income.
        Assert.InRange(Model.Money.Value - before, 600, 602);
        Assert.Equal("×600", Text("PopUI/SimpleTips(Clone)/Text"));
        Click(Battle + "BtnClose");
        Assert.False(Shown("Common/UI_Battle"));
        Assert.True(Shown("Common/Slots"));
        NoErrors();
    }

    [Fact]
    public void RandomEventOptionsMoveTheDirectionOrPayThenReturnToSlots()
    {
        Start();
        Click("Common/Main/BtnSlot");
        foreach (var effect in new[] {1, 2})
        {
            SpinUntil("event");
            // The event's table row is found by its title text, and an option whose text is "-1"
            // has its button hidden.
            var data = DataRand.getAllData().Single(d => d.getName() == Text(Event + "TitleText"));
            Assert.Equal(data.getContent(), Text(Event + "ContentText"));
            var options = new[]
            {
                (data.getOptionA(), data.getEffectA(), data.getNumA()), (data.getOptionB(), data.getEffectB(), data.getNumB()),
                (data.getOptionC(), data.getEffectC(), data.getNumC()), (data.getOptionD(), data.getEffectD(), data.getNumD())
            };
            for (var k = 0; k < 4; k++) Assert.Equal(options[k].Item1 != "-1", Shown(Event + "Btn_" + (k + 1)));
            // Takes the first option with the effect under test: effect 1 moves the direction by
            // the option's number, effect 2 pays total speed times it, truncated.
            var i = Array.FindIndex(options, o => o.Item2 == effect);
            var num = options[i].Item3;
            var (direction, money, pay) = (Model.Direction, Model.Money.Value, (long) (Model.TotalSpeed * num));
            Click(Event + "Btn_" + (i + 1));
            if (effect == 1)
            {
                Assert.Equal(direction + num, Model.Direction);
                // The tip's wording depends on the sign, and a negative number is shown without
                // its minus.
                Assert.Equal(num > 0 ? "向智力方向进化+" + num : "向体能方向进化+" + -num, Text("PopUI/SimpleTips(Clone)/Text"));
            }
            else
            {
                Assert.InRange(Model.Money.Value - money, pay, pay + 1);
                Assert.Equal("×" + pay, Text("PopUI/SimpleTips(Clone)/Text"));
            }

            Assert.False(Shown("Common/UI_RandomEvent"));
            Assert.True(Shown("Common/Slots"));
            Wait(1);
        }

        NoErrors();
    }
}
