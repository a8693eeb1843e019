/*
 * Drives a settings window. Buttons and switches are wired on enable. Each show refreshes the
 * version label, the audio and vibration switches, the two sub-panels and the player's header.
 * Name and icon choices are kept in PlayerPrefs under "SettingUserName", "SettingIcon" and
 * "LastChangeNameTime". Name and icon selections are queued to the Networker and sent, and
 * InitDefaultIcons then redraws the header from those keys. Facebook login fetches the profile,
 * downloads the picture into MyFaceBookManager.m_FBImageIcon and selects it as the icon. That same
 * field decides whether the Facebook button offers login or logout.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using Facebook.Unity;
using UnityEngine.Events;
using System.Runtime.InteropServices;

using DG.Tweening;

namespace fenvovia
{
	/// <summary>
	/// Overrides the base window's OnShow, OnCover and OnRecover to refresh state and to toggle the
	/// system escape listener.
	/// </summary>
	public class SettingWindow : BaseUIWindow
	{
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private Button rateButton;
		[SerializeField]
		private Button shareButton;
		[SerializeField]
		private Button conuactButton;
		[SerializeField]
		private Button languageButton;

		[SerializeField]
		private ButtonSwitchController musicSwitch;
		[SerializeField]
		private ButtonSwitchController voiceSwitch;
		[SerializeField]
		private ButtonSwitchController vibrateSwitch;

		[SerializeField]
		private Button changeNameBut;
		[SerializeField]
		private Button changePicBut;
		[SerializeField]
		private Button facebookBut;

		[SerializeField]
		private Text userText;
		[SerializeField]
		private Text versionText;

		/// <summary>
		/// Cached transforms of the name-change and icon-change sub-panels. They are null until
		/// LoadChangeImageAndNameTrans runs in OnShow, and the panel handlers read them without
		/// checking.
		/// </summary>
		private Transform m_ChangePicTrans;
		private Transform m_ChangeNameTrans;

		public SettingWindow()
		{
		}

		/// <summary>
		/// Listeners are added on each enable and removed in OnDisable, so an enable/disable pair
		/// leaves one listener per button. facebookBut is not wired here; InitDefaultIcons binds it
		/// according to the Facebook picture state.
		/// </summary>
		private void OnEnable()
		{
			closeButton.onClick.AddListener(OnClickCloseButton);
			rateButton.onClick.AddListener(OnClickRateButton);
			shareButton.onClick.AddListener(OnClickShareButton);
            conuactButton.onClick.AddListener(OnClickToMail);
			languageButton.onClick.AddListener(OnOpenLanguagePage);
           
			musicSwitch.AddOnClickListener(OnClickMusicButton);
			voiceSwitch.AddOnClickListener(OnClickVoiceButton);
			vibrateSwitch.AddOnClickListener(OnClickVibrateButton);

            changeNameBut.onClick.AddListener(onChangeNameButClick);
            changePicBut.onClick.AddListener(onChangePicButClick);
		}


		/// <summary>
		/// RemoveAllListeners also drops listeners added outside OnEnable, such as the Facebook
		/// button's from InitDefaultIcons.
		/// </summary>
		private void OnDisable()
		{
			closeButton.onClick.RemoveAllListeners();
			rateButton.onClick.RemoveAllListeners();
			shareButton.onClick.RemoveAllListeners();
            conuactButton.onClick.RemoveAllListeners();
			languageButton.onClick.RemoveAllListeners();
			musicSwitch.RemoveAllOnClickListeners();
			voiceSwitch.RemoveAllOnClickListeners();
			vibrateSwitch.RemoveAllOnClickListeners();

            changeNameBut.onClick.RemoveAllListeners();
            changePicBut.onClick.RemoveAllListeners();
            facebookBut.onClick.RemoveAllListeners();
		}

        //修改名字按钮响应
        void onChangeNameButClick() {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            // Enforces a rename cooldown. The last successful rename time is stored as
            // DateTime.ToString() text and parsed back here. If fewer than 86400 seconds have
            // passed in either direction (Abs), a lock message is shown and the panel stays
            // closed. Example: stored 10:00 and now 09:00 the next day gives 82800 s, which is
            // still locked. An empty key means no rename yet.
            string nTime = PlayerPrefs.GetString("LastChangeNameTime", string.Empty);
            if (nTime != string.Empty)
            {
                DateTime lTime = DateTime.Parse(nTime);
                DateTime nowTime = DateTime.Now;

                if (Mathf.Abs((int)(nowTime - lTime).TotalSeconds) < 86400)
                {
                    LockPageWindow lWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                    lWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Setting_ChangeNameTime"));
                    return;
                }
            }

            // Opens the panel and rebinds its close button; clearing listeners first keeps
            // repeated opens from stacking close handlers.
            m_ChangeNameTrans.gameObject.SetActive(true);
            Transform closeButtonTrans = m_ChangeNameTrans.Find("closeButton");
            Button closeChangeNameBut = closeButtonTrans.GetComponent<Button>();
            closeChangeNameBut.onClick.RemoveAllListeners();
            closeChangeNameBut.onClick.AddListener(() =>
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                m_ChangeNameTrans.gameObject.SetActive(false);
            });

            // The placeholder shows the saved name. With none saved, it shows "linequest_" plus
            // the last ten characters of the server user name (see getNameString). The input text
            // itself is cleared.
            string UName = PlayerPrefs.GetString("SettingUserName", string.Empty);
            if (UName == string.Empty) {
                UName = "linequest_" + getNameString();
            }
            Transform InputFieldTrans = m_ChangeNameTrans.Find("Image/InputField");
            InputField InputFieldComp = InputFieldTrans.GetComponent<InputField>();
            InputFieldComp.text = string.Empty;
            InputFieldTrans.Find("Placeholder").GetComponent<Text>().text = UName;
            InputFieldTrans.Find("Text").GetComponent<Text>().text = string.Empty;

            // Edit handlers are rebound on each open. The Continue button starts with the
            // ButChangeName sprite and no listeners, and only gets a submit handler once
            // InputValueEnd runs.
            InputFieldComp.onValueChanged.RemoveAllListeners();
            InputFieldComp.onValueChanged.AddListener(InputValueChange);
            InputFieldComp.onEndEdit.RemoveAllListeners();
            InputFieldComp.onEndEdit.AddListener(InputValueEnd);

			Transform buttonBGTrans =m_ChangeNameTrans.Find("Continue_Button/Panel/back_Image");
			buttonBGTrans.GetComponent<Image>().sprite =  Resources.Load<Sprite>("Sprites/UserIcons/ButChangeName");
            Transform ContinueButtonTrans = m_ChangeNameTrans.Find("Continue_Button");
            ContinueButtonTrans.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Runs on every edit. At 30 or more characters it shows a length warning window. In every
        /// case it switches the Continue background to the "button" sprite.
        /// </summary>
        void InputValueChange(string str) {
            if (str.Length >=30)
            {
                LockPageWindow lWindow = MonoSingleton<UIManager>.Instance.ShowWindow<LockPageWindow>(UIWindowType.Lock_Page);
                lWindow.UpdateWindow(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Setting_NameLength"));
            }

			Transform buttonBGTrans =m_ChangeNameTrans.Find("Continue_Button/Panel/back_Image");
			buttonBGTrans.GetComponent<Image>().sprite =  Resources.Load<Sprite>("Sprites/UserIcons/button");
        }

        /// <summary>
        /// Binds Continue to commit the text as it stood when editing ended. Each end-edit replaces
        /// the earlier binding, so the last ended value is the one submitted.
        /// </summary>
        void InputValueEnd(string str) {
            Transform ContinueButtonTrans = m_ChangeNameTrans.Find("Continue_Button");
            ContinueButtonTrans.GetComponent<Button>().onClick.RemoveAllListeners();
            ContinueButtonTrans.GetComponent<Button>().onClick.AddListener(() =>
            {
                MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
                // Only an empty name is refused. On success the name is saved, the header redrawn,
                // the panel closed, the cooldown time stored and the name sent as "newName".
                bool Scuess = bCheckInputNameOk(str);
                if (!Scuess)
                {
                    return;
                }
                PlayerPrefs.SetString("SettingUserName", str);
                InitDefaultIcons();
                m_ChangeNameTrans.gameObject.SetActive(false);
                PlayerPrefs.SetString("LastChangeNameTime", System.DateTime.Now.ToString());

                SendUserInfo(1);
            });
        }


        /// <summary>
        /// Accepts any non-empty string, whitespace included; length is not checked here.
        /// </summary>
        bool bCheckInputNameOk(string str) {
            if (str == string.Empty)
            {
                return false;
            }

            return true;
        }

        //修改头像
        void onChangePicButClick()
        {

            Debug.Log("点击改变头像");

            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);

            // Tapping the transparent background closes the panel; the listener is replaced rather
            // than stacked on each open.
            Transform closeChangeIconTrans = m_ChangePicTrans.Find("ImageTransparentBG");
            closeChangeIconTrans.GetComponent<Button>().onClick.RemoveAllListeners();
            closeChangeIconTrans.GetComponent<Button>().onClick.AddListener(() =>
            {
                closeChangeIconPanel();
            });
            Transform iconTrans = m_ChangePicTrans.Find("Image");

            // If a Facebook picture is loaded, it fills slot ImageIcon_7 and the panel image takes
            // the taller size. Without one, that slot is hidden and the shorter size is used.
            Texture2D facebookTexture = null;
            facebookTexture = MyFaceBookManager.m_FBImageIcon;
            if (facebookTexture == null)
            {
                iconTrans.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(770, 492);
                m_ChangePicTrans.Find("ImageIcon_7").gameObject.SetActive(false);
            }
            else
            {
                Sprite headSprite = Sprite.Create(facebookTexture, new Rect(0, 0, facebookTexture.width, facebookTexture.height), new Vector2(0.5f, 0.5f));
                iconTrans.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(770, 730);
                m_ChangePicTrans.Find("ImageIcon_7").GetComponent<Image>().sprite = headSprite;
                m_ChangePicTrans.Find("ImageIcon_7").gameObject.SetActive(true);
               
            }

            // Slots 1 to 6 are marked Selected when their number equals SettingIcon (default "1").
            // Slot 7 is marked only when the key holds "FacebookIcon" and a picture exists.
            // Example: "4" marks ImageIcon_4 and gives the rest Purple_2.
            string SeetingIcon = PlayerPrefs.GetString("SettingIcon", "1");

            for (int i = 1; i <= 7; i++)
            {
                Transform imageIcon = m_ChangePicTrans.Find("ImageIcon_" + i);
                if (i >= 1 && i <= 6)
                {
                    if (SeetingIcon.Equals(i.ToString()))
                    {
                        imageIcon.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UserIcons/Selected");
                    }
                    else
                    {
                        imageIcon.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UserIcons/Purple_2");
                    }

                }
                if (i == 7)
                {
                    string SettingFbIconUrl = PlayerPrefs.GetString("SettingIcon", string.Empty);
                    if ((facebookTexture != null) && (SettingFbIconUrl == "FacebookIcon"))
                    {
                        imageIcon.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UserIcons/Selected");
                    }
                    else
                    {
                        imageIcon.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UserIcons/Purple_2");

                    }
                }

                // imageIcon is declared inside the loop, so each closure keeps its own slot;
                // clicking slot 3 passes ImageIcon_3.
                Button imageIconBut = imageIcon.GetComponent<Button>();
                imageIconBut.onClick.RemoveAllListeners();


                imageIconBut.onClick.AddListener(() =>
                {
                    onClickHeadIcon(imageIcon);
                });
            }


            m_ChangePicTrans.gameObject.SetActive(true);
        }

        /// <summary>
        /// Takes the index from the text after the underscore: "ImageIcon_5" splits into
        /// ["ImageIcon","5"], giving 5. Index 7 is saved as "FacebookIcon", others as the number.
        /// It then sends "newPicture", redraws the header and reopens the picker to refresh the
        /// marks, which replays the click sound.
        /// </summary>
        void onClickHeadIcon(Transform transform){
            Debug.Log(transform.name);

            if( transform == null){
                return;
            }

            string[] str = transform.name.Split('_');
            int iconIndex = int.Parse(str[1]);
            if (iconIndex == 7)
            {
				PlayerPrefs.SetString("SettingIcon","FacebookIcon");
            }
            else
            {
				PlayerPrefs.SetString("SettingIcon",iconIndex.ToString());
            }
            SendUserInfo(2);
            InitDefaultIcons();
            onChangePicButClick();
        }

        void closeChangeIconPanel()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            m_ChangePicTrans.gameObject.SetActive(false);
        }


        /// <summary>
        /// Login success continues in FacebookLoginSuccess; failure only logs.
        /// </summary>
        void onFacebookLoginClick() {

            Debug.Log("Facebook登录按钮");
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            MyFaceBookManager.FBLogin(FacebookLoginSuccess, FacebookLoginFial);
        }
        /// <summary>
        /// Shows a Sure_Page window and hands it onSuccess as the callback for HandleShow.
        /// </summary>
        void onFacebookLogOutClick() {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            string nInfo = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Setting_SureLogOut");

            BaseUIWindow lWindow = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Sure_Page);
            lWindow.HandleShow(nInfo, onSuccess);
        }

        /// <summary>
        /// Logs out, clears the "SettingFBIconUrl" key and redraws the header and the Facebook
        /// button from the current MyFaceBookManager state.
        /// </summary>
        void onSuccess() {
            MyFaceBookManager.Logout();
            PlayerPrefs.SetString("SettingFBIconUrl", string.Empty);
            InitDefaultIcons();
        }
        /// <summary>
        /// Requests the profile; the raw JSON reply arrives in FBGetUserInfo.
        /// </summary>
        void FacebookLoginSuccess(AccessToken token) {
            Debug.Log("Facebook登录成功！");
            MyFaceBookManager.FBGetUserInfo(FBGetUserInfo);
        }


        void FBGetUserInfo(string rawResult) {
            Debug.Log("Facebook成功获取用户信息： " + rawResult);

            JsonData moreData = LitJson.JsonMapper.ToObject(rawResult);
            // A null "name" or "id" value becomes an empty string.
            string nName = moreData["name"]==null ? string.Empty : (string)moreData["name"];

            // A matching Facebook name only resends the saved name and redraws; a different
            // Facebook name does not replace the saved one.
            if (nName != string.Empty)
            {
                string UName = PlayerPrefs.GetString("SettingUserName");
                if (UName == nName)
                {
                    SendUserInfo(1);
                    InitDefaultIcons();
                }
            }

            // With a user id, it downloads the large Graph API profile picture in a coroutine,
            // with the texture handled by SuccessGetFBImage. It also logs a FacebookLogin event.
            string nUserIDInFB = moreData["id"]==null ? string.Empty : (string)moreData["id"];
            if (nUserIDInFB != string.Empty)
            {
                string lURL = string.Format("https://graph.facebook.com/{0}/picture?type=large", nUserIDInFB);
				StartCoroutine(MyFaceBookManager.UploadWebImage(lURL, SuccessGetFBImage));

				Singleton<EventLogger>.Instance.LogEventTotal("FacebookLogin", "action", "show", false);
            }
        }

        /// <summary>
        /// nType 1 queues "newName" from SettingUserName, and 2 queues "newPicture" from
        /// SettingIcon. Any other value sends without queuing a field. Both send callbacks are
        /// null.
        /// </summary>
        void SendUserInfo(int nType = 1) {
            if (nType == 1)
            {
                Singleton<Networker>.Instance.PushSend("newName", PlayerPrefs.GetString("SettingUserName"));
            }
            else if (nType==2)
            {
                Singleton<Networker>.Instance.PushSend("newPicture", PlayerPrefs.GetString("SettingIcon"));
            }
            Singleton<Networker>.Instance.Send(null, null);
        }


        /// <summary>
        /// Queues Facebook name, picture URL and token as three fields, then sends them together.
        /// </summary>
        void NetToFBInfoToServer(string name, string url,string token) {
            Singleton<Networker>.Instance.PushSend("fbName", name);
            Singleton<Networker>.Instance.PushSend("fbUrl", url);
            Singleton<Networker>.Instance.PushSend("fbToken", token);
            Singleton<Networker>.Instance.Send(null,null);
        }



        void FacebookLoginFial(bool isCancel, string errorInfo) {
            Debug.Log("Facebook登录失败！" + isCancel + " , " + errorInfo );
        }


        /// <summary>
        /// Finds the two sub-panels under Panel/background once and caches them. On every call it
        /// hides both, so each show starts with neither panel open.
        /// </summary>
        void LoadChangeImageAndNameTrans() {
            if (m_ChangeNameTrans == null)
            {
                m_ChangeNameTrans = this.transform.Find("Panel/background/ChangeNamePanel");
            }
            if (m_ChangePicTrans == null) {
                m_ChangePicTrans = this.transform.Find("Panel/background/ChangeIconPanel");
            }
            m_ChangeNameTrans.gameObject.SetActive(false);
            m_ChangePicTrans.gameObject.SetActive(false);

		}

        /// <summary>
        /// While another window covers this one, the system escape message does not close it;
        /// OnRecover adds the listener back.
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
        
		private void OnOpenLanguagePage()
		{
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Language_Page);
			CloseSelf();
		}

        /// <summary>
        /// The sub-panels are cached before anything reads them. GetLocalHeadIcon starts a
        /// coroutine that redraws the header again later, and InitDefaultIcons draws it now from
        /// whatever is already loaded.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            versionText.text = string.Format("Ver.{0}",Application.version);
            UpdateSwitchButton();
            LoadChangeImageAndNameTrans();
            GetLocalHeadIcon();
            InitDefaultIcons();
        }

        //设置userid 默认使用游戏内userid  后10位作为设置窗口后的id
        string getNameString() {
            // Keeps the last ten characters: a 14-character name gives size 4 and Substring(4,
            // 10). Names of ten characters or fewer are returned whole.
            string str = MonoSingleton<ServerGameData>.Instance.user.UserName;
            if (str.Length > 10)
            {
                int n = 10;
                int size = str.Length - n;
                str = str.Substring(size, n);
            }
            return str;
        }


        /// <summary>
        /// Redraws the header from PlayerPrefs: display name, fixed id line and head icon. It then
        /// rebinds the head icon and Facebook buttons. Called after name and icon changes and after
        /// Facebook images load.
        /// </summary>
        void InitDefaultIcons() {
            Transform backgroundTrans = this.transform.Find("Panel/background");

            string UName = PlayerPrefs.GetString("SettingUserName",string.Empty);
            if ( UName == string.Empty)
            {
                UName = "linequest_" + getNameString();
            }
            backgroundTrans.Find("userid_Name").GetComponent<Text>().text = UName;
            backgroundTrans.Find("userid_Text").GetComponent<Text>().text = "Id:linequest_" + getNameString();
          

            Transform headIconTrans = backgroundTrans.Find("ImageHeadIcon");
            Button headIconButton = headIconTrans.GetComponent<Button>();
            headIconButton.onClick.RemoveAllListeners();
            headIconButton.onClick.AddListener(() =>
            {
                onChangePicButClick();
            });

            // SettingIcon holds either a sprite number under Sprites/UserIcons or "FacebookIcon".
            // When Facebook is chosen but no picture is loaded, sprite 1 is shown without changing
            // the saved key. The shown sprite is also passed to HeadIconManager.
            string SettingIcon = PlayerPrefs.GetString("SettingIcon","1");
            if (SettingIcon == "FacebookIcon")
            {
                Texture2D facebookTexture = null;
                facebookTexture = MyFaceBookManager.m_FBImageIcon;
                if (facebookTexture != null)
                {
                    Sprite headSprite = Sprite.Create(facebookTexture, new Rect(0, 0, facebookTexture.width, facebookTexture.height), new Vector2(0.5f, 0.5f));
                    headIconTrans.Find("Panel/ImageIcon").GetComponent<Image>().sprite = headSprite;
					MonoSingleton<HeadIconManager>.Instance.SetSelfHeadIcon(headSprite);
                }
                else
                {
					SettingIcon = "1";
                    Sprite headSprite = Resources.Load<Sprite>("Sprites/UserIcons/" + SettingIcon );
                    headIconTrans.Find("Panel/ImageIcon").GetComponent<Image>().sprite = headSprite;
					MonoSingleton<HeadIconManager>.Instance.SetSelfHeadIcon(headSprite);
                }

            }
            else
            {
                Sprite headSprite = Resources.Load<Sprite>("Sprites/UserIcons/" + SettingIcon);
                headIconTrans.Find("Panel/ImageIcon").GetComponent<Image>().sprite = headSprite;
				MonoSingleton<HeadIconManager>.Instance.SetSelfHeadIcon(headSprite);
            }

            // The label and action follow whether a Facebook picture is loaded: none means Login,
            // a picture means Log out.
            facebookBut.onClick.RemoveAllListeners();
            if (MyFaceBookManager.m_FBImageIcon == null)
            {
                facebookBut.transform.Find("Panel/Text").GetComponent<Text>().text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Setting_Login");
                facebookBut.onClick.AddListener(onFacebookLoginClick);
            }
            else {
                facebookBut.transform.Find("Panel/Text").GetComponent<Text>().text = MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Setting_LogOut");
                facebookBut.onClick.AddListener(onFacebookLogOutClick);
            }
        }

		/// <summary>
		/// Sets each switch from the current audio and vibration settings each time the window is
		/// shown.
		/// </summary>
		private void UpdateSwitchButton()
		{
			musicSwitch.Switch(MonoSingleton<AudioManager>.Instance.GetMusicIsOpen());
			voiceSwitch.Switch(MonoSingleton<AudioManager>.Instance.GetVoiceIsOpen());
			vibrateSwitch.Switch(MonoSingleton<HandheldVibrateController>.Instance.GetVibrateIsOpen());
		}

        private void OnClickToMail()
        {
            GiftDeviceCommonInfoFetcher.toEmail();
        }

        /// <summary>
        /// Each toggle flips the setting in its manager, then reads it back to set the switch, so
        /// the switch reflects the stored state.
        /// </summary>
        private void OnClickMusicButton()
		{
			MonoSingleton<AudioManager>.Instance.SwitchMusic();
			musicSwitch.Switch(MonoSingleton<AudioManager>.Instance.GetMusicIsOpen());
		}

		private void OnClickVoiceButton()
		{
			MonoSingleton<AudioManager>.Instance.SwitchVoice();
			voiceSwitch.Switch(MonoSingleton<AudioManager>.Instance.GetVoiceIsOpen());
		}

		private void OnClickVibrateButton()
		{
			MonoSingleton<HandheldVibrateController>.Instance.SwitchVibrate();
			vibrateSwitch.Switch(MonoSingleton<HandheldVibrateController>.Instance.GetVibrateIsOpen());
		}

		/// <summary>
		/// Bound both to the close button and to the system escape message.
		/// </summary>
		private void OnClickCloseButton()
		{
			MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
			CloseWithAnimation();
		}

		private void OnClickRateButton()
		{
			RateApp.RateUs();
		}

        private void OnClickShareButton()
        {
			Singleton<EventLogger>.Instance.LogEventTotal("share_app", "action", "show", false);
            MonoSingleton<ThirdController>.Instance.ShareContent();
        }

		/// <summary>
		/// A null texture is ignored. Otherwise the picture is kept on MyFaceBookManager, saved
		/// locally, selected as the icon, sent as "newPicture" and shown. A successful download
		/// therefore switches the icon to Facebook.
		/// </summary>
		private void SuccessGetFBImage(Texture2D t2d)
		{
			if (t2d == null)
			{
				return;
			}
			MyFaceBookManager.m_FBImageIcon = t2d;
			MyFaceBookManager.SaveNativeFBImageFile(t2d);
			PlayerPrefs.SetString("SettingIcon","FacebookIcon");

			SendUserInfo(2);
			InitDefaultIcons();

		}

        public void GetLocalHeadIcon() {
			// Loads the locally saved Facebook picture in a coroutine; AfterGetFBIcon then redraws
			// the header.
			StartCoroutine(MyFaceBookManager.GetNativeFile(AfterGetFBIcon));
        }

        /// <summary>
        /// The texture argument is not used; InitDefaultIcons reads MyFaceBookManager.m_FBImageIcon
        /// instead.
        /// </summary>
        void AfterGetFBIcon(Texture2D t2d) {
            InitDefaultIcons();
        }

	}
}
