/*
 * Drives an animated brush on a UI canvas. DoMoveBrush tweens the brush with DOTween, passes each
 * frame's local position to the caller's callback, and switches effects from the moving state to
 * the hit state when the tween ends. Line Images are cloned from a template and tracked by
 * caller-chosen index, so they can be resized and rotated later. The brush canvas's sorting
 * override follows the play-window cover message and OnInit/OnFinished. Clear destroys every clone
 * and turns the effects off.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace fenvovia
{
    public class HitLinePaint : MonoBehaviour
    {

        [SerializeField] private Sprite[] brushs;
        [SerializeField] private Color[] colors;
        [SerializeField] private Color[] liziColors;

        [SerializeField] private RectTransform brush;
        [SerializeField] private Image brushImage;
        [SerializeField] private RectTransform brushHead;

        [SerializeField] private Image line;
        [SerializeField] private RectTransform lineRoot;
        [SerializeField] private ParticleSystem movingLizi;
        [SerializeField] private ParticleSystem hitLizi;
        [SerializeField] private TrailRenderer tuowei;
        [SerializeField] private Animator hitAnimator;
        [SerializeField]
        private Canvas brushCanvas;



        /// <summary>
        /// Holds one cloned line per index. AddLine ignores an index it already has, and
        /// SetLine/UpdateLine ignore an index they don't know. Clear empties it so indices can be
        /// reused.
        /// </summary>
        private Dictionary<int, Image> lineDict = new Dictionary<int, Image>();

        /// <summary>
        /// Stored per move; each DoMoveBrush call replaces both callbacks.
        /// </summary>
        private UnityAction<Vector3> updateFunc;
        private UnityAction onEndFunc;


        /// <summary>
        /// The hit animator and the moving particles are activated once here and then switched off
        /// by CloseAllParticle. From then on the moving effect is toggled through emission, not
        /// through activation.
        /// </summary>
        private void Awake()
        {
            hitAnimator.gameObject.SetActive(true);
            movingLizi.gameObject.SetActive(true);
            CloseAllParticle();
        }

        private void OnEnable()
        {
            Messenger<bool>.AddListener(MessageDefines.OnChangePlayWindowCoverState, OnPlayWindowStateChange);
        }


        /// <summary>
        /// Removes the listener added in OnEnable, so a disabled painter stops reacting to cover
        /// changes.
        /// </summary>
        private void OnDisable()
        {
            Messenger<bool>.RemoveListener(MessageDefines.OnChangePlayWindowCoverState, OnPlayWindowStateChange);
        }

        /// <summary>
        /// While a window covers play, the brush canvas drops its own sort order and draws in its
        /// parent's order. Once the window is uncovered, it uses its own order again.
        /// </summary>
        private void OnPlayWindowStateChange(bool isCover)
        {
            if (isCover)
            {
                brushCanvas.overrideSorting = false;
            }
            else
            {
                brushCanvas.overrideSorting = true;
            }

        }


        private void CloseAllParticle()
        {
            hitLizi.gameObject.SetActive(false);
            tuowei.gameObject.SetActive(false);
            hitAnimator.enabled = false;
            var emission = movingLizi.emission;
            emission.enabled = false;
        }

        public void OnInit()
        {
            //Open the Brush Layer
            brushCanvas.overrideSorting = true;
        }

        public void OnFinished()
        {

            brushCanvas.overrideSorting = false;
        }

        /// <summary>
        /// 设置整体缩放
        /// </summary>
        /// <param name="scale"></param>
        public void SetScale(float scale)
        {
            // The trail width scales with both the brush scale and the canvas scale: scale 2 on a
            // canvas scale of 0.5 gives 0.95 × 2 × 0.5 = 0.95. The particles take only the scale.
            tuowei.widthMultiplier = 0.95f * scale * MonoSingleton<UIManager>.Instance.GetCanvasChangeScale();
            var target = new Vector3(scale, scale, scale);
            hitLizi.transform.localScale = target;
            movingLizi.transform.localScale = target;
        }

        /// <summary>
        /// 设置涂抹位置
        /// </summary>
        /// <param name="localPosition"></param>
        public void SetBrushPostition(Vector3 localPosition)
        {
            brush.localPosition = localPosition;
        }


        public void SetBrushRotation(Quaternion rotation)
        {
            brush.localRotation = rotation;
        }

        public void SetPaintColor(int colorIndex)
        {

            // Wraps the index by the number of brush sprites, so 7 with 5 sprites gives 2. colors
            // and liziColors need at least as many entries, and the index is expected to be
            // non-negative.
            colorIndex %= brushs.Length;
            brushImage.sprite = brushs[colorIndex];
            line.color = colors[colorIndex];

            var liziColor = liziColors[colorIndex];
            // MainModule is a struct view onto the particle system. Setting startColor on it
            // writes through to the system, and the same variable is then reused for hitLizi.
            var mainRoot = movingLizi.main;
            mainRoot.startColor = liziColor;

            mainRoot = hitLizi.main;
            mainRoot.startColor = liziColor;
        }



        /// <summary>
        /// 刷子位置
        /// </summary>
        /// <returns></returns>
        public Vector3 GetBrushPosition()
        {
            return brush.localPosition;
        }

        /// <summary>
        /// 刷子头位置
        /// </summary>
        /// <returns></returns>
        public Vector3 GetBrushHeadPosition()
        {
            // Converts the head's world position into the local space of the brush's parent. That
            // makes it comparable with GetBrushPosition and with the positions passed to
            // SetBrushPostition.
            var worldPos = brushHead.position;
            var target = brush.parent.InverseTransformPoint(worldPos);
            return target;
        }

        /// <summary>
        /// 移动刷子
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="time"></param>
        /// <param name="update"></param>
        /// <param name="onEnd"></param>
        public void DoMoveBrush(Vector3 destination, float time, UnityAction<Vector3> update, UnityAction onEnd)
        {

            // The callbacks are stored before the tween starts, so the first update already has
            // them. InSine makes the brush start slowly and speed up.
            updateFunc = update;
            onEndFunc = onEnd;
            StartMoveingLizi();
            var tweener = brush.DOLocalMove(destination, time).SetEase(Ease.InSine);
            tweener.onUpdate = OnBrushUpdate;
            tweener.onComplete = OnBrushEnd;
        }

        private void OnBrushUpdate()
        {
            updateFunc(brush.localPosition);
        }

        /// <summary>
        /// The hit effect starts before the caller's end callback runs, so the callback sees the
        /// hit state already active.
        /// </summary>
        private void OnBrushEnd()
        {
            StartHitLizi();
            onEndFunc();
        }

        /// <summary>
        /// Turns on particle emission and the trail, and hides the hit effects from any previous
        /// move. The trail stays on after the hit until CloseAllParticle runs.
        /// </summary>
        private void StartMoveingLizi()
        {
            var emission = movingLizi.emission;
            emission.enabled = true;
            hitLizi.gameObject.SetActive(false);
            hitAnimator.enabled = false;
            tuowei.gameObject.SetActive(true);
        }

        private void StartHitLizi()
        {
            var emission = movingLizi.emission;
            emission.enabled = false;
            hitLizi.gameObject.SetActive(true);
            hitAnimator.enabled = true;
            // Layer 0 at normalized time 0 restarts the clip from its first frame on every hit.
            hitAnimator.Play("Guntong", 0, 0);
        }

        /// <summary>
        /// 添加一个线
        /// </summary>
        /// <param name="index"></param>
        public void AddLine(int index)
        {
            if (lineDict.ContainsKey(index)) return;
            // The clone copies the template's current sprite, color and transform. It is activated
            // explicitly because the template may be inactive.
            var lineCopy = Instantiate(line.gameObject, lineRoot);
            lineCopy.SetActive(true);
            lineDict.Add(index, lineCopy.GetComponent<Image>());
        }

        /// <summary>
        /// 设置线Image参数
        /// </summary>
        /// <param name="index"></param>
        /// <param name="imgae"></param>
        /// <param name="rotation"></param>
        public void SetLine(int index, Sprite imgae, Quaternion rotation)
        {
            if (!lineDict.ContainsKey(index)) return;
            lineDict[index].sprite = imgae;
            lineDict[index].rectTransform.localRotation = rotation;
        }

        /// <summary>
        /// 更新线参数
        /// </summary>
        /// <param name="index">线的下标</param>
        /// <param name="position">线的位置</param>
        /// <param name="size">线image大小</param>
        public void UpdateLine(int index, Vector3 position, Vector2 size)
        {
            if (!lineDict.ContainsKey(index)) return;
            lineDict[index].rectTransform.localPosition = position;
            lineDict[index].rectTransform.sizeDelta = size;
        }

        /// <summary>
        /// 设置线的起点
        /// </summary>
        /// <param name="pos"></param>
        public void SetStartLine(Vector3 pos)
        {
            // Shows the template line itself at the start point. Clear destroys only the clones
            // and leaves the template in place.
            line.gameObject.SetActive(true);
            line.rectTransform.localPosition = pos;

        }

        /// <summary>
        /// 清除绘制对象
        /// </summary>
        public void Clear()
        {

            foreach (var item in lineDict.Values)
            {
                // The object is deactivated first because Destroy only takes effect at the end of
                // the frame. This hides the line immediately.
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
            }
            lineDict.Clear();
            CloseAllParticle();
        }


    }
}
