/*
 * Holds the player's money, era, direction and upgrade items, loads them from DataBase at init,
 * and writes money and era back whenever they change. Missing keys are seeded with defaults first.
 * Upgrade items come from a stored JSON dictionary, or, when none is stored, from ten DataUp
 * entries of the current era with only the first unlocked. TotalSpeed is summed from the item
 * speeds.
 */
using System.Collections.Generic;
using LitJson;
using Model;
using QFramework;
using SDATA;

public class GameModel : AbstractModel
{
    public BindableProperty<long> Money { get; } = new BindableProperty<long>(0);
    public BindableProperty<int> Era { get; } = new BindableProperty<int>(1);
    public double TotalSpeed = 0;
    public Dictionary<string, UpItem> UpItems = new Dictionary<string, UpItem>();
    public int Direction = 0;

    protected override void OnInit()
    {
        var db = this.GetUtility<DataBase>();
        if (!db.HasKey("Money"))
        {
            db.SaveInt("Money", 0);
        }

        if (!db.HasKey("Era"))
        {
            db.SaveInt("Era", 1);
        }

        if (!db.HasKey("Direction"))
        {
            db.SaveInt("Direction", 0);
        }

        Money.Value = db.LoadLong("Money");
        Era.Value = db.LoadInt("Era");
        Direction = db.LoadInt("Direction");

        // The listeners are registered after loading, so setting the initial values neither saves
        // nor raises a money event; later changes are saved as a string and notify listeners.
        Money.Register(newCount =>
        {
            db.SaveLong("Money", newCount);
            this.SendEvent<Event_MoneyChanged>();
        });
        Era.Register(newEra =>
        {
            db.SaveInt("Era", newEra);
        });


        if (db.HasKey("UpItems"))
        {
            string data = db.LoadString("UpItems");
            UpItems = LitJson.JsonMapper.ToObject<Dictionary<string, UpItem>>(data);
        }
        else
        {
            int era = Era.Value;
            for (int i = 1; i <= 10; i++)
            {
                DataUp dataUp = DataUp.getData(era, i);
                UpItem item = new UpItem();
                item.id = dataUp.getId();
                // Item 1 starts at level 1 with its drop as its speed; items 2 to 10 start locked
                // at level 0 with no speed.
                item.level = i == 1 ? 1 : 0;
                item.cost = dataUp.getCost();
                item.speed = i == 1 ? dataUp.getDrop() : 0;
                // Keys are ids as strings, matching the keys LitJson reads back from the stored
                // dictionary.
                UpItems.Add(dataUp.getId().ToString(), item);
                db.SaveString("UpItems", LitJson.JsonMapper.ToJson(UpItems));
            }
        }

        // On a fresh save only item 1 has a speed, so TotalSpeed equals that item's drop.
        foreach (var item in UpItems.Values)
        {
            TotalSpeed += item.speed;
        }
    }
}

[System.Serializable]
public class UpItem
{
    /// <summary>
    /// LitJson writes and reads these public fields, so renaming them stops saved data from mapping
    /// back.
    /// </summary>
    public int id;
    public int level;
    public double cost;
    public double speed;
}
