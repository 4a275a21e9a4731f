/*
 * Shows an era-advance animation and then the panels naming the old and new eras. OnShow fills the
 * era texts from the current era's DataEra record, picks the figure frame, starts the donghua
 * animation and listens for its frame events. An "icon" event reveals the ren group. An
 * "eventName" event pops TitleBg and content, stops listening and hides donghua. The close button
 * becomes usable only when the content tween finishes.
 */
using System;
using DG.Tweening;
using DragonBones;
using QFramework;
using SDATA;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Star.Evolve
{
	public class UI_Evolve : UIPanel,IController
	{
		public const string Name = "UI_Evolve";
		[SerializeField] public UnityEngine.UI.Button btnClose;
		[SerializeField]
		public UnityEngine.UI.Image TitleBg;
		[SerializeField]
		public UnityEngine.UI.Image content;
		[SerializeField]
		public UnityEngine.RectTransform Era;
		[SerializeField]
		public UnityEngine.UI.Text oldEra;
		[SerializeField]
		public UnityEngine.UI.Text newEra;
		[SerializeField]
		public UnityEngine.RectTransform Money;
		[SerializeField]
		public UnityEngine.UI.Text textMoney;
		[SerializeField]
		public UnityEngine.RectTransform ren;
		[SerializeField]
		public UnityEngine.Transform donghua;
		
		protected override void ClearUIComponents()
		{
			btnClose = null;
			TitleBg = null;
			content = null;
			Era = null;
			oldEra = null;
			newEra = null;
			Money = null;
			textMoney = null;
			ren = null;
			donghua = null;
			mData = null;
		}

		public UI_EvolveData Data
		{
			get { return mData; }
		}

		UI_EvolveData mPrivateData = null;
		private UI_EvolveData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UI_EvolveData());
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
			mData = uiData as UI_EvolveData ?? new UI_EvolveData();
			gameModel = this.GetModel<GameModel>();
			btnClose.onClick.AddListener(CloseSelf);
			// Stays disabled until End runs after the content pop-in, so the panel cannot be
			// closed mid-animation.
			btnClose.enabled = false;
		}

		protected override void OnOpen(IUIData uiData = null)
		{
		}

		protected override void OnShow()
		{
			donghua.gameObject.SetActive(true);
			DataEra data = DataEra.getData(gameModel.Era.Value);
			oldEra.text = data.getPrev();
			newEra.text = data.getName();
			UnityArmatureComponent targetArmatureComponent = donghua.gameObject.GetComponent<UnityArmatureComponent>();
			// The era record's getIndexE value picks which display the ren_0 slot shows in the
			// animation.
			targetArmatureComponent.armature.GetSlot("ren_0").displayIndex = data.getIndexE();
			targetArmatureComponent.animation.Play("kaishi",1);
			targetArmatureComponent.AddDBEventListener(EventObject.FRAME_EVENT, EvolveListener);
			
			// Only the child named ren plus the current era is shown. For example, era 3 shows
			// ren3 and hides ren2, ren4 and ren5, while an era outside 2 to 5 hides all four.
			for (int i = 2; i <= 5; i++)
			{
				ren.transform.Find("ren" + i).gameObject.SetActive(gameModel.Era.Value == i);
			}
		}

		private void EvolveListener(string type, EventObject eventObject)
		{
			switch (eventObject.name)
			{
				case "icon":
					ren.gameObject.SetActive(true);
					break;
				case "eventName":
					TitleBg.gameObject.SetActive(true);
					content.gameObject.SetActive(true);
					Era.gameObject.SetActive(true);
					TitleBg.transform.DOScale(0, 0);
					content.transform.DOScale(0, 0);
					TitleBg.transform.DOScale(1,0.5f).SetEase(Ease.OutBack);
					content.transform.DOScale(1,0.5f).SetEase(Ease.OutBack).OnComplete(End);
					// Unregistering here keeps later frame events from re-running this stage;
					// OnShow registers the listener again on the next show.
					donghua.gameObject.GetComponent<UnityArmatureComponent>().RemoveDBEventListener(EventObject.FRAME_EVENT, EvolveListener);
					donghua.gameObject.SetActive(false);
					break;
			}
		}

		private void End()
		{
			btnClose.enabled = true;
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
