/*
 * Drives the loading screen. Start resets the slider and starts StartLoad while the slider tweens
 * to 0.98 over 1.5 seconds. StartLoad runs the startup steps in order (VIP request, the
 * Game_Singleton object, GameController.Init, level styles, audio and UI), each nested coroutine
 * finishing before the next begins. It then broadcasts OnLoadingFinish and requests the daily
 * check-in. TweenOver and LoadingOver record which of the two parallel tracks has finished.
 */
namespace fenvovia
{
    using DG.Tweening;
    using LitJson;
    using fenvovia.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;

    public class LoadingProcessController : MonoBehaviour
    {
        [SerializeField]
        private ProcessSlider slider;
        /// <summary>
        /// Set in Awake to the most recently awoken instance.
        /// </summary>
        public static LoadingProcessController Instance;
        private float process;
        private bool TweenOver;
        private bool LoadingOver;
        private Queue<UnityAction> loadfucn = new Queue<UnityAction>();
        private int onceFunc = 1;

        private void Awake()
        {
            Instance = this;
        }

        private void EndTask()
        {
            if (this.TweenOver && this.LoadingOver)
            {
            }
        }

        private void EndTween()
        {
            this.TweenOver = true;
            this.EndTask();
        }

        private IEnumerator LoadGameSingleton()
        {
            // Reuses a Game_Singleton already in the scene; otherwise it loads the prefab, waits
            // 0.2 s and instantiates it. The main camera is then parented under that object.
            GameObject prefab = GameObject.Find("Game_Singleton");
            if (GameObject.Find("Game_Singleton") == null)
            {
                prefab = ResourceUtils.GetPrefab("Game_Singleton");
                yield return new WaitForSeconds(0.2f);
                prefab = UnityEngine.Object.Instantiate<GameObject>(prefab);
            }
            Camera.main.transform.SetParent(prefab.transform);
        }

        private void LoadSmallData()
        {
            MonoSingleton<VipController>.Instance.RequestVipData();
        }

        private void RequestFirstDayLogin()
        {
            // Queues the public user data with Serialize as its JSON callback, then requests
            // check-in; Success runs on the reply.
            Singleton<Networker>.Instance.PushQuest<UserPublicData>(MonoSingleton<ServerGameData>.Instance.upd, new Networker.SerializeJson(this.Serialize));
            Singleton<Networker>.Instance.Quest<CheckInOutput>(new RequestSuccess<CheckInOutput>(this.Success), null);
        }

        private void Serialize(string json)
        {
            MonoSingleton<ServerGameData>.Instance.upd = JsonMapper.ToObject<UserPublicData>(json);
        }

        private void Start()
        {
            this.slider.SetValue(0f);
            this.process = 0.1f;
            this.TrueStart();
        }

        private IEnumerator StartLoad()
        {
            this.LoadSmallData();
            yield return new WaitForSeconds(0.3f);
            yield return this.LoadGameSingleton();
            yield return MonoSingleton<GameController>.Instance.Init();
            yield return new WaitForEndOfFrame();
            yield return MonoSingleton<LevelStyleManager>.Instance.Load();
            yield return new WaitForEndOfFrame();
            MonoSingleton<AudioManager>.Instance.LoadAudio();
            yield return new WaitForSeconds(0.2f);
            MonoSingleton<UIManager>.Instance.Load();
            this.LoadingOver = true;
            // GameController subscribed StartPlay during Init, so this broadcast opens the main
            // scene.
            Messenger.Broadcast(MessageDefines.OnLoadingFinish);
            this.RequestFirstDayLogin();
        }

        /// <summary>
        /// Initializes achievement data from an empty string when the reply marks today's first
        /// login.
        /// </summary>
        private void Success(CheckInOutput output)
        {
            if (MonoSingleton<ServerGameData>.Instance.upd.todayFisrtLogin == 1)
            {
                MonoSingleton<AchievementController>.Instance.InitAchieveDataFromStr(string.Empty, true);
            }
        }

        private void TrueStart()
        {
            base.StartCoroutine(this.StartLoad());
            this.slider.DowTween(0.98f, 1.5f, new TweenCallback(this.EndTween));
        }
    }
}
