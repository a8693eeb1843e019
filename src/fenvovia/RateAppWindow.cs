/*
 * Asks the player to rate the app. The get button logs the event, opens the rating flow, counts
 * the attempt in the day model, saves that model as JSON to AdsModels, and closes. The close
 * button plays a click and animates out. Listeners are bound in OnEnable and unbound in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace fenvovia
{
	public class RateAppWindow : BaseUIWindow
	{
		public Button get_button;
		public Button close_button;

		private bool isOnClick = false;
	
		void OnEnable()
		{
			get_button.onClick.AddListener(gotoRateApp);
			close_button.onClick.AddListener(Close);
		}
	
		void OnDisable()
		{
			get_button.onClick.RemoveListener(gotoRateApp);
			close_button.onClick.RemoveListener(Close);
		}

		void Close()
		{
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			CloseWithAnimation();
		}

		private void gotoRateApp()
		{
			Singleton<EventLogger>.Instance.LogEventTotal("rate_us", "action", "show");
			MonoSingleton<TriggerController>.Instance.goto_RateApp = true;
			isOnClick = true;
			RateApp.RateUs();
			MonoSingleton<TriggerController>.Instance.GameDay_model.rateApp_time++;
			Singleton<CommonDataManager>.Instance.AdsModels = JsonMapper.ToJson(MonoSingleton<TriggerController>.Instance.GameDay_model);
			CloseSelf();
		}
	}
}
