/*
 * Shows one email's title and body with its optional coin and tool rewards, and grants those
 * rewards when the window is dismissed. Init caches child references and wires both buttons on the
 * first enable. ShowEmailRewardWindow stores the EmailData and lays out the view, and OnClickGet
 * calls GiveReward and then closes. GiveReward opens the reward page for coins and chains the tool
 * page behind it, then marks the email read through EmailManager. An empty coin or tool string
 * means that reward is absent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class EmailRewardWindow : BaseUIWindow
    {
        private bool bInitCompleted;
        private Image m_TextAreaImage;
        private Text m_Text;
        private Transform m_RewardTrans;
        private Transform m_GoldRewardTrans;
        private Transform m_ItemRewardTrans;
        private Transform m_ButGet;
        private Transform m_ButClose;
        private EmailData m_EmailData;

        public override void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {
            Init();
        }

        void OnDisable()
        {

        }

        public override void OnShow()
        {
            base.OnShow();
        }

        void Init()
        {
            // The flag keeps listeners from being added again each time OnEnable calls Init.
            if (bInitCompleted) {
                return;
            }

            Transform panelTrans = transform.Find("Panel");
            m_TextAreaImage = panelTrans.Find("ImageBg/Image").GetComponent<Image>();
            m_Text = m_TextAreaImage.transform.Find("Text").GetComponent<Text>();
            m_RewardTrans = panelTrans.Find("RewardArea");
            m_GoldRewardTrans = m_RewardTrans.Find("ImageGold");
            m_ItemRewardTrans = m_RewardTrans.Find("ImageItem");
            m_ButGet = panelTrans.Find("ButtonGet");
            m_ButClose = panelTrans.Find("ButtonClose");
            m_ButGet.GetComponent<Button>().onClick.AddListener(OnClickGet);
            // Both buttons call OnClickGet, so closing the window also grants the reward and marks
            // the email read.
            m_ButClose.GetComponent<Button>().onClick.AddListener(OnClickGet);

            bInitCompleted = true;
        }

        void OnClickGet()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            GiveReward();
            CloseSelf();
        }

        void GiveReward()
        {
            // Without a prior ShowEmailRewardWindow call nothing is granted or marked read.
            if (m_EmailData == null) {
                return;
            }

            // coin and tool hold numbers as strings; int.Parse throws a FormatException on
            // anything non-numeric. For example, coin "50" sends "gold_50" to the reward page.
            if (m_EmailData.coin != string.Empty) {
                BaseUIWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                int iCoinNum = int.Parse(m_EmailData.coin);
                rewardPage.HandleShow("gold_" + iCoinNum);
                if (m_EmailData.tool != string.Empty) {
                    // When both rewards exist, the tool page opens only after the coin page is
                    // confirmed, so the two pages appear one after the other.
                    rewardPage.HandleShow("SetActionOnConfirm", () =>
                        {
                            int iToolNum = int.Parse(m_EmailData.tool);
                            BaseUIWindow hintPage = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                            hintPage.HandleShow("hit_" + iToolNum);
                        });
                }
            }
            else if (m_EmailData.tool != string.Empty) {
                BaseUIWindow rewardPage = MonoSingleton<UIManager>.Instance.ShowWindow(UIWindowType.Reward_Page);
                int iToolNum = int.Parse(m_EmailData.tool);
                rewardPage.HandleShow("hit_" + iToolNum);
            }

            // Reached for every non-null email, including one with no rewards.
            MonoSingleton<EmailManager>.Instance.AddReadedEmailIDToLocalList(m_EmailData);
        }

        /// <summary>
        /// Ignores its own window type; when any other window is shown, asks UIManager to put this
        /// window back on top.
        /// </summary>
        void OnWindowShow(UIWindowType uwt)
        {
            if (uwt == windowType) {
                return;
            }
            MonoSingleton<UIManager>.Instance.TopWindow(windowType);
        }

        public void ShowEmailRewardWindow(EmailData ed)
        {
            if (ed == null) {
                CloseSelf();
                return;
            }

            m_EmailData = ed;

            // The body goes on a new line after the title, indented by two wide spaces.
            m_Text.text = ed.title + "\n";
            m_Text.text += "　　" + ed.content;

            // With no rewards, the reward area and Get button are hidden and the text area grows
            // to 1011 high. Otherwise it shrinks to 559, and each reward icon shows only if its
            // string is non-empty.
            if (ed.coin == string.Empty && ed.tool == string.Empty) {
                m_RewardTrans.gameObject.SetActive(false);
                m_ButGet.gameObject.SetActive(false);
                m_TextAreaImage.rectTransform.sizeDelta = new Vector2(765.0f, 1011.0f);
            }
            else {
                m_TextAreaImage.rectTransform.sizeDelta = new Vector2(765.0f, 559.0f);
                m_RewardTrans.gameObject.SetActive(true);
                if (ed.coin != string.Empty) {
                    m_GoldRewardTrans.gameObject.SetActive(true);
                    Transform goldTextTrans = m_GoldRewardTrans.Find("Text");
                    goldTextTrans.gameObject.SetActive(true);
                    goldTextTrans.GetComponent<Text>().text = "x" + ed.coin;
                }
                else {
                    m_GoldRewardTrans.gameObject.SetActive(false);
                }

                if (ed.tool != string.Empty) {
                    m_ItemRewardTrans.gameObject.SetActive(true);
                    Transform itemTextTrans = m_ItemRewardTrans.Find("Text");
                    itemTextTrans.gameObject.SetActive(true);
                    itemTextTrans.GetComponent<Text>().text = "x" + ed.tool;
                }
                else {
                    m_ItemRewardTrans.gameObject.SetActive(false);
                }
                m_ButGet.gameObject.SetActive(true);
            }
        }
    }
}
