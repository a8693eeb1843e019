/*
 * Runs the leaderboard window, which has a global tab (area 1) and a Facebook friends tab (area
 * 2). OnShow resets to the global tab and calls ShowAreaByType, which applies an area only when it
 * differs from the one last applied. Applying an area sets which list RankManager serves, switches
 * the tab sprites and panels, and refills the list through RefreshPage. The DynamicScroll calls
 * OnScrollMove to fill its visible rows by rank, and the pinned self row hides while the player's
 * own row is in view. A Facebook login runs in order: user info, then a friend rank request and a
 * profile picture download.
 */
using Facebook.Unity;
using LitJson;
using fenvovia;
using fenvovia.Network;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
	public class RankWindow : BaseUIWindow
	{
		[SerializeField]
		Sprite m_SpriteGray;
		[SerializeField]
		Sprite m_SpriteLight;

		[SerializeField]
		Button m_BtnGlobal;
		[SerializeField]
		Button m_BtnFriend;

		[SerializeField]
		Transform m_FacebookUnLoginArea;
		[SerializeField]
		Button m_BtnFacebookLogin;

		[SerializeField]
		Transform m_DescArea;

		[SerializeField]
		Button _closeBtn;
		[SerializeField]
		DynamicScroll	_dynamicScroll;
		[SerializeField]
		RankItem _selfRank;

		RankModel userRank;

		/// <summary>
		/// Area last applied by ShowAreaByType; -1 means none yet, so the next call always applies
		/// m_nShowArea.
		/// </summary>
		int m_CurrentArrea = -1;

		public override void Awake()
		{
			base.Awake();
			_closeBtn.onClick.AddListener(OnClickCloseButton);
			m_BtnGlobal.onClick.AddListener(OnGlobalBtnClick);
			m_BtnFriend.onClick.AddListener(OnFriendBtnClick);
			m_BtnFacebookLogin.onClick.AddListener(OnFacebookBtnClick);
		}

		/// <summary>
		/// The escape listener is removed while another window covers this one and added back on
		/// recover, so system escape closes this window only while it is uncovered.
		/// </summary>
		public override void OnCover()
		{
			base.OnCover();
			Messenger.RemoveListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
		}

		public override void OnRecover()
		{
			base.OnRecover();
			Messenger.AddListener(MessageDefines.OnClickSystemEscape, OnClickCloseButton);
		}

		/// <summary>
		/// Leaves RankManager on the global list, whichever tab was open at close.
		/// </summary>
		public override void OnClose()
		{
			base.OnClose();
			m_nShowArea = 1;
			MonoSingleton<RankManager>.Instance.ChangeRankTarget(m_nShowArea);
		}
		public override void OnShow()
		{
			base.OnShow();
			m_nShowArea = 1;
			// Clearing the applied area forces ShowAreaByType to rebuild the panels, even if area
			// 1 was already applied before the last close.
			m_CurrentArrea = -1;
			MonoSingleton<RankManager>.Instance.ChangeRankTarget(m_nShowArea);
			ShowAreaByType();
			RefreshPage();
		}
		private void RefreshPage()
		{
			// The list is capped at 100 rows; for example, 250 entries show 100 rows and 40
			// entries show 40.
			int rowCount = Mathf.Min(MonoSingleton<RankManager>.Instance.GetRankNum(), 100);
			_dynamicScroll.Init(rowCount, OnScrollMove);
			userRank = MonoSingleton<RankManager>.Instance.GetUserRankInfo();
			if (userRank == null)
			{
				// With no rank known for the player, the pinned row shows a "--" placeholder.
				_selfRank.SetItemInfo("--", 0, 0, null, false, true);
			}
			else
			{
				_selfRank.SetItemInfo(userRank, MonoSingleton<RankManager>.Instance.GetSelfRank(), true);
			}
		}
		/// <summary>
		/// Fills the rows now visible. The first row is rank startIndex + 1; for example, with
		/// startIndex 10 the third row shows rank 13. The row that holds the player's own rank is
		/// highlighted and watched for visibility.
		/// </summary>
		void OnScrollMove(int startIndex, GameObject[] contents)
		{
			int position = 1;
			_selfRank.gameObject.SetActive(true);
			foreach (GameObject content in contents)
			{
				RankItem item = content.GetComponent<RankItem>();
				// A row without a RankItem still uses up a rank number, so the ranks of the rows
				// after it stay aligned with their positions.
				if (item == null)
				{
					position++;
				}
				else
				{
					int rank = startIndex + position;
					RankModel rankInfo = MonoSingleton<RankManager>.Instance.GetRankInfo(rank);
					if (rankInfo == null)
					{
						item.SetItemInfo("--", 0, 0);
					}
					else if (rank == MonoSingleton<RankManager>.Instance.GetSelfRank())
					{
						item.SetItemInfo(rankInfo, rank, true);
						// While this row is visible, OnSelfRankVisable hides the pinned self row
						// so the player's entry does not appear twice.
						_dynamicScroll.SetListenObj(content, OnSelfRankVisable);
					}
					else
					{
						item.SetItemInfo(rankInfo, rank);
					}
					position++;
				}
			}
		}
		void OnSelfRankVisable(bool isVisable)
		{
			if (isVisable)
			{
				_selfRank.gameObject.SetActive(false);
			}
			else
			{
				_selfRank.gameObject.SetActive(true);
			}
		}
		void OnClickCloseButton()
		{
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			CloseWithAnimation();
		}
		void OnGlobalBtnClick()
		{
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			m_nShowArea = 1;
			ShowAreaByType();
		}
		/// <summary>
		/// The friend button only shows a lock-page tip; it does not change m_nShowArea.
		/// </summary>
		void OnFriendBtnClick()
		{
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page).UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("LockPage_tip"));
		}
		void OnFacebookBtnClick()
		{
			Debug.Log("Facebook 排行榜点击登录");
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			MyFaceBookManager.FBLogin(FacebookLoginSuccess);
		}
		/// <summary>
		/// Called after a successful Facebook login; it chains on to fetching the user's profile
		/// info.
		/// </summary>
		void FacebookLoginSuccess(AccessToken token)
		{
			Debug.Log("Facebook 排行榜登录成功！");
			MyFaceBookManager.FBGetUserInfo(FBGetUserInfo);
		}
		/// <summary>
		/// Shows a loading window and requests the friend rank; both result handlers close that
		/// window if it is still open. The picture download and login event run only when the JSON
		/// holds a non-empty "id".
		/// </summary>
		void FBGetUserInfo(string rawResult)
		{
			Debug.Log("Facebook 排行榜成功获取用户信息： " + rawResult);
			LoadingWaitWindow loadingWaitWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
			loadingWaitWindow.SetActionOnClose(null, 5f);
			MonoSingleton<RankManager>.Instance.NetToAskForFriendRank(NetFromAskForFriendRankSuccess, NetFromAskForFriendRankFail);
			JsonData jsonData = JsonMapper.ToObject(rawResult);
			string facebookId = (jsonData["id"] == null) ? string.Empty : ((string)jsonData["id"]);
			if (facebookId != string.Empty)
			{
				string url = string.Format("https://graph.facebook.com/{0}/picture?type=large", facebookId);
				StartCoroutine(MyFaceBookManager.UploadWebImage(url, SuccessGetFBImage));
				Singleton<EventLogger>.Instance.LogEventTotal("FacebookLogin", "action", "show");
			}
		}
		/// <summary>
		/// A null texture is ignored. Otherwise the picture is kept in memory and saved, and the
		/// "SettingIcon" preference is set to "FacebookIcon".
		/// </summary>
		void SuccessGetFBImage(Texture2D t2d)
		{
			if (t2d == null)
			{
				return;
			}
			MyFaceBookManager.m_FBImageIcon = t2d;
			MyFaceBookManager.SaveNativeFBImageFile(t2d);
			PlayerPrefs.SetString("SettingIcon", "FacebookIcon");
		}
		void NetFromAskForFriendRankFail(NetworkError networkError)
		{
			if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
			{
				MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
			}
		}
		/// <summary>
		/// A reply without "FriendsRank" returns early, so the loading window stays open.
		/// </summary>
		void NetFromAskForFriendRankSuccess(JsonData jsonData)
		{
			Debug.Log("WWW:" + jsonData.ToJson());
			if (!jsonData.ContainsKey("FriendsRank"))
			{
				return;
			}
			// Deserializes the friend list from the reply, stores it on RankManager and sorts it
			// with RankOrder.
			MonoSingleton<RankManager>.Instance.m_FriendRank = JsonMapper.ToObject<Rank>(jsonData["FriendsRank"].ToJson());
			MonoSingleton<RankManager>.Instance.m_FriendRank.RankOrder();
			if (MonoSingleton<UIManager>.Instance.GetWindowIsOpen(UIWindowType.Loadingwait_Page))
			{
				MonoSingleton<UIManager>.Instance.CloseWindow(UIWindowType.Loadingwait_Page);
			}
			ShowAreaByType();
		}
		/// <summary>
		/// Tab to show: 1 for global, 2 for friends.
		/// </summary>
		int m_nShowArea { get; set; }
		void ShowAreaByType()
		{
			if (m_CurrentArrea == m_nShowArea)
			{
				return;
			}
			m_CurrentArrea = m_nShowArea;
			MonoSingleton<RankManager>.Instance.ChangeRankTarget(m_nShowArea);
			if (m_nShowArea == 1)
			{
				m_BtnGlobal.transform.Find("Panel/Image").GetComponent<Image>().sprite = m_SpriteLight;
				m_BtnFriend.transform.Find("Panel/Image").GetComponent<Image>().sprite = m_SpriteGray;
				m_DescArea.gameObject.SetActive(true);
				_dynamicScroll.gameObject.SetActive(true);
				m_FacebookUnLoginArea.gameObject.SetActive(false);
				_selfRank.gameObject.SetActive(true);
				RefreshPage();
				return;
			}
			if (m_nShowArea == 2)
			{
				m_BtnGlobal.transform.Find("Panel/Image").GetComponent<Image>().sprite = m_SpriteGray;
				m_BtnFriend.transform.Find("Panel/Image").GetComponent<Image>().sprite = m_SpriteLight;
				// Not logged in: the list is hidden and the login area shows the player's own
				// entry.
				if (!MyFaceBookManager.bIsFacebookLogin())
				{
					m_DescArea.gameObject.SetActive(false);
					_dynamicScroll.gameObject.SetActive(false);
					_selfRank.gameObject.SetActive(false);
					m_FacebookUnLoginArea.gameObject.SetActive(true);
					userRank = MonoSingleton<RankManager>.Instance.GetUserRankInfo();
					RankItem selfItem = m_FacebookUnLoginArea.Find("Rank_selfFriends").GetComponent<RankItem>();
					if (userRank == null)
					{
						RankModel rankModel = new RankModel();
						string savedName = PlayerPrefs.GetString("SettingUserName", string.Empty);
						// With no user rank, the name is the saved "SettingUserName" or, if that
						// is empty, "linequest_" plus the last ten characters of the server user
						// name, shown as rank 1.
						rankModel.userName = ((savedName == string.Empty) ? ("linequest_" + getNameString()) : savedName);
						selfItem.SetItemInfo(rankModel, 1, true);
					}
					else
					{
						selfItem.SetItemInfo(userRank, MonoSingleton<RankManager>.Instance.GetSelfRank(), true);
					}
				}
				else
				{
					m_DescArea.gameObject.SetActive(true);
					_dynamicScroll.gameObject.SetActive(true);
					m_FacebookUnLoginArea.gameObject.SetActive(false);
					_selfRank.gameObject.SetActive(true);
					RefreshPage();
					// The friend rank is requested only once, while RankManager holds no friend
					// list yet.
					if (MonoSingleton<RankManager>.Instance.m_FriendRank == null)
					{
						LoadingWaitWindow loadingWaitWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LoadingWaitWindow>(UIWindowType.Loadingwait_Page);
						loadingWaitWindow.SetActionOnClose(null, 5f);
						MonoSingleton<RankManager>.Instance.NetToAskForFriendRank(NetFromAskForFriendRankSuccess, NetFromAskForFriendRankFail);
					}
				}
			}
		}
		/// <summary>
		/// Keeps the last ten characters of longer names; for example, "abcdefghijkl" (12
		/// characters) starts at index 2 and becomes "cdefghijkl". Shorter names are returned as
		/// they are.
		/// </summary>
		string getNameString()
		{
			string name = MonoSingleton<ServerGameData>.Instance.user.UserName;
			if (name.Length > 10)
			{
				int startIndex = name.Length - 10;
				name = name.Substring(startIndex, 10);
			}
			return name;
		}
	}
}
