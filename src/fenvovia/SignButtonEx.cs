/*
 * Switches a button between a clickable and an unclickable look. Both backgrounds are hidden
 * first, then the matching one is shown. Clickable means white text and icons and an enabled
 * Button. Unclickable means unClick_color on the text and the first icon, half-transparent white
 * on the other icons, and a disabled Button. A Button component is required on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class SignButtonEx : MonoBehaviour {
        public Image bg;
        public Image unClick_image;
        public Text text;
        public Color unClick_color;
        //全部+转化图标
        public List<Image> icons = new List<Image>();

        public void ChangeButtonState(bool isCanClick)
        {
            bg.gameObject.SetActive(false);
            unClick_image.gameObject.SetActive(false);
            if (isCanClick)
            {
                bg.gameObject.SetActive(true);
                text.color = new Color(1 , 1, 1, 1);
                foreach (var icon in icons) {
                    icon.color = new Color(1 , 1 , 1 , 1);
                }
                gameObject.GetComponent<Button>().enabled = true;
            }
            else
            {
                unClick_image.gameObject.SetActive(true);
                text.color = unClick_color;
                // The first icon gets unClick_color; every later icon gets white at alpha 0.5.
                for (int i = 0; i < icons.Count; i++) {
                    if (i == 0) {
                        icons[i].color = unClick_color;
                    } else {
                        icons[i].color = new Color(1 , 1 , 1,  0.5f);
                    }
                }
                gameObject.GetComponent<Button>().enabled = false;
            }
        }
    }
}
