/*
 * Settings panel with a button that opens the privacy settings window, a button that closes the
 * panel, and a BtnOn/BtnOff pair that switches sound, music and voice together. The pair acts as a
 * toggle: pressing the visible button turns all three off or on and swaps which of the two is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using ByteDance.Union;
using ByteDance.Union.PersonalPrivacySetting;

namespace Star.Evolve
{
	// Generate Id:fc2e03b1-6d28-4e51-b1fb-8019cd997a6f
	public class UI_Setting : UIPanel
	{
		public const string Name = "UI_Setting";
		
		[SerializeField] public UnityEngine.UI.Button BtnClose;
		[SerializeField] public UnityEngine.UI.Button BtnSetting;
		[SerializeField] public UnityEngine.UI.Button BtnOn;
		[SerializeField] public UnityEngine.UI.Button BtnOff;
		
		protected override void ClearUIComponents()
		{
			BtnClose = null;
			BtnSetting = null;
			BtnOn = null;
			BtnOff = null;
			
			mData = null;
		}
		
		public UI_SettingData Data
		{
			get
			{
				return mData;
			}
		}

		UI_SettingData mPrivateData = null;
		/// <summary>
		/// Created lazily so Data is never null; the setter mirrors the value into the base
		/// mUIData.
		/// </summary>
		UI_SettingData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UI_SettingData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
		
		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UI_SettingData ?? new UI_SettingData();
			
			BtnSetting.onClick.AddListener(()=>
			{
				//隐私设置页
				Singeton<LGPersonalPrivacySettingService>.Instance.OpenPersonalPrivacySettingsWindow();
			});

			BtnClose.onClick.AddListener(() =>
			{
				CloseSelf();
			});

			BtnOn.onClick.AddListener(() =>
			{
				// BtnOn is visible while audio is on, so pressing it mutes all three channels and
				// shows BtnOff.
				AudioKit.Settings.IsSoundOn.Value = false;
				AudioKit.Settings.IsMusicOn.Value = false;
				AudioKit.Settings.IsVoiceOn.Value = false;
				BtnOn.gameObject.SetActive(false);
				BtnOff.gameObject.SetActive(true);
			});
			
			BtnOff.onClick.AddListener(() =>
			{
				// Does the reverse of BtnOn: re-enables all three channels and shows BtnOn again.
				AudioKit.Settings.IsSoundOn.Value = true;
				AudioKit.Settings.IsMusicOn.Value = true;
				AudioKit.Settings.IsVoiceOn.Value = true;
				BtnOn.gameObject.SetActive(true);
				BtnOff.gameObject.SetActive(false);
			});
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
	}
}
