/*
 * Forwards player actions to platform services: sharing a fixed message, showing a video ad, and
 * opening the rate prompt.
 */
using UnityEngine;

namespace fenvovia
{
    public class ThirdController : MonoSingleton<ThirdController>
    {
        /// <summary>
        /// 和第三方同步信息
        /// </summary>
        public void ShareContent()
        {
            ShareContent defaultShareContent = null;
            if (defaultShareContent == null)
            {
                Debug.Log("content parse error");
                // The image URL's query carries the current seconds from TimeHelper.GetUTCSeconds,
                // so it changes from one share to the next.
                defaultShareContent = new ShareContent
                {
                    content = "Can you beate me?",
                    title = "New Line Puzzle!",
                    imageUrl = string.Format("https://share.example/share.png?{0}", TimeHelper.GetUTCSeconds()),
                    linkUrl = "https://link.example/share",
                    quote = "Play",
                    referenceTxt = string.Empty
                };
            }

            MonoSingleton<PlatformHepler>.Instance.ShareContent(defaultShareContent);
        }

        //show ad
        public void ShowAD()
        {
            // The video is shown only when mediation reports it can show, and no completion
            // callback is passed.
            if (MonoSingleton<AdMediationManager>.Instance.IsCanShow())
            {
                MonoSingleton<AdMediationManager>.Instance.ShowVideo(null);
            }
        }

        public void RateUs()
        {
            RateApp.RateUs();
        }
    }
}
