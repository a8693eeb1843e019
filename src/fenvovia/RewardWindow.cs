/*
 * Shows a reward popup and credits gold or tip items at the moment the reward is shown. Rewards
 * are strings of the form "kind_count", parsed into rewardType and rewardNum. HandleShow picks the
 * flow: a weighted random reward from a JSON table loaded in Awake, one-shot confirm listeners for
 * other windows, or a reward string passed in directly. Watching an ad through the double button
 * credits the reward again, which gives x2 in total, or x4 for VIP players. Confirming only
 * refreshes the counter animation and closes; OnDisable clears every button listener, so per-show
 * listeners do not carry over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace fenvovia
{
	/// <summary>
	/// Weight table loaded from JSON: each key is a reward string such as "gold_50", and each value
	/// is its integer weight.
	/// </summary>
	public class RewardProbabilityModel
	{
		[SerializeField]
		public Dictionary<string, int> rewardConfig = new Dictionary<string, int>();
	}

	public class RewardWindow : BaseUIWindow
	{
		[SerializeField]
		private Button confirmButton;
		[SerializeField]
		private Button confirmSingleButton;
		[SerializeField]
		private Button adDoubleButton;
		[SerializeField]
		private GameObject item;
		[SerializeField]
		private GameObject gold;
		[SerializeField]
		private GameObject doublePanel;
		[SerializeField]
		private Text itemText;
		[SerializeField]
		private Text goldText;
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private GameObject vipEffect;
		[SerializeField]
		private Text adBtnText;

		private RewardProbabilityModel rewardProbability;
		public const string REWARD_CONFIG = "Json/RewardProbability";
		private string LogState = "double_reward";

		public override void Awake()
		{ 
			base.Awake();
			TextAsset text = Resources.Load<TextAsset>(REWARD_CONFIG);
			// If parsing yields null, an empty table is used; ChooseReward then returns an empty
			// string, which parses to no reward.
			rewardProbability = JsonMapper.ToObject<RewardProbabilityModel>(text.text);
			if (rewardProbability == null)
			{
				rewardProbability = new RewardProbabilityModel();
			}
		}

		private void OnEnable()
		{
			adDoubleButton.onClick.AddListener(ClickADDoubleButton);
			AddConfirmButtonsListener(ClickConfirmButton);
			Messenger<UIWindowType>.AddListener(MessageDefines.OnWindowShow, OnWindowShow);
		}

		private void OnDisable()
		{
			adDoubleButton.onClick.RemoveAllListeners();
			RemoveConfirmButtonsAllListeners();
			Messenger<UIWindowType>.RemoveListener(MessageDefines.OnWindowShow, OnWindowShow);
		}

		/// <summary>
		/// Any other window that opens while this one is enabled is pushed below it, so the reward
		/// popup stays on top.
		/// </summary>
		private void OnWindowShow(UIWindowType uwt)
		{
			if (uwt == this.windowType)
			{
				return;
			}
			MonoSingleton<UIManager>.Instance.TopWindow(this.windowType);
		}

		private void AddConfirmButtonsListener(UnityEngine.Events.UnityAction action)
		{
			confirmButton.onClick.AddListener(action);
			confirmSingleButton.onClick.AddListener(action);
		}

		private void RemoveConfirmButtonsListener(UnityEngine.Events.UnityAction action)
		{
			confirmButton.onClick.RemoveListener(action);
			confirmSingleButton.onClick.RemoveListener(action);
		}

		private void RemoveConfirmButtonsAllListeners()
		{ 
			confirmButton.onClick.RemoveAllListeners();
			confirmSingleButton.onClick.RemoveAllListeners();
		}

		public override void CloseSelf()
		{
			base.CloseSelf();
			if (OnRewardClose != null)
			{
				OnRewardClose();
				OnRewardClose = null;
			}
		}

		/// <summary>
		/// LogState, set by SwitchADDoubleButton, tags both the ad-place event and the video
		/// request. With no ad available, a "Temporarily_no_ads" message is shown instead.
		/// </summary>
		private void ClickADDoubleButton()
		{
			Singleton<EventLogger>.Instance.LogEventTotal("ad_place", "action", LogState);
			if (MonoSingleton<AdMediationManager>.Instance.IsCanShow())
			{
				Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "show");
				MonoSingleton<AdMediationManager>.Instance.ShowVideo(OnAdResult, LogState);
			}
			else
			{
				LockPageWindow lockPageWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
				lockPageWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Temporarily_no_ads"));
				Singleton<EventLogger>.Instance.LogEventTotal("watch_video_try", "action", "no_ad_" + EventLogger.GetNetworkstates());	
			}
		}

		/// <summary>
		/// Each success credits the current reward once more. Example with "gold_50", where 50 was
		/// already credited on show: the first SetDoubleReward credits 50 and sets the reward to
		/// 100. For a VIP player, the second call credits those 100 and sets it to 200, for 200 in
		/// total (x4); a non-VIP player ends at 100 (x2).
		/// </summary>
		private void OnAdResult(AdResult result, string name, string placementid, string places)
		{
			switch (result)
			{
				case AdResult.AD_SUCCESS:
				case AdResult.AD_Interstitial_SUCCESS:
					{
						SetDoubleReward();
						if (MonoSingleton<VipController>.Instance.IsVip)
						{
							SetDoubleReward();
						}
						MonoSingleton<HandheldVibrateController>.Instance.Vibrate();
						SwitchADDoubleButton(false);
						break;
					}
				case AdResult.AD_FINISH:
				case AdResult.AD_FAILED:
				case AdResult.AD_Interstitial_FAILED:
				default:
					break;
			}
		}

		/// <summary>
		/// The order matters: the current rewardNum is credited first, and only then are the
		/// display, rewardType and rewardNum replaced with the doubled value.
		/// </summary>
		private void SetDoubleReward()
		{
			RewardNoAnimation(this.rewardType, this.rewardNum);
			SetItemShow(GetDoubleRewadString(this.rewardType, this.rewardNum));
		}

		/// <summary>
		/// When OpenAD(0) returns true, the reward click sound is skipped. Because the reward was
		/// already credited when shown, confirming only refreshes the animation and closes.
		/// </summary>
		private void ClickConfirmButton()
		{
			if (MonoSingleton<TriggerController>.Instance.OpenAD(0))
			{
			}
			else
			{
				MonoSingleton<AudioManager>.Instance.Play(AudioType.ClickRewardButton);
			}
			if (isLevelBox)
			{
				Singleton<EventLogger>.Instance.LogEventTotal("level_reward", "action", "show");
			}
			RefreshRewardAnimation(rewardType);
			CloseSelf();
		}

		/// <summary>
		/// Each of these confirm handlers removes itself after running once, so a later show of the
		/// window does not repeat it.
		/// </summary>
		private void CloseDiscspinningWindow()
		{
			MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Discspinning_Page);
			RemoveConfirmButtonsListener(CloseDiscspinningWindow);
		}

		private void AchievementOneReward()
		{
			AchievementWindow achievementWindow = MonoSingleton<UIManager>.Instance.GetUIWindow<AchievementWindow>(UIWindowType.Achievement_Page);
			if (achievementWindow != null)
			{
				achievementWindow.AfterGetOneReward();
			}
			RemoveConfirmButtonsListener(AchievementOneReward);
		}

		private void FirstEnterSpecificLevelGiveTool()
		{
			MonoSingleton<LevelStyleManager>.Instance.SaveSpecificLevelGiveTool();
			RemoveConfirmButtonsListener(FirstEnterSpecificLevelGiveTool);
		}

		private void AchievementAllReward()
		{
			AchievementWindow achievementWindow = MonoSingleton<UIManager>.Instance.GetUIWindow<AchievementWindow>(UIWindowType.Achievement_Page);
			if (achievementWindow != null)
			{
				achievementWindow.AfterGetAllReward();
			}
			RemoveConfirmButtonsListener(AchievementAllReward);
		}

		/// <summary>
		/// Writes the parsed type and count into the fields. A None result leaves the item and gold
		/// panels as they were.
		/// </summary>
		private void SetItemShow(string reward)
		{
			GetRewardInfo(reward, out rewardType, out rewardNum);
			switch (rewardType)
			{
				case RewardItemType.gold:
					{
						item.SetActive(false);
						gold.SetActive(true);
						goldText.text = "x" + rewardNum.ToString();
						break;
					}
				case RewardItemType.tipItem:
					{
						item.SetActive(true);
						itemText.text = "x" + rewardNum.ToString();
						gold.SetActive(false);
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// Expects exactly one underscore and an integer count: "gold_300" gives gold 300 and
		/// "hit_2" gives tipItem 2, while "gold_x", "a_b_c" or "" give None and 0.
		/// </summary>
		private void GetRewardInfo(string reward, out RewardItemType rewardType, out int num)
		{
			string[] info = reward.Split(new char[] { '_' });
			int number = 0;
			if (info.Length != 2 || !int.TryParse(info[1], out number))
			{
				rewardType = RewardItemType.None;
				num = 0;
				return;
			}
			switch (info[0])
			{
				case "gold":
					{
						rewardType = RewardItemType.gold;
						num = number;
						break;
					}
				case "hit":
					{
						rewardType = RewardItemType.tipItem;
						num = number;
						break;
					}
				default:
					{
						rewardType = RewardItemType.None;
						num = 0;
						break;
					}
			}

		}

		/// <summary>
		/// Picks a weighted reward, credits it, and offers the double button logged as
		/// "double_reward".
		/// </summary>
		public void OnSettlement()
		{
			SetItemShow(ChooseReward());
			RewardNoAnimation(this.rewardType, this.rewardNum);
			SwitchADDoubleButton("double_reward");
		}

		/// <summary>
		/// isLevelBox is reset on every show and set only by "OnSettlement". A null or empty
		/// handler closes the window at once, and any unlisted handler is treated as a reward
		/// string to show and credit.
		/// </summary>
		public override void HandleShow(string handler)
		{
			base.HandleShow(handler);
			isLevelBox = false;
			switch (handler)
			{
				case "OnSettlement":
					{
						isLevelBox = true;
						OnSettlement();
						break;
					}
				case "CloseDiscspinningWindowWhenConfirm":
					{
						AddConfirmButtonsListener(CloseDiscspinningWindow);
						break;
					}
				case null:
				case "":
					{
						CloseSelf();
						break;
					}
				case "AchievementPageOnReward":
					{
						AddConfirmButtonsListener(AchievementOneReward);
						SwitchADDoubleButton("double_mission");
						break;
					}
				case "AchievementPageAllReward":
					{
						AddConfirmButtonsListener(AchievementAllReward);
						SwitchADDoubleButton("double_mission");
						break;
					}
				case "FirstEnterSpecificLevelGiveTool":
					{
						AddConfirmButtonsListener(FirstEnterSpecificLevelGiveTool);
						break;
					}
				default:
					{
						SetItemShow(handler);
						RewardNoAnimation(this.rewardType, this.rewardNum);
						break;
					}
			}
		}

		/// <summary>
		/// Grants the VIP daily 300 gold and sets OnRewardClose, so closing this popup also closes
		/// the VIP window.
		/// </summary>
		public void SetVipDailyReward()
		{
			MonoSingleton<VipController>.Instance.DisableDailyReward();
			titleText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("VIP");
			SetItemShow("gold_300");
			RewardNoAnimation(this.rewardType, this.rewardNum);
			OnRewardClose = CloseVIPWindow;
			Singleton<EventLogger>.Instance.LogEventTotal("vip_daily_reward", "action", "show");
		}

		private void CloseVIPWindow()
		{
			MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Vip_Page);
			// Broadcasts the VIP window's closing only when a listener is registered.
			if (Messenger<UIWindowType>.CheckListener(MessageDefines.OnWindowClose))
			{
				Messenger<UIWindowType>.Broadcast(MessageDefines.OnWindowClose, UIWindowType.Vip_Page);
			}
		}

		public override void HandleShow(string text, UnityEngine.Events.UnityAction callback)
		{
			base.HandleShow(text, callback);
			switch (text)
			{
				case "SetActionOnConfirm":
					SetActionOnConfirm(callback);
					break;
			}
		}

		/// <summary>
		/// Adds the callback plus a second listener that removes it after the first click. That
		/// second listener stays on the buttons until OnDisable clears them all.
		/// </summary>
		private void SetActionOnConfirm(UnityEngine.Events.UnityAction callback)
		{
			AddConfirmButtonsListener(callback);
			AddConfirmButtonsListener(() =>
			{
				RemoveConfirmButtonsListener(callback);
			});
		}

		/// <summary>
		/// Doubles the count and rebuilds the string; for example, tipItem 30 gives "hit_60". A
		/// None type gives an empty string, which parses back to None and 0.
		/// </summary>
		private string GetDoubleRewadString(RewardItemType rType, int rNum)
		{
			rNum *= 2;
			switch (rType)
			{
				case RewardItemType.gold:
					return "gold" + "_" + rNum.ToString();
				case RewardItemType.tipItem:
					return "hit" + "_" + rNum.ToString();
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Example: with weights {"gold_50": 3, "hit_1": 1} the sum is 4 and random falls in 0..3.
		/// Values 0 to 2 pick "gold_50" and 3 picks "hit_1", so each key wins in proportion to its
		/// weight.
		/// </summary>
		public string ChooseReward()
		{
			//获取key-value
			Dictionary<string, int> config = rewardProbability.rewardConfig;
			//求总权重
			int summary = 0;
			foreach (var kvp in config)
			{
				summary += kvp.Value;
			}
			//获取随机位置
			int random = UnityEngine.Random.Range(0, summary);
			//遍历配置，累加权重，判断随机数落在哪个元素的范围内，返回该元素
			int currWeight = 0;
			foreach (var kvp in config)
			{
				currWeight += kvp.Value;
				if (currWeight > random)
				{
					return kvp.Key;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Counters are credited without animation at show time; this only refreshes the matching
		/// display when the player confirms.
		/// </summary>
		public void RefreshRewardAnimation(RewardItemType rewardType)
		{
			switch (rewardType)
			{
				case RewardItemType.gold:
					{
						MonoSingleton<GoldManager>.Instance.RefreshGoldAnimation();
						break;
					}
				case RewardItemType.tipItem:
					{
						MonoSingleton<ItemManager>.Instance.RefreshItemShow();
						break;
					}
				default:
					break;
			}
		}

		public void RewardNoAnimation(RewardItemType rewardType, int num)
		{
			switch (rewardType)
			{
				case RewardItemType.gold:
					{
						MonoSingleton<GoldManager>.Instance.AddGoldNoAnimation(num);
						break;
					}
				case RewardItemType.tipItem:
					{
						MonoSingleton<ItemManager>.Instance.AddItemNoAnimation(num);
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// Resets the popup for each show: no VIP effect, default title, double panel hidden with
		/// the single confirm button visible, and "x2" text.
		/// </summary>
		public override void OnShow()
		{
			base.OnShow();
			vipEffect.SetActive(false);
			MonoSingleton<AudioManager>.Instance.Play(AudioType.Reward);
			SwitchADDoubleButton(false);
			MonoSingleton<HandheldVibrateController>.Instance.Vibrate();
			titleText.text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Congratulation");
			ShowDoubleADButton(false);
			adBtnText.text = "x2";
		}

		/// <summary>
		/// The double panel and the single confirm button are mutually exclusive.
		/// </summary>
		private void ShowDoubleADButton(bool isShowDouble)
		{
			if (isShowDouble)
			{
				doublePanel.SetActive(true);
				confirmSingleButton.gameObject.SetActive(false);
			}
			else
			{
				doublePanel.SetActive(false);
				confirmSingleButton.gameObject.SetActive(true);
			}
		}

		private void SwitchADDoubleButton(string logState, bool isOpen = true)
		{
			LogState = logState;
			SwitchADDoubleButton(isOpen);
		}

		/// <summary>
		/// The double button appears only when an ad can be shown and isOpen is true; VIP players
		/// see "x4" and the VIP effect.
		/// </summary>
		private void SwitchADDoubleButton(bool isOpen)
		{
			if (MonoSingleton<AdMediationManager>.Instance.IsCanShow() && isOpen)
			{
				ShowDoubleADButton(true);
				if (MonoSingleton<VipController>.Instance.IsVip)
				{
					adBtnText.text = "x4";
					vipEffect.SetActive(true);
				}
				else
				{
					adBtnText.text = "x2";
					vipEffect.SetActive(false);
				}
				DelayShowConfirmButton();
			}
			else
			{
				ShowDoubleADButton(false);
			}
		}

		/// <summary>
		/// confirmButton is hidden and shown again 2 seconds later; WaitForSeconds counts scaled
		/// time.
		/// </summary>
		private void DelayShowConfirmButton()
		{
			confirmButton.gameObject.SetActive(false);
			StartCoroutine(YieldShowConfirmButton(2f));
		}

		private IEnumerator YieldShowConfirmButton(float fYield = 0f)
		{
			yield return new WaitForSeconds(fYield);
			confirmButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// With vipPower set and a VIP player, the amount doubles; for example, 100 becomes 200.
		/// The gold is credited right away, and the fields are set so that confirming and ad
		/// doubling use the same values.
		/// </summary>
		public void GiveGold(int number, bool vipPower = false)
		{
			if (vipPower && MonoSingleton<VipController>.Instance.IsVip)
			{
				number *= 2;
				vipEffect.SetActive(true);
			}
			else {
				vipEffect.SetActive(false);
			}			
			this.rewardType = RewardItemType.gold;
			this.rewardNum = number;
			item.SetActive(false);
			gold.SetActive(true);
			goldText.text = "x" + rewardNum.ToString();
			RewardNoAnimation(this.rewardType, this.rewardNum);
		}

		/// <summary>
		/// The same as GiveGold, but for tip items: the VIP doubling applies, and the item panel is
		/// shown instead of the gold panel.
		/// </summary>
		public void GiveHit(int number, bool vipPower = false)
		{
			if (vipPower && MonoSingleton<VipController>.Instance.IsVip)
			{
				number *= 2;
				vipEffect.SetActive(true);
			}
			else
			{
				vipEffect.SetActive(false);
			}			
			this.rewardType = RewardItemType.tipItem;
			this.rewardNum = number;
			item.SetActive(true);
			gold.SetActive(false);
			itemText.text = "x" + rewardNum.ToString();
			RewardNoAnimation(this.rewardType, this.rewardNum);
		}

		/// <summary>
		/// The last reward shown, read by ad doubling and by the confirm animation.
		/// </summary>
		private RewardItemType rewardType;
		private int rewardNum;
		/// <summary>
		/// Runs once at CloseSelf and is then cleared.
		/// </summary>
		private UnityEngine.Events.UnityAction OnRewardClose = null;
		private bool isLevelBox = false;
	}
}
