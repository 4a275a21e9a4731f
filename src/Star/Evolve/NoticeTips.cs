/*
 * Shows a modal notice panel whose text, optional title and button layout come from the
 * NoticeTipsData passed at open. OnInit reads that data once. Type 0 shows a single OK button and
 * type 1 shows a Yes/No pair; each button sends its matching command through the game architecture
 * and then closes the panel. OnClose removes the listeners that OnInit added.
 */
using DG.Tweening;
using UnityEngine;
using QFramework;
using UnityEngine.UI;


namespace Star.Evolve
{
	public class NoticeTips : UIPanel, IController
	{
		public const string Name = "NoticeTips";

		[SerializeField]
		public UnityEngine.UI.Button BtnOK;
		[SerializeField]
		public UnityEngine.UI.Button BtnYes;
		[SerializeField]
		public UnityEngine.UI.Button BtnNo;
		[SerializeField]
		public UnityEngine.UI.Text Content;
		[SerializeField]
		public UnityEngine.UI.Image TitleBg;
		[SerializeField]
		public UnityEngine.UI.Text Title;

		protected override void ClearUIComponents()
		{
			BtnOK = null;
			BtnYes = null;
			BtnNo = null;
			Content = null;
			TitleBg = null;
			Title = null;

			// This goes through the mData setter, so the base panel's mUIData is cleared too, and
			// a later read of mData yields a fresh empty NoticeTipsData.
			mData = null;
		}

		public NoticeTipsData Data
		{
			get { return mData; }
		}

		NoticeTipsData mPrivateData = null;
		private NoticeTipsData mData
		{
			get
			{
				// The getter lazily creates an empty data object, so Data never returns null, even
				// before OnInit runs.
				return mPrivateData ?? (mPrivateData = new NoticeTipsData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as NoticeTipsData ?? new NoticeTipsData();
			// A missing argument or a negative type only logs an error. Setup then continues with
			// whatever the data holds, and a type other than 0 or 1 leaves the buttons as they
			// are.
			if (uiData == null || mData.type < 0)
			{
				Debug.LogError("创建弹板报错");
			}

			if (mData.type == 0)
			{
				BtnOK.gameObject.SetActive(true);
				BtnYes.gameObject.SetActive(false);
				BtnNo.gameObject.SetActive(false);
				BtnOK.onClick.AddListener((() => {
					this.SendCommand(mData.okCommand);
					CloseSelf();
				}));
			}
			else if (mData.type == 1)
			{
				BtnOK.gameObject.SetActive(false);
				BtnYes.gameObject.SetActive(true);
				BtnNo.gameObject.SetActive(true);
				BtnYes.onClick.AddListener((() =>
				{
					this.SendCommand(mData.yesCommand);
					CloseSelf();
				}));
				BtnNo.onClick.AddListener((() =>
				{
					this.SendCommand(mData.noCommand);
					CloseSelf();
				}));
			}
			
			Content.text = mData.content;
			// A null title hides the title background; an empty string still shows it.
			if (mData.title != null)
			{
				TitleBg.gameObject.SetActive(true);
				Title.text = mData.title;
			}
			else
			{
				TitleBg.gameObject.SetActive(false);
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
			BtnOK.onClick.RemoveAllListeners();
			BtnYes.onClick.RemoveAllListeners();
			BtnNo.onClick.RemoveAllListeners();
		}

		public IArchitecture GetArchitecture()
		{
			return Architecture<GameArchitecture>.Interface;
		}
	}
}
