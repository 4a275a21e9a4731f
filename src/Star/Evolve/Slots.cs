/*
 * Runs a slot-machine panel: the start button plays the spin animation on zhuanpan and draws an
 * outcome, and DragonBones frame events drive the rest. The spin's "end" event plays the result
 * animation chosen by outcome, and its "texiao" event starts the effect animation. The effect's
 * "end" event then applies the result: outcome 0 opens UI_Battle, 1 plays the diaoqian animation
 * and grants money after a delay, and any other value opens UI_RandomEvent. The outcome field is
 * the state shared between the draw and these callbacks.
 */
using System;
using DG.Tweening;
using DragonBones;
using Model;
using QFramework;
using SDATA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Star.Evolve
{
	public class Slots : UIPanel,IController
	{
		public const string Name = "Slots";
		
		[SerializeField]
		public UnityEngine.UI.Button BtnStart;
		[SerializeField]
		public UnityEngine.Transform zhuanpan;
		[SerializeField]
		public UnityEngine.UI.Button BtnClose;
		[SerializeField]
		public UnityEngine.Transform diaoqian;
		[SerializeField]
		public UnityEngine.Transform effect;
		
		protected override void ClearUIComponents()
		{
			BtnStart = null;
			zhuanpan = null;
			BtnClose = null;
			diaoqian = null;
			effect = null;
			
			mData = null;
		}
		
		public SlotsData Data
		{
			get { return mData; }
		}
		
		SlotsData mPrivateData = null;
		private SlotsData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new SlotsData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
		private GameModel gameModel;
		/// <summary>
		/// DoSlots sets this, and EndSlots and CompleteListener read it later, so it must not
		/// change between a spin's start and the end of its effect.
		/// </summary>
		private int outcome;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as SlotsData ?? new SlotsData();

			gameModel = this.GetModel<GameModel>();
			BtnClose.onClick.AddListener(CloseSelf);
			BtnStart.onClick.AddListener(DoSlots);
			// Each listener is added once, so one spin's events reach each of them once.
			zhuanpan.gameObject.GetComponent<UnityArmatureComponent>().AddDBEventListener(EventObject.FRAME_EVENT, (type, eventObject) =>
			{
				if (eventObject.name.Equals("end"))
					EndSlots();
			});
			zhuanpan.gameObject.GetComponent<UnityArmatureComponent>().AddDBEventListener(EventObject.FRAME_EVENT, EffectListener);
			effect.GetComponent<UnityArmatureComponent>().AddDBEventListener(EventObject.FRAME_EVENT, (s, eventObject) =>
			{
				if (eventObject.name.Equals("end"))
					CompleteListener();
			});
		}

		private void DoSlots()
		{
			UnityArmatureComponent targetArmatureComponent = zhuanpan.gameObject.GetComponent<UnityArmatureComponent>();
			// Disabling the Button component stops further clicks until CompleteListener
			// re-enables it, so outcome is not redrawn mid-spin.
			BtnStart.enabled = false;
			targetArmatureComponent.animation.Play("kaishi", 1);
			outcome = RandomManager.Instance.NextInt(10);
			// From era 2 on, a first draw of 2 or more is redrawn with NextInt(2). For example,
			// era 3 with a first draw of 7 is redrawn, while era 1 keeps the 7 and ends in the
			// default branch.
			if (outcome >= 2 && gameModel.Era.Value > 1)
			{
				outcome = RandomManager.Instance.NextInt(2);
			}
		}

		private void EndSlots()
		{
			UnityArmatureComponent targetArmatureComponent = zhuanpan.gameObject.GetComponent<UnityArmatureComponent>();
			switch (outcome)
			{
				case 0:
					targetArmatureComponent.animation.Play("zhandou", 1);
					break;
				case 1:
					targetArmatureComponent.animation.Play("qian", 1);
					break;
				default:
					targetArmatureComponent.animation.Play("shijian", 1);
					break;	
			}
		}

		private void EffectListener(string type, EventObject eventobject)
		{
			if (eventobject.name.Equals("texiao"))
			{
				effect.gameObject.SetActive(true);
				UnityArmatureComponent targetArmatureComponent = effect.GetComponent<UnityArmatureComponent>();
				targetArmatureComponent.animation.Play("kaishi", 1);
			}
		}

		private void CompleteListener()
		{
			BtnStart.enabled = true;
			switch (outcome)
			{
				case 0:
					CloseSelf();
					WindowManager.Instance.OpenUI<UI_Battle>();
					break;
				case 1:
					UnityArmatureComponent targetArmatureComponent = diaoqian.gameObject.GetComponent<UnityArmatureComponent>();
					diaoqian.gameObject.SetActive(true);
					targetArmatureComponent.armature
						.GetSlot("icon_huobi_1").displayIndex = DataEra.getData(gameModel.Era.Value).getIndex() - 1;
					targetArmatureComponent.armature
						.GetSlot("icon_huobi_11").displayIndex = DataEra.getData(gameModel.Era.Value).getIndex() - 1;
					targetArmatureComponent.armature
						.GetSlot("icon_huobi_12").displayIndex = DataEra.getData(gameModel.Era.Value).getIndex() - 1;
					targetArmatureComponent.animation.Play("kaishi", 1);
					// Invoke looks the method up by name, so renaming DiaoQianCompleteListener
					// breaks this call. The money is granted 1.63 s after the animation starts.
					Invoke("DiaoQianCompleteListener",1.63f);
					break;
				default:
					CloseSelf();
					WindowManager.Instance.OpenUI<UI_RandomEvent>();
					break;	
			}
		}

		private void DiaoQianCompleteListener()
		{
			// The reward is TotalSpeed times 300, and the tip shows that same amount cast to long.
			this.SendCommand(new CMD_AddMoney(gameModel.TotalSpeed * 300));
			CodeHelper.SimpleTips("×" +  CodeHelper.SetTextNumberPub((long) (gameModel.TotalSpeed * 300)),
				DataEra.getData(gameModel.Era.Value).getIcon());
			diaoqian.gameObject.SetActive(false);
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
			BtnClose.onClick.RemoveListener(CloseSelf);
			BtnStart.onClick.RemoveListener(DoSlots);
			gameModel = null;
		}

		public IArchitecture GetArchitecture()
		{
			return Architecture<GameArchitecture>.Interface;
		}
	}
}
