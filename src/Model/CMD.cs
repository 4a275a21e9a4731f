/*
 * Commands that change the game model: closing or opening panels, advancing the era, shifting the
 * evolution direction, adding money, buying item levels and recomputing income speed. Evolving and
 * buying levels both save UpItems as JSON and then send CMD_UpdateTotalSpeed, which keeps
 * TotalSpeed equal to the sum of the item speeds.
 */
using UnityEngine;
using LitJson;
using QFramework;
using Star.Evolve;

namespace Model
{
    public class CMD_CloseNoticeTips : AbstractCommand
    {
        protected override void OnExecute()
        {
            UIKit.ClosePanel<NoticeTips>();
        }
    }
    
    public class CMD_StartSheep : AbstractCommand
    {
        protected override void OnExecute()
        {
            Singleton<WindowManager>.Instance.OpenUI<UI_Sheep>();
        }
    }
    
    public class CMD_SheepWin : AbstractCommand
    {
        protected override void OnExecute()
        {
            UIKit.ClosePanel<UI_Sheep>();
        }
    }
    
    public class CMD_Evolve : AbstractCommand
    {
        protected override void OnExecute()
        {
            GameModel model = this.GetModel<GameModel>();
            var era = model.Era.Value;
            // Era 5 is final, so evolving there changes nothing, not even money or items.
            if(era==5)
            {
                return;
            }
            
            switch(era)
            {
                case 1:
                    model.Era.Value = model.Direction>0?2:4;
                    break;
                case 2:
                    model.Era.Value = 3;
                    break;
                case 3:
                    model.Era.Value = 5;
                    break;
            }
            
            // Items are rebuilt from the new era's DataUp rows 1 to 10, keyed by row id. Only row
            // 1 starts owned, at level 1 with its drop as speed; the rest start at level 0 and
            // speed 0.
            model.UpItems.Clear();
            for(int i=1;i<=10;i++)
            {
                var data = SDATA.DataUp.getData(model.Era.Value,i);
                UpItem up = new UpItem();
                up.id=data.getId();
                up.level = i==1?1:0;
                up.cost = data.getCost();
                up.speed = (i==1?data.getDrop():0);
                model.UpItems.Add(data.getId().ToString(),up);
                this.GetUtility<DataBase>().SaveString("UpItems",JsonMapper.ToJson(model.UpItems));
            }
            model.Money.Value = 0;
            // This must run after the rebuild, so that TotalSpeed equals the first item's drop
            // alone.
            this.SendCommand<CMD_UpdateTotalSpeed>();
            this.SendEvent<Event_EraChanged>();
            Singleton<WindowManager>.Instance.OpenUI<UI_Evolve>();
        }
    }

    public class CMD_UpdateDirection : AbstractCommand
    {
        private int n;
        public CMD_UpdateDirection(int n)
        {
            this.n = n;
        }
        protected override void OnExecute()
        {
            GameModel model = this.GetModel<GameModel>();
            // Positive steps lead to era 2 at the next evolution from era 1, and negative steps
            // lead to era 4.
            model.Direction += n;
            
            this.GetUtility<DataBase>().SaveInt("Direction",this.GetModel<GameModel>().Direction);
        }
    }
    
    public class CMD_AddMoney : AbstractCommand
    {
        private long count;
        public CMD_AddMoney(double count)
        {
            // The cast truncates toward zero, so 2.9 adds 2 and -2.9 subtracts 2.
            this.count = (long) count;
        }

        protected override void OnExecute()
        {
            this.GetModel<GameModel>().Money.Value += count;
        }
    }

    public class CMD_UpLevel : AbstractCommand
    {
        private int id;
        private int lv;
        public CMD_UpLevel(int id,int lv)
        {
            this.id=id;
            this.lv=lv;
        }
        protected override void OnExecute()
        {
            GameModel model = this.GetModel<GameModel>();
            var up = model.UpItems[id.ToString()];
            // Each level costs the current cost, after which cost grows by AppConfig.COST_DEFINE
            // and speed by 10%, stopping at level 100. For example, a drop of 10 gives speed 11 at
            // level 1 and 12.1 at level 2.
            for(int i=0;i<lv;i++)
            {
                if(up.level>=100)
                {
                    return;
                }

                model.Money.Value -= (long) up.cost;
                up.level+=1;
             
                // A level-0 item has speed 0, so the first level seeds it from the era's drop
                // before the 10% raise.
                if(up.level==1)
                {
                    up.speed = SDATA.DataUp.getData(model.Era,id).getDrop();
                }
                up.cost *= AppConfig.COST_DEFINE;
                up.speed *= 1.1f;
            }
            this.GetUtility<DataBase>().SaveString("UpItems",JsonMapper.ToJson(model.UpItems));
            
            this.SendCommand<CMD_UpdateTotalSpeed>();
            this.SendEvent<Event_LvChanged>();
        }
    }

    public class CMD_UpdateTotalSpeed : AbstractCommand
    {
        protected override void OnExecute()
        {
            GameModel model = this.GetModel<GameModel>();
            // The total is reset first so that repeated calls do not add onto the previous total.
            model.TotalSpeed = 0;
            foreach(UpItem up in model.UpItems.Values)
            {
                model.TotalSpeed += up.speed;
            }
        }
    }
}
