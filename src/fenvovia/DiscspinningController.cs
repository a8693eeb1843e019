/*
 * Drives a prize wheel. Awake reads a weight table from a Resources JSON whose path is set in the
 * inspector, fills up to items.Count buttons, and maps each slot index to an item key and weight.
 * StartRotate spins the wheel at a constant 720 degrees per second, and StopRotate picks a
 * weighted slot and computes a target angle. Update then finishes the current turn, slows linearly
 * to the target, shows the highlight, and one second later passes the item key to the callback and
 * restarts the manager's timer. State moves from Stopped to Rotating, ToStop, Stopping and back to
 * Stopped, and StartRotate and StopRotate ignore calls made in the wrong state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace fenvovia
{
    public class DiscspinningController : MonoBehaviour
    {
        [SerializeField]
        private string robabilityConfigPath;
        /// <summary>
        /// Weight per slot index, summed and walked in ChooseHitItemID.
        /// </summary>
        private Dictionary<int, int> ratioDict = new Dictionary<int, int>();
        RectTransform rectTransform;

        [SerializeField]
        List<DiscspinningItemButton> items;

        private const float speed = 720;
        /// <summary>
        /// Current wheel angle in degrees; reset to 0 when the slowdown phase begins, so
        /// stoppingAngle is measured from 0.
        /// </summary>
        private float rotatedAngle;


        [SerializeField]
        private GameObject hitShinning;

        /// <summary>
        /// Seconds left before the spinning loop sound is swapped for the stopping sound.
        /// </summary>
        private float audioOffsetTime;
        private float stoppingTime;
        private float stoppingAngle;

        private string itemid;
        private DiscspinningState state;

        private UnityAction<string> callback;

        /// <summary>
        /// Slot index to the item key used with RewardItemsInfo and handed to the callback.
        /// </summary>
        private Dictionary<int, string> id2name = new Dictionary<int, string>();
        private float stoppingTotalTime = 4.0f;

        private void Awake()
        {
            rectTransform = this.GetComponent<RectTransform>();
            TextAsset asset = Resources.Load<TextAsset>(robabilityConfigPath);
            DiscspinningProbabilityModel model = LitJson.JsonMapper.ToObject<DiscspinningProbabilityModel>(asset.text);
            this.LoadConfig(model);
        }

        private void OnEnable()
        {
            // Resets pose and state so a wheel that was disabled mid-spin starts stopped.
            rectTransform.localRotation = Quaternion.identity;
            state = DiscspinningState.Stopped;
            hitShinning.SetActive(false);
        }

        /// <summary>
        /// 加载抽奖配置表
        /// </summary>
        public void LoadConfig(DiscspinningProbabilityModel model)
        {
            this.id2name.Clear();
            this.ratioDict.Clear();
            int index = 0;

            foreach (var item in items)
            {
                item.gameObject.SetActive(false);   //初始化的时候隐藏按钮
            }

            foreach (var item in model.config)
            {
                // Config entries beyond the number of buttons are ignored, and buttons without an
                // entry stay hidden.
                if (index >= items.Count)
                {
                    break;
                }
                var button = items[index];
                RewardItemMdel itemModel = RewardItemsInfo.Instance.GetItemModel(item.Key);
                Sprite sprite = ResourceUtils.GetSprite(itemModel.sprite);
                button.name = index.ToString();
                if (VipController.Instance.IsVip)
                {
                    //VIP激活的情况下，图标进行翻1倍的操作
                    button.InitButton(GetVipItemText(itemModel.text), sprite, index);
                }
                else
                {
                    button.InitButton(itemModel.text, sprite, index);
                }

                this.ratioDict.Add(index, item.Value);
                this.id2name.Add(index, item.Key);
                index++;
            }
        }

        /// <summary>
        /// 转化为vip有道具转盘展示
        /// </summary>
        private string GetVipItemText(string text)
        {
            // Example: "x5" splits into "" and "5" and becomes "x10"; text without exactly one
            // 'x', or with a non-integer count, is returned unchanged, and anything before the 'x'
            // is dropped.
            string[] tmps = text.Split('x');
            if (tmps.Length == 2)
            {
                int count = 0;
                if (int.TryParse(tmps[1], out count))
                {
                    return string.Format("x{0}", count * 2);
                }
            }
            return text;
        }

        private int ChooseHitItemID()
        {
            int total = 0;
            foreach (var item in this.ratioDict)
            {
                total += item.Value;
            }

            // The int overload excludes total. Example: weights {0:10, 1:30} give a total of 40,
            // so draws 0 to 9 hit slot 0 and 10 to 39 hit slot 1.
            int rd = Random.Range(0, total);

            total = 0;
            foreach (var item in this.ratioDict)
            {
                total += item.Value;
                if (rd < total)
                {
                    return item.Key;
                }
            }
            // Reached when no running total exceeds the draw, as with an empty table.
            return -1;
        }

        /// <summary>
        /// 开始旋转
        /// </summary>
        public void StartRotate()
        {
            if (state != DiscspinningState.Stopped)
            {
                return;
            }

            audioOffsetTime = 0f;
            state = DiscspinningState.Rotating;
            AudioManager.Instance.PlayDiscspinning(AudioType.DiscspinningTurnning);
        }

        /// <summary>
        /// 停止旋转
        /// </summary>
        public void StopRotate(UnityAction<string> callback)
        {
            if (state != DiscspinningState.Rotating)
            {
                return;
            }

            this.callback = callback;

            // ToStop lets the current turn finish before the slowdown starts.
            state = DiscspinningState.ToStop;
            int id = this.ChooseHitItemID();
            itemid = this.id2name[id];

            float stoppingClipLength = AudioManager.Instance.GetAudioClip(AudioType.DiscspinningStopping).length;
            // Slot offset plus whole turns; the integer cast means whole turns equal the clip
            // length in seconds rounded down. Example: 8 slots, id 3 and a 2.5 s clip give 135 +
            // 720 = 855 degrees.
            stoppingAngle = id * 360 / this.id2name.Count + (int)(speed * stoppingClipLength / 2.0f / 360f) * 360;   //计算命中角度

            // A linear slowdown from speed to 0 covers half the distance that constant speed would
            // cover in the same time, hence the factor 2; for 855 degrees that is 2.375 s.
            stoppingTotalTime = stoppingAngle / speed * 2;
            // Starts the stopping sound so it ends with the wheel, or at once when the clip is
            // longer than the slowdown.
            audioOffsetTime = Mathf.Max(stoppingTotalTime - stoppingClipLength, 0);
        }

        private void Update()
        {
            switch (state)
            {
                case DiscspinningState.Stopped:
                    break;
                case DiscspinningState.Rotating:
                    this.Rotating(Time.deltaTime);
                    break;
                case DiscspinningState.ToStop:
                    this.ToStop(Time.deltaTime);
                    break;
                case DiscspinningState.Stopping:
                    this.Stopping(Time.deltaTime);
                    break;
            }
        }

        private void Rotating(float deltaTime)
        {
            // The modulo keeps the angle within 0 to 360 while spinning freely.
            rotatedAngle += deltaTime * speed;
            rotatedAngle = rotatedAngle % 360;
            rectTransform.localRotation = Quaternion.Euler(0, 0, rotatedAngle);
        }

        private void Stopping(float deltaTime)
        {
            stoppingTime += deltaTime;
            // Speed falls linearly from 720 toward 0 over stoppingTotalTime; the floor of 1 degree
            // per frame keeps the wheel moving after the formula reaches zero or turns negative,
            // so the target is always reached.
            rotatedAngle += Mathf.Max(1, deltaTime * ((stoppingTotalTime - stoppingTime) / stoppingTotalTime * speed));   //线性变化，最少也要旋转1

            // The >= 0 guard makes the sound switch fire once; a starting value of 0 triggers it
            // on the first frame.
            if (this.audioOffsetTime >= 0)
            {
                this.audioOffsetTime -= deltaTime;
                if (this.audioOffsetTime < 0) //停止旋转
                {
                    AudioManager.Instance.StopDiscspinning();
                    AudioManager.Instance.Play(AudioType.DiscspinningStopping);
                }
            }


            if (rotatedAngle >= stoppingAngle)
            {
                state = DiscspinningState.Stopped;
                // Snaps to the exact target so the overshoot of the last frame is not shown.
                rectTransform.localRotation = Quaternion.Euler(0, 0, stoppingAngle);
                stoppingAngle = 0f;
                stoppingAngle = 0f;
                hitShinning.SetActive(true);
                AudioManager.Instance.Play(AudioType.DiscspinningReward);
                // The one-second delay lets the highlight and reward sound play before the
                // callback runs.
                Invoke("OnCallBack", 1);
            }
            else
            {
                rectTransform.localRotation = Quaternion.Euler(0, 0, rotatedAngle);
            }
        }

        private void ToStop(float deltaTime)
        {
            rotatedAngle += deltaTime * speed;
            // The angle enters this state below 360, so passing 360 marks one completed turn; the
            // slowdown then starts from exactly 0.
            if (rotatedAngle > 360f)
            {
                state = DiscspinningState.Stopping;
                stoppingTime = 0.0f;
                rotatedAngle = 0;
                rectTransform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                rotatedAngle = rotatedAngle % 360;
                rectTransform.localRotation = Quaternion.Euler(0, 0, rotatedAngle);
            }
        }

        private void OnCallBack()
        {
            // Without a callback, nothing is cleared and the manager timer is not restarted.
            if (this.callback == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(itemid))
            {
                this.callback(itemid);
            }
            this.callback = null;
            itemid = string.Empty;
            // Hides the wheel button and schedules its next appearance.
            DiscspinningManager.Instance.StartGetDiscspinning();
        }
    }
}
