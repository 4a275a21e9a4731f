/*
 * Panel that shows one randomly chosen event from the DataRand table, with its title, text and up
 * to four answer buttons. OnInit picks the row and wires each button through AddBtnListener. A
 * chosen answer applies its effect through a command, closes this panel and opens Slots. OnClose
 * strips the button handlers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using QFramework;
using ByteDance.Union;
using Model;

namespace Star.Evolve
{
    // Generate Id:96b04c12-aa61-4c34-9a11-160a94b94f37
    public class UI_RandomEvent : UIPanel,IController
    {
        public const string Name = "UI_RandomEvent";
        
        [SerializeField] public UnityEngine.UI.Button BtnClose;
        [SerializeField] public UnityEngine.UI.Text TitleText;
        [SerializeField] public UnityEngine.UI.Image ImgBanner;
        [SerializeField] public UnityEngine.UI.Text ContentText;
        [SerializeField] public UnityEngine.UI.Button Btn_1;
        [SerializeField] public UnityEngine.UI.Button Btn_2;
        [SerializeField] public UnityEngine.UI.Button Btn_3;
        [SerializeField] public UnityEngine.UI.Button Btn_4;

        protected override void ClearUIComponents()
        {
            BtnClose = null;
            TitleText = null;
            ImgBanner = null;
            ContentText = null;
            Btn_1 = null;
            Btn_2 = null;
            Btn_3 = null;
            Btn_4 = null;
            
            mData = null;
        }
		
        public UI_RandomEventData Data
        {
            get
            {
                return mData;
            }
        }

        UI_RandomEventData mPrivateData = null;
        /// <summary>
        /// The data object is created on first read, so Data is never null. Setting it also updates
        /// the base panel's mUIData.
        /// </summary>
        UI_RandomEventData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UI_RandomEventData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
        GameModel gameModel;
        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UI_RandomEventData ?? new UI_RandomEventData();
            
            // The model is cached for the click handlers, which read TotalSpeed and Era when a
            // button is pressed, not at init.
            gameModel = this.GetModel<GameModel>();
            
            List<SDATA.DataRand> datas = SDATA.DataRand.getAllData();
            // The row index comes from RandomManager, bounded by the row count.
            SDATA.DataRand data = datas[Singleton<RandomManager>.Instance.NextInt(datas.Count)];
            TitleText.text = data.getName();
            ContentText.text = data.getContent();
            AddBtnListener(Btn_1,data.getOptionA(),data.getEffectA(),data.getNumA(),"A");
            AddBtnListener(Btn_2,data.getOptionB(),data.getEffectB(),data.getNumB(),"B");
            AddBtnListener(Btn_3,data.getOptionC(),data.getEffectC(),data.getNumC(),"C");
            AddBtnListener(Btn_4,data.getOptionD(),data.getEffectD(),data.getNumD(),"D");
        }

        private void AddBtnListener(Button btn,string option,int effect,int num,string index)
        {
            // An option text of "-1" marks an unused slot and hides its button.
            if(!option.Equals("-1"))
            {
                btn.gameObject.SetActive(true);
                btn.transform.Find("Text").GetComponent<Text>().text = index+".    "+option;
                // Only positive effects get a handler, so a shown button with effect 0 or less
                // does nothing when clicked. Effects 1 and 2 change the model; any higher value
                // just closes the panel and opens Slots.
                if(effect>0)
                {
                    btn.onClick.AddListener(() =>
                    {
                        if(effect==1)
                        {
                            this.SendCommand(new CMD_UpdateDirection(num));
                            // The tip shows the magnitude, negating num when it is negative so
                            // that both branches print a positive number.
                            CodeHelper.SimpleTips(num>0?"向智力方向进化+"+ num:"向体能方向进化+"+ -num);
                        }
                        else if(effect==2)
                        {
                            // The reward is num times the current TotalSpeed, truncated; for
                            // example, 12.5 and 60 give 750.
                            long count = (long) (gameModel.TotalSpeed * num);
                            this.SendCommand(new CMD_AddMoney(count));
                            
                            CodeHelper.SimpleTips("×" +CodeHelper.SetTextNumberPub(count),SDATA.DataEra.getData(gameModel.Era.Value).getIcon());
                        }
                        // For every positive effect, the panel closes before Slots opens.
                        CloseSelf();
                        Singleton<WindowManager>.Instance.OpenUI<Slots>();
                    });
                }
            }
            else
            {
                btn.gameObject.SetActive(false);
            }
        }
        protected override void OnOpen(IUIData uiData = null)
        {

        }
        
        protected override void OnShow()
        {
            
        }
        
        protected override void OnHide()
        {
        }
        
        protected override void OnClose()
        {
            // Removes the handlers that OnInit attached, so a later OnInit on these buttons does
            // not stack a second set.
            Btn_1.onClick.RemoveAllListeners();
            Btn_2.onClick.RemoveAllListeners();
            Btn_3.onClick.RemoveAllListeners();
            Btn_4.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Links GetModel and SendCommand in this panel to the game's architecture.
        /// </summary>
        public IArchitecture GetArchitecture()
        {
            return GameArchitecture.Interface;
        }
    }
}
