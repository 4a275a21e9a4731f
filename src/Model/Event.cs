/*
 * Three empty marker classes, so an event of any of them carries no data.
 */
namespace Model
{
    public class Event_MoneyChanged
    {
    }

    public class Event_EraChanged
    {
    }

    public class Event_LvChanged
    {
    }
}
