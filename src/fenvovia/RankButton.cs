/*
 * Button that opens the rank window when clicked, if the rank function is unlocked. It shows the
 * player's global rank, refreshing it on enable and whenever OnRankDataChange is broadcast while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class RankButton : Button
    {
        [SerializeField] Text rankText;

        protected override void Awake()
        {
            base.Awake();
            onClick.AddListener(OpenRankWindow);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UpdateRank();

            // The listener is added in OnEnable and removed in OnDisable, so a hidden button gets
            // no updates and the listener is not added twice.
            Messenger.AddListener(MessageDefines.OnRankDataChange, UpdateRank);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Messenger.RemoveListener(MessageDefines.OnRankDataChange, UpdateRank);
        }

        void OpenRankWindow()
        {
            MonoSingleton<AudioManager>.Instance.Play(AudioType.ClikcButton);
            if (!GameController.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANK, true))
            {
                return;
            }
            GameController.Instance.SetRecordFuncClicked(transform, ENUM_FUNCTION_UNLOCK.EM_RANK);
            RankManager.Instance.ShowRankWindow();
        }

        void UpdateRank()
        {     
            int rank = RankManager.Instance.GetGoldSelfRank();
            // GetGoldSelfRank returns 0 before global rank data arrives, so a missing rank and a
            // locked function both show "--".
            if (rank <= 0 || !GameController.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_RANK, false))
            {
                rankText.text = "--";
            }
            else
            {
                rankText.text = rank.ToString();
            }

        }
    }
}
