/*
 * Base for UI windows that can be placed at a given depth and report their lifecycle. Awake
 * records the original sorting orders of every Canvas, ParticleSystem renderer and TrailRenderer
 * below the window, inactive ones included, and SetWindowDepth later offsets each of them from
 * those stored values. OnShow and OnClose broadcast the window's windowType on the show and close
 * messages, and OnCover and OnRecover track whether the window is covered. Closing goes through
 * UIManager by windowType, optionally after a close animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using fenvovia;

namespace fenvovia
{
    /// <summary>
    /// UI窗口基类。
    /// </summary>
    public abstract class BaseUIWindow : MonoBehaviour
    {
        /// <summary>
        /// Set from outside; CloseSelf and the show and close broadcasts identify the window by
        /// this value.
        /// </summary>
        [HideInInspector]
        public UIWindowType windowType;

        [HideInInspector]
        public UIWindowStyle windowStyle;
        
        /// <summary>
        /// Optional; when it is unset, CloseWithAnimation closes at once.
        /// </summary>
        [SerializeField]
        private Animator _yemianAnimator;

        /// <summary>
        /// 窗口初值
        /// </summary>
        public virtual void Awake()
        {
            // Layers are captured once here, so children added after Awake are not moved by
            // SetWindowDepth.
            RecordLayers();
        }

        /// <summary>
        /// canvas的层级列表
        /// </summary>
        private List<int> canvasLayers = new List<int>();

        /// <summary>
        /// 粒子系统层级
        /// </summary>
        private List<int> particleLayers = new List<int>();

        /// <summary>
        /// 拖影层级
        /// </summary>
        private List<int> trailLayers = new List<int>();

        /// <summary>
        /// 记录canvas以及特效原有层级
        /// </summary>
        private void RecordLayers()
        {
            // Passing true includes inactive children, so effects that start hidden still get
            // their layers recorded.
            canvass = GetComponentsInChildren<Canvas>(true);
            foreach (Canvas canvas in canvass)
            {
                canvasLayers.Add(canvas.sortingOrder);
            }
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
            particlerenderers = new List<Renderer>();
            foreach (var particle in particles)
            {
                // One renderer per particle system, kept in the same order as particleLayers so
                // that index i matches in SetWindowDepth.
                particlerenderers.Add(particle.GetComponent<Renderer>());
            }
            foreach (var render in particlerenderers)
            {
                particleLayers.Add(render.sortingOrder);
            }

            trails = GetComponentsInChildren<TrailRenderer>(true);
            foreach (TrailRenderer trail in trails)
            {
                trailLayers.Add(trail.sortingOrder);
            }
        }

        /// <summary>
        /// 设置窗口的深度
        /// </summary>
        /// <param name="depth">深度（层级）</param>
        public virtual void SetWindowDepth(int depth)
        {
            // Each order is the recorded original plus depth, not the current value, so repeated
            // calls do not accumulate; for example, a canvas recorded at 2 with depth 10 becomes
            // 12, unless ConstDefine.MAX_UIDEPTH is lower, in which case it is capped there.
            for (int i = 0; i < canvasLayers.Count; i++)
            {
                canvass[i].sortingOrder = Mathf.Min(ConstDefine.MAX_UIDEPTH, canvasLayers[i] + depth);
            }

            for (int i = 0; i < particleLayers.Count; i++)
            {
                particlerenderers[i].sortingOrder = Mathf.Min(ConstDefine.MAX_UIDEPTH, particleLayers[i] + depth);
            }

            for (int i = 0; i < trailLayers.Count; i++)
            {
                trails[i].sortingOrder = Mathf.Min(ConstDefine.MAX_UIDEPTH, trailLayers[i] + depth);
            }
        }

        Canvas[] canvass;

        List<Renderer> particlerenderers;

        TrailRenderer[] trails;

        /// <summary>
        /// 关闭自身
        /// </summary>
        public virtual void CloseSelf()
        {
            // Closing is delegated to UIManager by windowType rather than done here.
            UIManager.Instance.CloseWindow(windowType);
        }

        /// <summary>
        /// 当窗口打开时
        /// </summary>
        public virtual void OnShow()
        {
            // The broadcast happens only in the base method, so overrides of OnShow or OnClose
            // must call it to keep the message.
            BroadcastWindow(true);
        }

        /// <summary>
        /// 处理窗口打开
        /// </summary>
        public virtual void HandleShow(string handler)
        {

        }

        /// <summary>
        /// 处理窗口打开
        /// </summary>
        /// <param name="text">附文本</param>
        /// <param name="callback">动作回调</param>
        public virtual void HandleShow(string text, UnityAction callback)
        {

        }

        /// <summary>
        /// 每次动画完成
        /// </summary>
        public virtual void OnAnimatorEnd()
        {

        }

        /// <summary>
        /// 当窗口被遮蔽
        /// </summary>
        public virtual void OnCover()
        {
            // _isCovered starts true and becomes false only through OnRecover, so a window that is
            // never recovered reports itself as covered.
            _isCovered = true;
        }

        /// <summary>
        /// 当窗口从被遮蔽恢复时
        /// </summary>
        public virtual void OnRecover()
        {
            _isCovered = false;
        }
        /// <summary>
        /// 是否正被遮蔽
        /// </summary>
        public bool _isCovered = true;

        /// <summary>
        /// 是否正被遮蔽
        /// </summary>
        public bool IsCovered()
        {
            return _isCovered;
        }

        /// <summary>
        /// 当窗口关闭时
        /// </summary>
        public virtual void OnClose()
        {
            BroadcastWindow(false);
        }

        /// <summary>
        /// 是否打开
        /// </summary>
        public bool IsOpen()
        {
            // Uses activeSelf, so a window whose own object is active counts as open even when a
            // parent is inactive.
            return gameObject.activeSelf;
        }

        /// <summary>
        /// 广播通知UI的打开/关闭事件
        /// </summary>
        /// <param name="isShow">true表示打开，false表示关闭</param>
        private void BroadcastWindow(bool isShow)
        {
            if (isShow)
            {
                // The listener check comes before each broadcast, so a message that nobody listens
                // to is skipped.
                if (Messenger<UIWindowType>.CheckListener(MessageDefines.OnWindowShow))
                {
                    Messenger<UIWindowType>.Broadcast(MessageDefines.OnWindowShow, windowType);
                }
            }
            else
            {
                if (Messenger<UIWindowType>.CheckListener(MessageDefines.OnWindowClose))
                {
                    Messenger<UIWindowType>.Broadcast(MessageDefines.OnWindowClose, windowType);
                }
            }
        }

        /// <summary>
        /// 播放关闭动画
        /// </summary>
        public void CloseWithAnimation()
        {
            if (_yemianAnimator == null)
            {
                CloseSelf();
            }
            else
            {
                // Restarts the Close state on layer 0 from its beginning, then calls CloseSelf by
                // name after 0.28 s; renaming CloseSelf would break this Invoke.
                _yemianAnimator.Play("Close", 0, 0);
                Invoke("CloseSelf", 0.28f);
            }
        }
    }
}
