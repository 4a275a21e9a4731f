using Star.Evolve;

namespace QFramework.Example
{
	/// <summary>
	/// Splash panel of the SDK start: once shown it waits a moment, closes and opens the main screen.
	/// </summary>
	public class Logo : UIPanel
	{
		public const string Name = "Logo";

		protected override void ClearUIComponents()
		{
			mData = null;
		}

		public LogoData Data
		{
			get { return mData; }
		}

		LogoData mPrivateData = null;
		private LogoData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new LogoData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as LogoData ?? new LogoData();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
		}

		protected override void OnShow()
		{
			Invoke("ShowMain", 2f);
		}

		private void ShowMain()
		{
			CloseSelf();
			Singleton<WindowManager>.Instance.InitMainUI();
		}

		protected override void OnHide()
		{
		}

		protected override void OnClose()
		{
		}
	}

	public class LogoData : UIPanelData
	{
	}
}
