/*
 * Fills one row of a ranking list: a medal image for ranks 1 to 3 or the rank number otherwise,
 * plus name, level, head icon, VIP badge, and a background chosen by whether the row is the
 * player's own. The model overload picks the data source. The own row uses the local player's
 * stored name and icon. Any other row uses the user's fields, with the icon taken from a local
 * cache or, failing that, loaded through HeadIconManager at the end of the frame. Subclasses can
 * change the level shown in the own row by overriding GetSelfScore.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace fenvovia
{
    public class RankItem : MonoBehaviour
    {
        [SerializeField] Text _rankText;
        [SerializeField] Image _rankImage;
        [SerializeField] Text _name;
        [SerializeField] Text _level;
        [SerializeField] Image _head;
        [SerializeField] GameObject blueBg;
        [SerializeField] GameObject originBg;
        [SerializeField] Image _vip;
        UnityAction<bool> visableFunc;

        public void SetItemInfo(string userName, int rank, int level, Sprite headIcon = null, bool isVip = false, bool isSelf = false)
        {
            // Stops an icon load still waiting or downloading, so a reused row shows only its
            // newest icon.
            StopAllCoroutines();
            // Example: rank 2 shows the "rank/2" sprite, rank 7 shows the text "7", and rank 0 or
            // below shows "--".
            if (rank <= 3 && rank > 0)
            {
                _rankImage.gameObject.SetActive(true);
                _rankText.gameObject.SetActive(false);

                _rankImage.sprite = GetRankSprite(rank);
            }
            else
            {
                _rankImage.gameObject.SetActive(false);
                _rankText.gameObject.SetActive(true);
                if (rank <= 0)
                {
                    _rankText.text = "--";
                }
                else
                {
                    _rankText.text = rank.ToString();
                }
            }

            SetHeadIcon(headIcon);

            _name.text = userName;
            _level.text = level.ToString();

            // The own row gets originBg, and every other row gets blueBg.
            if (isSelf)
            {
                blueBg.SetActive(false);
                originBg.SetActive(true);
            }
            else
            {
                blueBg.SetActive(true);
                originBg.SetActive(false);
            }
            _vip.gameObject.SetActive(isVip);
        }

        public virtual void SetItemInfo(RankModel model, int rank, bool isSelf = false)
        {
            Sprite headIcon = null;
            if (isSelf)
            {
                headIcon = MonoSingleton<HeadIconManager>.Instance.GetSelfHeadIcon();
                // The name saved under "SettingUserName" wins; the model's userName is used only
                // when no such key is stored.
                string nickName = PlayerPrefs.GetString("SettingUserName", model.userName);
                SetItemInfo(nickName, rank, GetSelfScore(model), headIcon, MonoSingleton<VipController>.Instance.IsVip, isSelf);
            }
            else
            {
                // Passing a null icon shows the default head first, so the row has an icon while
                // the real one is found or loaded.
                SetItemInfo(model.userName, rank, model.level, null, model.isVip == 1, isSelf);
                Sprite s = HeadIconManager.Instance.GetLocalHeadIcon(model.userLogo);
                if (s != null)
                {
                    SetHeadIcon(s);
                }
                else
                {
                    StartCoroutine(LoadHeadIcon(model.userLogo));
                }
            }
        }

        public virtual int GetSelfScore(RankModel model)
        {
            return model.level;
        }
        void OnLoadIconFinished(Sprite sp)
        {
            SetHeadIcon(sp);
        }

        IEnumerator LoadHeadIcon(string url)
        {
            // Waits to the end of the frame before asking HeadIconManager, passing this row as
            // owner and OnLoadIconFinished as the callback.
            yield return new WaitForEndOfFrame();
            MonoSingleton<HeadIconManager>.Instance.LoadHeadIcon(this, url, OnLoadIconFinished);
        }

        private void SetHeadIcon(Sprite sprite)
        {
            // A null sprite falls back to the default head icon.
            if (sprite == null)
            {
                _head.sprite = MonoSingleton<HeadIconManager>.Instance.GetDefaultHeadIcon();
            }
            else
            {
                _head.sprite = sprite;
            }
        }

        private Sprite GetRankSprite(int rank)
        {
            switch (rank)
            {
                case 1:
                    return ResourceUtils.GetSprite("rank/1");
                case 2:
                    return ResourceUtils.GetSprite("rank/2");
                case 3:
                    return ResourceUtils.GetSprite("rank/3");
                default:
                    break;
            }
            return null;
        }
    }
}
