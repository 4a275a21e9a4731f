/*
 * Plays a scripted battle animation and pays a reward when it ends. Each stage is chained from the
 * previous one. The background's first frame event walks the xiang and ren figures in, and a frame
 * event from xiang_2 moves them further. The end of that move shows wu, whose frame events switch
 * the figures to their final animations and then pop the Title. The close button stays disabled
 * until the Title tween grants money worth TotalSpeed times 600, and closing reopens Slots.
 */
using System;
using DG.Tweening;
using DragonBones;
using Model;
using QFramework;
using SDATA;
using UnityEngine;
using UnityEngine.UI;

namespace Star.Evolve
{
	public class UI_Battle : UIPanel,IController
	{
		public const string Name = "UI_Battle";
		
		[SerializeField]
		public UnityEngine.UI.Button BtnClose;
		[SerializeField]
		public UnityEngine.Transform battleBg;
		[SerializeField]
		public UnityEngine.Transform xiang_1;
		[SerializeField]
		public UnityEngine.Transform xiang_2;
		[SerializeField]
		public UnityEngine.Transform ren_1;
		[SerializeField]
		public UnityEngine.Transform ren_2;
		[SerializeField]
		public UnityEngine.Transform ren_3;
		[SerializeField]
		public UnityEngine.Transform ren_4;
		[SerializeField]
		public UnityEngine.Transform ren_5;
		[SerializeField]
		public UnityEngine.Transform wu;
		[SerializeField]
		public UnityEngine.UI.Image Title;

		protected override void ClearUIComponents()
		{
			BtnClose = null;
			battleBg = null;
			xiang_1 = null;
			xiang_2 = null;
			ren_1 = null;
			ren_2 = null;
			ren_3 = null;
			ren_4 = null;
			ren_5 = null;
			wu = null;
			Title = null;
			
			mData = null;
		}
		
		public UI_BattleData Data
		{
			get { return mData; }
		}
		
		UI_BattleData mPrivateData = null;
		private UI_BattleData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UI_BattleData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		private GameModel gameModel;
		
		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UI_BattleData ?? new UI_BattleData();
			gameModel = this.GetModel<GameModel>();
			// Kept disabled so the panel cannot close before WuListener pays the reward.
			BtnClose.enabled = false;
			BtnClose.onClick.AddListener((() => {
				CloseSelf();
				WindowManager.Instance.OpenUI<Slots>();
			}));
			UnityArmatureComponent targetArmatureComponent = battleBg.GetComponent<UnityArmatureComponent>();
			targetArmatureComponent.animation.Play("kaishi", 1);
			// The listener reacts to the first frame event of the one-shot "kaishi" play, because
			// it removes itself there.
			targetArmatureComponent.AddDBEventListener(EventObject.FRAME_EVENT, BattleBgListener);
		}

		private void BattleBgListener(string type, EventObject eventobject)
		{
			var bgc = battleBg.GetComponent<UnityArmatureComponent>();
			// Removing itself first keeps the entry stage from running again on later background
			// frame events.
			bgc.RemoveDBEventListener(EventObject.FRAME_EVENT, BattleBgListener);
			bgc.animation.Play("daiji",-1);
			xiang_1.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			xiang_2.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			// The walk-in tweens end at different times, from 1 to 1.5 s. Each figure switches
			// from the looping "zou" walk to its idle animation only when its own tween completes.
			xiang_1.DOLocalMoveX(450,1.125f).OnComplete(() =>
			{
				xiang_1.GetComponent<UnityArmatureComponent>().animation.Play("daiji",1);
			});
			xiang_2.DOLocalMoveX(400,1.25f).OnComplete(() =>
			{
				xiang_2.GetComponent<UnityArmatureComponent>().animation.Play("daiji1",1);
			});
			// From this point, any frame event from xiang_2's armature triggers XiangListener.
			xiang_2.GetComponent<UnityArmatureComponent>().AddDBEventListener(EventObject.FRAME_EVENT, XiangListener);
			
			ren_1.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_2.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_3.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_4.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_5.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_1.DOLocalMoveX(-530,1.375f).OnComplete(() =>
			{
				ren_1.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
			});
			ren_2.DOLocalMoveX(-560,1.5f).OnComplete(() =>
			{
				ren_2.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
			});
			ren_3.DOLocalMoveX(-480,1.25f).OnComplete(() =>
			{
				ren_3.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
			});
			ren_4.DOLocalMoveX(-400,1).OnComplete(() =>
			{
				ren_4.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
			});
			ren_5.DOLocalMoveX(-450,1.125f).OnComplete(() =>
			{
				ren_5.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
			});
		}

		private void XiangListener(string type, EventObject eventobject)
		{
			ren_1.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_2.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_3.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_4.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			ren_5.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			xiang_1.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			xiang_2.GetComponent<UnityArmatureComponent>().animation.Play("zou", -1);
			// All figures move to positions nearer X = 0 than their walk-in targets; for example,
			// ren_1 goes from -530 to -180 and xiang_1 from 450 to 150.
			ren_1.DOLocalMoveX(-180,1);
			ren_2.DOLocalMoveX(-140,1);
			ren_3.DOLocalMoveX(-100,1);
			ren_4.DOLocalMoveX(-70,1);
			ren_5.DOLocalMoveX(-20,1);
			xiang_1.DOLocalMoveX(150,1);
			// xiang_2's 0.5 s move is the shortest in this stage, so wu appears while the other
			// figures still have half a second of their 1 s moves left.
			xiang_2.DOLocalMoveX(200,0.5f).OnComplete(() =>
			{
				wu.gameObject.SetActive(true);
				// Fades into "kaishi" over 0.3 s and plays it once; its "chuxian" and "end" frame
				// events drive WuListener.
				wu.GetComponent<UnityArmatureComponent>().animation.FadeIn("kaishi",0.3f, 1);
				wu.GetComponent<UnityArmatureComponent>().AddDBEventListener(EventObject.FRAME_EVENT, WuListener);
			});
		}

		private void WuListener(string type, EventObject eventobject)
		{
			if (eventobject.name.Equals("chuxian"))
			{
				ren_1.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
				ren_2.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
				ren_3.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
				ren_4.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
				ren_5.GetComponent<UnityArmatureComponent>().animation.Play("daiji",-1);
				xiang_1.GetComponent<UnityArmatureComponent>().animation.Play("si",-1);
				xiang_2.GetComponent<UnityArmatureComponent>().animation.Play("si",-1);
			}
			else if (eventobject.name.Equals("end"))
			{
				wu.gameObject.SetActive(false);
				// A zero-duration scale to 0 sets the Title's starting size before it is shown, so
				// the 0.5 s OutBack tween grows it from nothing.
				Title.transform.DOScale(0, 0);
				Title.gameObject.SetActive(true);
				Title.transform.DOScale(1,0.5f).SetEase(Ease.OutBack).OnComplete(() =>
				{
					// The reward is TotalSpeed times 600, twice the Slots money outcome, and close
					// is enabled only after it is sent.
					this.SendCommand(new CMD_AddMoney(gameModel.TotalSpeed * 600));
					CodeHelper.SimpleTips("×" +  CodeHelper.SetTextNumberPub((long) (gameModel.TotalSpeed * 600)),
						DataEra.getData(gameModel.Era.Value).getIcon());
					BtnClose.enabled = true;
				});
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
		}

		public IArchitecture GetArchitecture()
		{
			return Architecture<GameArchitecture>.Interface;
		}
	}
}
