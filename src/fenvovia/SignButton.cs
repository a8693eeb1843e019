/*
 * One day cell in a sign-in grid. Inint sets the day label, the background, the text colors, the
 * item alpha and the reward texts; VIP players see the counts doubled. isFinish disables the
 * button and shows the select mark. A non-zero isCurr lights the item highlights, and the value 1
 * also turns on the effects. SetFinish switches a cell to its finished look. itemTextList and
 * itemCountList are parallel lists.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace fenvovia
{
    public class SignButton : MonoBehaviour
    {
        public List<Text> itemTextList = new List<Text>();
        public List<int> itemCountList = new List<int>();

        public Image bg;
        public GameObject select;
        [SerializeField]
        private Image bgLight;
        [SerializeField]
        private List<Image> items;
        [SerializeField]
        private List<Image> itemLights;
        [SerializeField]
        private GameObject eff1;
        [SerializeField]
        private GameObject eff2;

        public Text buttonName;

        [SerializeField]
        private Button btn;

        public void Inint(int index, bool isFinish , int isCurr , Sprite bgSprite, Color textColor , float goldAlpha, bool needLightBg)
        {
            if (bgLight != null)
            {
                // Only indices 2, 5 and 6 touch bgLight; any other index keeps its current light
                // state.
                if (index == 2||index==5||index==6)
                {
                    //empty的位置不用打开光
                    bgLight.gameObject.SetActive(needLightBg);
                }
            }
            
            // The translated term is used as a format string with {0}, so index 0 displays day 1.
            buttonName.text = string.Format(MonoSingleton<LanguagesController>.Instance.GetTermTranslation("Day"), (index + 1));
            buttonName.color = textColor;
            bg.sprite = bgSprite;
            foreach (var item in items)
            {
                // Replaces only the alpha and keeps each item's RGB.
                item.color = new Color(item.color.r, item.color.g, item.color.b, goldAlpha);
            }

            // itemCountList needs at least as many entries as itemTextList.
            for (int i = 0; i < itemTextList.Count; i++)
            {
                //客户端处理vip翻倍 
                if (MonoSingleton<VipController>.Instance.IsVip)
                {
                    // Only the display is doubled, so a count of 5 shows "x10". itemCountList
                    // keeps the base value, and GetItemCountList returns that base value.
                    itemTextList[i].text = "x" + itemCountList[i] * 2;
                }
                else
                {
                    itemTextList[i].text = "x" + itemCountList[i];
                }
                itemTextList[i].color = textColor;
                
            }

            if (isFinish)
            {//过期签到
                // Inint never sets the button back to enabled, so a cell once disabled stays
                // disabled when it is re-initialised.
                btn.enabled = false;
                if (bgLight != null)
                {
                    bgLight.color=new Color(1 , 1 , 1 , 0.15686275f);
                }
                select.SetActive(true);
            }
            else
            {
                select.SetActive(false);
            }

            // The effects are reset here so that only the isCurr == 1 path turns them on.
            eff1.SetActive(false);
            if (eff2 != null)
            {
                eff2.SetActive(false);
            }
            // A value of 0 means no highlight. Any other value lights the highlights, but only 1
            // adds the effects, so 2 gives highlights without effects.
            if (isCurr == 0)
            {//确保非当前签到的是不选中的
                for (int i = 0; i < itemLights.Count; i++)
                {
                    itemLights[i].gameObject.SetActive(false);
                }
            }
            else
            {//激活当前签到代表选中
                for (int i = 0; i < itemLights.Count; i++)
                {
                    itemLights[i].gameObject.SetActive(true);
                }
                if (isCurr == 1)
                {//签到领取之前的特效
                    eff1.SetActive(true);
                    if (eff2 != null)
                    {
                        eff2.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Disables the button, hides the light and sets its alpha to 0, turns off the highlights,
        /// the select mark and the effects, and recolors the reward texts.
        /// </summary>
        public void SetFinish(Sprite sprite, Color textColor)
        {
            btn.enabled = false;
            bg.sprite = sprite;
            if (bgLight != null)
            {
                bgLight.gameObject.SetActive(false);
                bgLight.color = new Color(1 , 1 , 1 , 0 );
            }
            for (int i = 0; i < itemLights.Count; i++)
            {
                itemLights[i].gameObject.SetActive(false);
            }

            select.SetActive(false);
            for (int i = 0; i < itemTextList.Count; i++)
            {
                itemTextList[i].color = textColor;

            }

            eff1.SetActive(false);
            if (eff2 != null)
            {
                eff2.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the list instance itself, so changes made by the caller affect this button.
        /// </summary>
        public List<int> GetItemCountList()
        {
            return itemCountList;
        }

    }
}
