/*
 * Shows one wheel slot. InitButton sets the label, remembers the slot index, hides the image when
 * no sprite is given, sizes the image to its native size, and activates the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    /// <summary>
    /// 转盘中每个奖励按钮的对象
    /// </summary>
    public class DiscspinningItemButton : MonoBehaviour
    {
        [SerializeField]
        private Image itemImage;

        [SerializeField]
        private Text itemText;

        private int id;

        public void InitButton(string text, Sprite sprite, int id)
        {
            itemText.text = text;
            this.id = id;

            if (sprite == null)
            {
                itemImage.enabled = false;
            }
            else
            {
                itemImage.sprite = sprite;
                itemImage.enabled = true;
            }

            itemImage.SetNativeSize();
            this.gameObject.SetActive(true);
        }
    }
}
