/*
 * Decides when to show an interstitial ad and a rate-app window after finished levels. It uses a
 * per-day model of games played, ads shown and rate prompts, kept as JSON in
 * CommonDataManager.AdsModels. Each OnFinishLevel message counts a game and arms one check. OpenAD
 * spends that check: it shows an interstitial when the daily limit, ad-removal, VIP and
 * game-interval rules allow and one is ready, and it may open the rate window.
 */
using UnityEngine;
using LitJson;
using fenvovia;
using fenvovia.Network;

namespace fenvovia
{
    public class TriggerController : MonoSingleton<TriggerController>
    {
        bool isRemoveAD;
        private int day;
        const string ADMODEL = "admodel";
        const string plac = "SettlementWindow";
        public GameDayModel GameDay_model;
        public bool goto_RateApp;
        bool is_openAD; //在回退界面播放广告
        const string RATED_APP = "rated_app";

        void Awake()
        {
            // The stored JSON is read at start; when it yields null, a fresh model is created and
            // written back.
            GameDay_model = JsonMapper.ToObject<GameDayModel>(Singleton<CommonDataManager>.Instance.AdsModels);
            if (GameDay_model == null)
            {
                GameDay_model = new GameDayModel();
                Singleton<CommonDataManager>.Instance.AdsModels = JsonMapper.ToJson(GameDay_model);
            }

            Messenger<int>.AddListener(MessageDefines.OnFinishLevel, AddGameCount);
        }

        void AddGameCount(int best)
        {

            GameDay_model.gameTime++;

            is_openAD = true;
        }

        public bool OpenAD(int best = 0)
        {
            bool isOpen = false;
            // is_openAD is cleared on entry, so each finished level allows at most one ad attempt,
            // however often OpenAD is called.
            if (is_openAD)
            {
                is_openAD = false;
                // Read from the server user data on every armed call, before CheckCanShowAD uses
                // it.
                isRemoveAD = MonoSingleton<ServerGameData>.Instance.user.isRemoveAD > 0 ? true : false;
                if (CheckCanShowAD())
                {
                    if (AdMediationManager.Instance.IsCanShowInterstitial())
                    {
                        Singleton<EventLogger>.Instance.LogEventTotal("interstitial_try", "action", "show", false);
                    }
                    else
                    {
                        Singleton<EventLogger>.Instance.LogEventTotal("interstitial_try", "action", "no_ad_" + EventLogger.GetNetworkstates(), false);
                    }
                }


                bool isCanShowInterstitial = AdMediationManager.Instance.IsCanShowInterstitial();
                bool isCanShow = CheckCanShowAD();

                if (isCanShow && isCanShowInterstitial)
                {
                    AdMediationManager.Instance.ShowInterstitialAd(OnAdResult, plac);
                    isOpen = true;
                    // OnAdResult saves the model again after a successful ad.
                    GameDay_model.count++;
                }

                if (CheckShowRateApp())
                {
                    MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.RateAppWindow);
                }
            }

            return isOpen;
        }

        private void OnAdResult(AdResult result, string name, string placementid, string places)
        {
            if (result == AdResult.AD_SUCCESS || result == AdResult.AD_Interstitial_SUCCESS)
            {
                Singleton<CommonDataManager>.Instance.AdsModels = JsonMapper.ToJson(GameDay_model);
            }
            else
            {
                Debug.LogError(result);
            }
        }
        public bool CheckCanShowAD()
        {
            if (MonoSingleton<VipController>.Instance.IsVip)//Vip不提示
            {
                return false;
            }
            day = TimeHelper.GetDays();
            // A new day, by TimeHelper.GetDays, resets the counters and sets gameTime to 1, and
            // the model is saved whether or not it changed.
            if (GameDay_model.day < day)
            {
                GameDay_model.day = day;
                GameDay_model.count = 0;
                GameDay_model.gameTime = 1;
                GameDay_model.rateApp_time = 0;
            }
            Singleton<CommonDataManager>.Instance.AdsModels = JsonMapper.ToJson(GameDay_model);

            int lockLevel = MonoSingleton<ServerGameData>.Instance.data.pushOpenScreenLockLevel;
            // Example: with lockLevel 3 and InterstitialAd_POP 2, games 3, 5 and 7 qualify, while
            // 2 (below the lock) and 4 ((4-3)%2 = 1) do not, as long as count is under
            // InterstitialAd_Limit.
            if (GameDay_model.count < MonoSingleton<ServerGameData>.Instance.data.InterstitialAd_Limit
                && !isRemoveAD
                && GameDay_model.gameTime != 0
                && GameDay_model.gameTime >= lockLevel
                && (GameDay_model.gameTime - lockLevel) % (MonoSingleton<ServerGameData>.Instance.data.InterstitialAd_POP) == 0)
            {
                return true;
            }
            return false;
        }

        public bool CheckShowRateApp()
        {
            // Users whose AppsFlyer media source is "Organic", and users already marked in
            // PlayerPrefs, are never asked.
            if (!string.IsNullOrEmpty(AppsFlyerManager.Instance.MediaSource) && AppsFlyerManager.Instance.MediaSource.Equals("Organic"))
            {
                return false;
            }
            if (PlayerPrefs.GetInt(RATED_APP) != 0)
            {
                return false;
            }
            // Example: with rateApp_POP 5 the prompt can show at games 5, 10 and 15 while
            // rateApp_time is below rateApp_Limit.
            if (GameDay_model.gameTime != 0 && GameDay_model.gameTime % MonoSingleton<ServerGameData>.Instance.data.rateApp_POP == 0 && GameDay_model.rateApp_time < MonoSingleton<ServerGameData>.Instance.data.rateApp_Limit)
            {
                return true;
            }
            return false;
        }

        public void SetRatedAppSymbol(bool force)
        {
            PlayerPrefs.SetInt(RATED_APP, 1);
            // PlayerPrefs.Save writes the flag to disk at once; without force it is kept until
            // Unity saves prefs.
            if (force) PlayerPrefs.Save();
        }
  
    }
}
