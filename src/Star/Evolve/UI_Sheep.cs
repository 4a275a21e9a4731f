/*
 * Tile-matching mini-game. Every child of Touch is a tile whose BtnTools lists the tiles above it
 * (tmpUP) and below it (tmpDown). Clicking a tile hides it, uncovers the tiles below and flies a
 * copy into the bar, where copies with the same icon are kept side by side. When a copy lands, it
 * is inserted into listUse and CheckDelete clears any run of three; other flights are paused
 * during the insert and resumed afterwards. Clearing every tile, the bar and all flights closes
 * the panel and sends CMD_Evolve, while seven live copies in the bar show a failure notice whose
 * okCommand closes this panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DragonBones;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using Model;
using Random = System.Random;

namespace Star.Evolve
{
    // Generate Id:75b68f68-f349-4c95-ba8d-f2d25850c003
    public class UI_Sheep : UIPanel,IController
    {
        public const string Name = "UI_Sheep";

        [SerializeField] public Button BtnClose;
        [SerializeField] public Button BtnOut;
        [SerializeField] public Button BtnRe;
        [SerializeField] public Button BtnWash;
        [SerializeField] public RectTransform Touch;
        [SerializeField] public Image Use;
        [SerializeField] public Image Btn_Tmp;
        
        /// <summary>
        /// Tiles keyed by GameObject name, filled once in InitStartGroup.
        /// </summary>
        private Dictionary<string, GameObject> btns = new Dictionary<string, GameObject>();

        /// <summary>
        /// Copies currently in the bar, in slot order. Slot i sits at local x = -520 + 170 × i, so
        /// slot 0 is at -520 and slot 6 at 500.
        /// </summary>
        private List<GameObject> listUse = new List<GameObject>();
        /// <summary>
        /// Flights that have not landed yet. A landing copy removes its own tweener, and CheckEnd
        /// waits until this list is empty.
        /// </summary>
        private List<Tweener> tweens = new List<Tweener>();

        protected override void ClearUIComponents()
        {
            BtnClose = null;
            BtnOut = null;
            BtnRe = null;
            BtnWash = null;
            Touch = null;
            Use = null;
            Btn_Tmp = null;
            
            mData = null;
        }
        
        public UI_SheepData Data
        {
            get
            {
                return mData;
            }
        }

        UI_SheepData mPrivateData = null;
        /// <summary>
        /// Created on demand; the setter also stores the value as the base panel's mUIData.
        /// </summary>
        UI_SheepData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UI_SheepData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UI_SheepData ?? new UI_SheepData();

            InitStartGroup();
            
            BtnClose.onClick.AddListener(CloseSelf);
            
            // The three tool buttons only show a fixed tip and change no state.
            BtnOut.onClick.AddListener(() =>
            {
                CodeHelper.SimpleTips("道具数量不足");
            });
            
            BtnRe.onClick.AddListener(() =>
            {
                CodeHelper.SimpleTips("道具数量不足");
            });
            
            BtnWash.onClick.AddListener(() =>
            {
                CodeHelper.SimpleTips("道具数量不足");
            });
        }

        private void CheckTop(GameObject obj)
        {
            // Touch is the container, so it gets no shader update.
            if(obj.name.Equals("Touch"))
            {
                return;
            }
            var btnTools = obj.GetComponent<BtnTools>();
            // The shader flag is whether any tile still lies on top of this one.
            CodeHelper.SetShader(obj,btnTools.tmpUP.Count>0);
        }
        
        private void InitStartGroup()
        {
            // Tile names must be unique, because btns.Add throws on a repeated name.
            GetChildren(Touch.gameObject, false).ForEach(obj =>
            {
                btns.Add(obj.name,obj);
            });
            btns.ForEach( e => {
                e.Value.SetActive(true);
                // InitTmp runs on every tile before InitData, which reads tmpUP through CheckTop.
                e.Value.GetComponent<BtnTools>().InitTmp();
            });
            
            InitData();
        }

        private void InitData()
        {
            Random r = new Random();
            List<int> nums = new List<int>();
            // Builds 18 icon numbers, six each of 1, 2 and 3, each inserted at a random position.
            // Tiles take them in btns order, so more than 18 tiles would index past the list; with
            // 18 tiles, each icon splits into two triples.
            for(int i=0;i<3;i++)
            {
                for(int j=0;j<6;j++)
                {
                    nums.Insert(r.Next(nums.Count),i+1);
                }
            }
            
            var numIndex = -1;
            btns.ForEach( e => {
                var obj = e.Value;
                CheckTop(obj);
                var iconIndex = nums[++numIndex];
                obj.transform.Find("icon").GetComponent<Image>().sprite = Singleton<AtlasManager>.Instance.GetIcon("icon_huobi_"+iconIndex);
                obj.SetActive(true);
                
                // Old handlers are cleared before the click is added, so rerunning InitData leaves
                // one handler per tile.
                obj.GetComponent<Button>().onClick.RemoveAllListeners();
                obj.GetComponent<Button>().onClick.AddListener(delegate
                {
                    obj.SetActive(false);
                    
                    // Removing this tile's name from each lower tile's tmpUP uncovers that tile,
                    // and CheckTop refreshes its look.
                    obj.GetComponent<BtnTools>().tmpDown.ForEach(down =>
                    {
                        down.Value.GetComponent<BtnTools>().tmpUP.Remove(obj.name);
                        CheckTop(down.Value);
                    });
                    
                    //同花色应该靠右
                    var index = listUse.Count;
                    // The target slot is just after the last bar copy with the same icon, or at
                    // the end if there is none. For example, with bar A,A,B a click on A gives
                    // index 2, which is x = -180.
                    for(int i=0;i<listUse.Count;i++)
                    {
                        var icon = listUse[i].transform.Find("icon").GetComponent<Image>().sprite.name;
                        if(obj.transform.Find("icon").GetComponent<Image>().sprite.name.Equals(icon))
                        {
                            index = i+1;
                        }
                    }
                    
                    // The copy starts where the clicked tile is, takes its sprite and flies for
                    // 0.5 s to the target slot. DOScale(1,0) sets full size at once.
                    var clone = Instantiate(Btn_Tmp.gameObject, Btn_Tmp.gameObject.transform.position, Btn_Tmp.gameObject.transform.rotation);
                    clone.gameObject.transform.parent= Btn_Tmp.gameObject.transform.parent;
                    clone.gameObject.transform.DOScale(1,0);
                    clone.gameObject.transform.SetPositionAndRotation(obj.transform.position, obj.transform.rotation);
                    clone.gameObject.transform.Find("icon").gameObject.GetComponent<Image>().sprite=obj.gameObject.transform.Find("icon").gameObject.GetComponent<Image>().sprite;
                    clone.SetActive(true);
                    Tweener t = clone.gameObject.transform.DOLocalMove(new Vector3(-520+170*index,0,0),0.5f);
                    tweens.Add(t);
                    
                    t.OnComplete(() =>
                    {
                        tweens.Remove(t);
                        //动画只能排队 否则setIndex不准
                        foreach (Tweener item in tweens)
                        {
                            if(item.IsPlaying())
                            {
                                item.Pause();
                            }
                        }
                        
                        // The index is recomputed on landing because other copies may have landed
                        // or been cleared during the flight, shifting the slots.
                        index = listUse.Count;
                        for(int i=0;i<listUse.Count;i++)
                        {
                            var icon = listUse[i].transform.Find("icon").GetComponent<Image>().sprite.name;
                            if(obj.transform.Find("icon").GetComponent<Image>().sprite.name.Equals(icon))
                            {
                                index = i+1;
                            }
                        }
                        
                        // After the insert, every copy snaps to its slot x so the bar has no gaps.
                        listUse.Insert(index,clone);
                        for(int i=0;i<listUse.Count;i++)
                        {
                            listUse[i].transform.DOLocalMoveX(-520+170*i,0);
                        }
                        
                        CheckDelete();
                    });
                });
            });
        }

        private void CheckDelete()
        {
            // Scans for the first run of three identical icons next to each other. Matching icons
            // are always grouped, so a run marks a match. Tiles whose effect already plays are
            // being removed: they break a run and do not count towards a full bar.
            var lastIcon = "";
            var selectIndex = -1;
            var lastCount = 0;
            var removing = 0;
            
            for(int i=0;i<listUse.Count;i++)
            {
                if(listUse[i].transform.Find("effect").gameObject.activeSelf)
                {
                    removing++;
                    lastIcon = "";
                    lastCount = 0;
                }
                else if(i==0)
                {
                    lastIcon=listUse[i].transform.Find("icon").gameObject.GetComponent<Image>().sprite.name;
                    lastCount = 1;
                }
                else if(listUse[i].transform.Find("icon").gameObject.GetComponent<Image>().sprite.name.Equals(lastIcon))
                {
                    lastCount++;
                }
                else
                {
                    lastIcon = listUse[i].transform.Find("icon").gameObject.GetComponent<Image>().sprite.name;
                    lastCount = 1;
                }

                if(lastCount==3)
                {
                    selectIndex = i;
                    break;
                }
            }

            // A run of three ends at index 2 or later, so any run that was found passes this
            // check.
            if(selectIndex>0)
            {
                for(var i=0;i<=2;i++)
                {
                    var index = selectIndex-i;
                    var obj = listUse[index];
                    //播放动画
                    UnityArmatureComponent effect = obj.transform.Find("effect").GetComponent<UnityArmatureComponent>();
                    // The visible effect marks the copy as being removed, and CheckDelete counts
                    // it in removing on later scans.
                    effect.gameObject.SetActive(true);
                    // Plays the clip once at triple speed; removal waits for its frame event named
                    // end.
                    effect.animation.timeScale = 3f;
                    effect.animation.Play("kaishi",1);
                    effect.AddDBEventListener(EventObject.FRAME_EVENT,(type,eventObject)=>
                    {
                        if(eventObject.name.Equals("end"))
                        {
                            // Each of the three copies removes itself in its own handler, and each
                            // handler ends with CheckEnd, so only the last removal can find the
                            // bar empty.
                            listUse.Remove(obj);
                            obj.DestroySelf();
                            for(int j=0;j<listUse.Count;j++)
                            {
                                listUse[j].transform.DOLocalMoveX(-520+170*j,0);
                            }

                            if(CheckEnd())
                            {
                                CloseSelf();
                                this.SendCommand<CMD_Evolve>();
                            }
                            else
                            {
                                //继续动画
                                foreach (Tweener item in tweens)
                                {
                                    // Flights that were paused during a landing resume here once
                                    // the game is not over.
                                    if(!item.IsPlaying())
                                    {
                                        item.Play();
                                    }
                                }
                            }
                        }
                    });
                }
            }
            else
            {
                // Only copies not already being cleared count. Seven of them, the last at slot 6
                // with x = 500, trigger the failure notice.
                if(listUse.Count - removing >= 7)
                {
                    Singleton<WindowManager>.Instance.OpenUI<NoticeTips>(new NoticeTipsData()
                    {
                        title = "挑战失败",type =0,content = "很遗憾挑战没有成功!请再接再厉!",
                        okCommand = new CMD_SheepWin()
                    });
                }
                //继续动画
                foreach (Tweener item in tweens)
                {
                    if(!item.IsPlaying())
                    {
                        item.Play();
                    }
                }
            }
        }

        private bool CheckEnd()
        {
            // The game counts as won only when every tile is hidden, the bar is empty and no copy
            // is still flying.
            foreach (var item in btns)
            {
                if(item.Value.activeSelf)
                {
                    return false;
                }
            }
            if(listUse.Count>0)
            {
                return false;
            }
            if(tweens.Count>0)
            {
                return false;
            }
            return true;
        }
        
        //获取所有子节点
        private List<GameObject> GetChildren(GameObject obj, bool init = false)
        {
            
            List<GameObject> list = new List<GameObject>();
            // With init false, only active descendants are returned. Nodes named icon, and any
            // node named like obj (including obj itself), are left out at any depth.
            foreach (Transform child in init ? obj.transform.GetComponentsInChildren<Transform>(true) : obj.transform.GetComponentsInChildren<Transform>()) //get all child
            {
                if (!child.gameObject.name.Equals("icon")&&!obj.gameObject.name.Equals(child.gameObject.name)) //Excluding yourself
                {
                    list.Add(child.gameObject);
                }
            }

            return list;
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
        }

        /// <summary>
        /// Gives SendCommand in this panel the game's shared architecture.
        /// </summary>
        public IArchitecture GetArchitecture()
        {
            return GameArchitecture.Interface;
        }
    }
}
