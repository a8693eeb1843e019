/*
 * Loads window definitions from a config asset, instantiates each window prefab on first use and
 * caches it by type, then shows or hides it under one of four parent roots chosen by its
 * configured style. Each style keeps a queue of open windows: showing a normal window closes the
 * other normal ones, while showing a pop-up covers the open normal and pop-up windows and stacks
 * it with a rising depth. Windows receive OnShow, OnClose, OnCover and OnRecover as they open,
 * close, lose or regain the top, guarded by their _isCovered flag. Load must run before any window
 * is shown, since LoadUIWindow indexes modelDict and throws KeyNotFoundException for a type it
 * lacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace fenvovia
{
    public class UIManager : MonoSingleton<UIManager>
    {
        /// <summary>
        /// 弹出窗口父节点
        /// </summary>
        [SerializeField]
        private GameObject _POPUP_WINDOW_ROOT;
        /// <summary>
        /// 常规窗口父节点
        /// </summary>
        [SerializeField]
        private GameObject _NORMAL_WINDOW_ROOT;
        /// <summary>
        /// 总处于最上层的窗口父节点
        /// </summary>
        [SerializeField]
        private GameObject _ALWAYS_FRONT_WINDOW_ROOT;
        /// <summary>
        /// 总处于最下层的窗口父节点
        /// </summary>
        [SerializeField]
        private GameObject _ALWAYS_LAST_WINDOW_ROOT;
        /// <summary>
        /// 窗口预制体上级父节点
        /// </summary>
        [SerializeField]
        private Transform _Window_Cached_Root;
        /// <summary>
        /// UI根节点
        /// </summary>
        [SerializeField]
        private Canvas canvas;
        /// <summary>
        /// 分辨率自适应控制
        /// </summary>
        [SerializeField]
        private SceneAutoChange _autoChange;

        /// <summary>
        /// Set only after the config has been read and the preloaded windows built; exposed through
        /// IsLoaded.
        /// </summary>
        private bool isUILoaded = false;

        /// <summary>
        /// Window definitions keyed by type, filled once from the config; Dictionary.Add throws if
        /// the config lists a type twice.
        /// </summary>
        private Dictionary<UIWindowType, UIWindowModel> modelDict = new Dictionary<UIWindowType, UIWindowModel>();
        /// <summary>
        /// Instantiated windows keyed by type; an entry stays after the window closes, so the same
        /// instance is reused on the next show.
        /// </summary>
        private Dictionary<UIWindowType, BaseUIWindow> windowDict = new Dictionary<UIWindowType, BaseUIWindow>();

        //存放窗口的队列
        private Queue<BaseUIWindow> queue_NormalWindow = new Queue<BaseUIWindow>();
        /// <summary>
        /// Open pop-ups in stacking order: the last one enqueued is the topmost and has the highest
        /// depth, and CloseWindow recovers that last one.
        /// </summary>
        private Queue<BaseUIWindow> queue_PopUpWindow = new Queue<BaseUIWindow>();
        private Queue<BaseUIWindow> queue_AlwaysFrontWindow = new Queue<BaseUIWindow>();
        private Queue<BaseUIWindow> queue_AlwaysLastWindow = new Queue<BaseUIWindow>();

        //记录Poplayer 解决深度重合问题
        private int popLayer = 3;

        /// <summary>
        /// Reads the window config, which also preloads a few windows and binds the canvas camera,
        /// then marks the UI as loaded.
        /// </summary>
        public void Load()
        {
            LoadUIWindowInfoFromAssetConfig("Config/UIWindowConfig");
            isUILoaded = true;
        }

        public bool IsLoaded
        {
            get
            {
                return isUILoaded;
            }
        }

        /// <summary>
        /// Drops only the cache entry; the window's GameObject and any queue still holding it are
        /// left as they are, so a later show or lookup instantiates a fresh copy.
        /// </summary>
        public void RemoveWindow(UIWindowType type)
        {
            if(windowDict.ContainsKey(type))
            {
                windowDict.Remove(type);
            }
        }

        #region 加载的窗口信息
        //从Json文件中读取窗口信息
        private void LoadUIWindowInfoFromJson(string jsonPath)
        {
            // Expects a TextAsset under a Resources folder at jsonPath whose JSON has a
            // uiWindowModel_list array matching UIWindowModel's fields.
            TextAsset _res = Resources.Load<TextAsset>(jsonPath);
            UIWindowListJsonModel _model = JsonUtility.FromJson<UIWindowListJsonModel>(_res.text);
            foreach (var window in _model.uiWindowModel_list)
            {
                // A repeated window type makes Add throw and stops the loop, leaving later entries
                // unread.
                modelDict.Add(window.windowType, window);

                //预先加载弹窗 防止有些弹窗加载时，画面卡一下
                if(window.windowStyle == UIWindowStyle.PopUpWindow)
                {
                    // Only these listed pop-up types are built ahead of time; every other window
                    // is instantiated when first shown or fetched.
                    if(window.windowType == UIWindowType.Setting_Page ||
                        window.windowType == UIWindowType.Language_Page ||
                        window.windowType == UIWindowType.Mall_Page ||
                        window.windowType == UIWindowType.Vip_Page ||
                        window.windowType == UIWindowType.Sign_Page)
                    {
                        LoadUIWindow(window.windowType);
                    }
                }
            }

            // Camera.main is whichever camera carries the MainCamera tag when this runs.
            canvas.worldCamera = Camera.main;
        }
        //从SO文件中读取窗口信息
        private void LoadUIWindowInfoFromAssetConfig(string assetPath)
        {
            // The ScriptableObject must sit under a Resources folder at assetPath; its list fills
            // modelDict in order, and a repeated type makes Add throw.
            UIWinodwConfig _config = Resources.Load<UIWinodwConfig>(assetPath);
            foreach (var window in _config.uiWindowConfig)
            {
                modelDict.Add(window.windowType, window);
            }

            // Builds these three windows now, hidden under the cache root, so their first show
            // skips instantiation; their types must already be in modelDict from the loop above.
            LoadUIWindow(UIWindowType.Vip_Page);
            LoadUIWindow(UIWindowType.Sign_Page);
            LoadUIWindow(UIWindowType.LastPlay_Page);

            // Binds the canvas to whichever camera carries the MainCamera tag at load time.
            canvas.worldCamera = Camera.main;
        }

        #endregion

        //从配置的信息中加载相应的窗口
        private BaseUIWindow LoadUIWindow(UIWindowType windowType)
        {
            //先从已缓存的窗口信息中查找
            if (windowDict.ContainsKey(windowType))
            {
                // A cached instance is returned as it is, whatever its current active state or
                // parent.
                return windowDict[windowType];
            }

            //缓存中找不到，就从配置中查找
            UIWindowModel _model = modelDict[windowType];
            //从本地路径中读取
            GameObject _res = Resources.Load<GameObject>(_model.windowPath);
            //实例化
            GameObject _window = Instantiate(_res);
            //加载并隐藏
            _window.SetActive(false);
            //放入根节点中
            _window.transform.SetParent(_Window_Cached_Root);

            //获取窗口脚本
            BaseUIWindow _baseUIWindow = _window.GetComponent<BaseUIWindow>();
            // Style and type come from the config rather than the prefab, so the config decides
            // which root and queue the window goes to.
            _baseUIWindow.windowStyle = _model.windowStyle;
            _baseUIWindow.windowType = _model.windowType;

            // New windows start as covered, so their first show calls OnRecover, unless a pop-up
            // is open when a normal window is shown.
            _baseUIWindow._isCovered = true;

            //缓存窗口到字典并提供索引
            windowDict.Add(windowType, _baseUIWindow);
            //返回生成的窗口
            return _baseUIWindow;
        }

        /// <summary>
        /// Loads or reuses the window, parents, activates and queues it by style, then calls OnShow
        /// once it is active and queued.
        /// </summary>
        public BaseUIWindow ShowWindow(UIWindowType windowType)
        {
            BaseUIWindow _window = LoadUIWindow(windowType);
            switch (_window.windowStyle)
            {
                case UIWindowStyle.NormalWindow:
                    ShowNormalWindow(_window);
                    break;
                case UIWindowStyle.PopUpWindow:
                    ShowPopUpWindow(_window);
                    break;
                case UIWindowStyle.AlwaysFrontWindow:
                    ShowAlwaysFrontWindow(_window);
                    break;
                case UIWindowStyle.AlwaysLastWindow:
                    ShowAlwaysLastWindow(_window);
                    break;
            }
            _window.OnShow();
            return _window;
        }

        /// <summary>
        /// The cast goes through object, so T must be a class or interface the window's component
        /// actually is; otherwise it throws InvalidCastException.
        /// </summary>
        public T ShowWindow<T>(UIWindowType windowType)
        {
            var window = ShowWindow(windowType);
            return (T)(object)window;
        }

        /// <summary>
        /// Returns the window without showing it; a window not yet built is instantiated hidden
        /// under the cache root and cached.
        /// </summary>
        public T GetUIWindow<T>(UIWindowType windowType)
        {
            BaseUIWindow _window = null;
            if (windowDict.ContainsKey(windowType))
            {
                _window = windowDict[windowType];
            }
            else
            {
                _window = LoadUIWindow(windowType);
            }
            return (T)(object)_window;
        }

        /// <summary>
        /// Same lookup as the generic form; LoadUIWindow checks the cache itself, so both branches
        /// yield the cached instance when one exists.
        /// </summary>
        public BaseUIWindow GetUIWindow(UIWindowType windowType)
        {
            BaseUIWindow _window = null;
            if (windowDict.ContainsKey(windowType))
            {
                _window = windowDict[windowType];
            }
            else
            {
                _window = LoadUIWindow(windowType);
            }
            return _window;
        }

        /// <summary>
        /// A type never instantiated counts as closed; otherwise the window's own IsOpen decides.
        /// </summary>
        public bool GetWindowIsOpen(UIWindowType windowType)
        {
            if (!windowDict.ContainsKey(windowType))
            {
                return false;
            }
            BaseUIWindow _window = windowDict[windowType];
            return _window.IsOpen();
        }

        /// <summary>
        /// A type never instantiated counts as covered, matching the flag that new windows start
        /// with.
        /// </summary>
        public bool GetWindowIsCovered(UIWindowType windowType)
        {
            if (!windowDict.ContainsKey(windowType))
            {
                return true;
            }
            BaseUIWindow _window = windowDict[windowType];
            return _window.IsCovered();
        }

        /// <summary>
        /// Only one normal window is open at a time: every queued normal window, including this one
        /// if already open, is closed first, and it then gets depth 10, below the pop-ups, which
        /// start at 40.
        /// </summary>
        private void ShowNormalWindow(BaseUIWindow window)
        {
            CloseAllNormalWindow();

            //加入父节点
            window.transform.SetParent(_NORMAL_WINDOW_ROOT.transform);
            //重置位置
            ResetRectTransform(window.GetComponent<RectTransform>());
            //设置深度及打开显示窗口
            window.SetWindowDepth(10);
            window.gameObject.SetActive(true);
            //加入队列
            queue_NormalWindow.Enqueue(window);
            // While a pop-up is open the new normal window stays covered beneath it; a later
            // CloseWindow that leaves no pop-up recovers the last normal window.
            if(window._isCovered && queue_PopUpWindow.Count < 1)
            {
                window.OnRecover();
            }
        }

        /// <summary>
        /// Zeroes local position and size delta and resets scale to one, so a window with stretched
        /// anchors fills its new parent whatever it was set to before.
        /// </summary>
        private void ResetRectTransform(RectTransform rectTransform)
        {
            rectTransform.localPosition = Vector2.zero;
            rectTransform.localScale = Vector3.one;
            rectTransform.sizeDelta = Vector2.zero;
        }

        /// <summary>
        /// Removing the window first lets an already open pop-up be shown again without a duplicate
        /// queue entry, and moves it to the top of the stack.
        /// </summary>
        private void ShowPopUpWindow(BaseUIWindow window)
        {
            queue_PopUpWindow = RemoveFromQueue(queue_PopUpWindow, window);
            // Every open normal and pop-up window not yet covered gets OnCover, since the new
            // pop-up sits above them all; front and last windows are left alone.
            foreach (var _win in queue_NormalWindow)
            {
                if (!_win._isCovered)
                {
                    _win.OnCover();
                }
            }
            foreach (var _win in queue_PopUpWindow)
            {
                if (!_win._isCovered)
                {
                    _win.OnCover();
                }
            }

            // Compacts depths before the increment below; for example, if popLayer has reached the
            // limit and two pop-ups remain, they are renumbered 40 and 50 and the new one gets 60.
            ResetPopLayer();

            window.transform.SetParent(_POPUP_WINDOW_ROOT.transform);
            //重置位置
            ResetRectTransform(window.GetComponent<RectTransform>());
            //设置深度及显示窗口
            popLayer = popLayer + 1;
            // Depth is popLayer times ten, so right after a reset the first pop-up gets 40, the
            // next 50, and so on.
            window.SetWindowDepth(popLayer * 10);
            // Moving it to the last sibling also makes it draw last among the pop-up root's
            // children, matching its depth order.
            window.gameObject.SetActive(true);
            //设置层级
            window.transform.SetAsLastSibling();
            //加入队列
            queue_PopUpWindow.Enqueue(window);
            // A pop-up shown again after being covered by a newer one is recovered here, since it
            // is now on top.
            if (window._isCovered)
            {
                window.OnRecover();
            }
        }

        /// <summary>
        /// Does nothing until popLayer reaches ConstDefine.MAX_UIDEPTH; then it renumbers the open
        /// pop-ups from the bottom, so depths stop growing as pop-ups keep opening.
        /// </summary>
        private void ResetPopLayer()
        {
            if (popLayer < ConstDefine.MAX_UIDEPTH)
            {
                return;
            }
            //紧凑化popLaye  -> 保留低三位
            popLayer = 3;
            //中转
            Queue<BaseUIWindow> tempqueue = new Queue<BaseUIWindow>();
            // Passing through a temporary queue visits each pop-up once and puts them back in
            // their original order.
            while (queue_PopUpWindow.Count > 0)
            {
                BaseUIWindow win = queue_PopUpWindow.Dequeue();
                // The pop-ups keep their order: the oldest gets 40, the next 50, as fresh ones do.
                popLayer = popLayer + 1;
                win.SetWindowDepth(popLayer * 10);
                tempqueue.Enqueue(win);
            }
            //返回
            while (tempqueue.Count > 0)
            {
                queue_PopUpWindow.Enqueue(tempqueue.Dequeue());
            }
        }

        /// <summary>
        /// Front windows stack without closing one another, all at the same fixed depth 20, and
        /// showing a pop-up never covers them.
        /// </summary>
        private void ShowAlwaysFrontWindow(BaseUIWindow window)
        {
            //加入父节点
            window.transform.SetParent(_ALWAYS_FRONT_WINDOW_ROOT.transform);
            //重置位置
            ResetRectTransform(window.GetComponent<RectTransform>());
            //设置深度及打开显示
            window.SetWindowDepth(20);
            window.gameObject.SetActive(true);
            //加入队列
            queue_AlwaysFrontWindow.Enqueue(window);
            if(window._isCovered)
            {
                window.OnRecover();
            }
        }

        /// <summary>
        /// Sets no depth, leaving the window's existing depth as it is; like front windows, it is
        /// never covered when a pop-up opens.
        /// </summary>
        private void ShowAlwaysLastWindow(BaseUIWindow window)
        {
            window.transform.SetParent(_ALWAYS_LAST_WINDOW_ROOT.transform);
            //重置位置
            ResetRectTransform(window.GetComponent<RectTransform>());
            window.gameObject.SetActive(true);
            //加入队列
            queue_AlwaysLastWindow.Enqueue(window);
            if(window._isCovered)
            {
                window.OnRecover();
            }
        }

        /// <summary>
        /// Closing a type that was never loaded does nothing; a loaded but hidden window skips
        /// OnClose yet is still reparented and removed from its queue.
        /// </summary>
        public void CloseWindow(UIWindowType windowType)
        {
            if (windowDict.ContainsKey(windowType))
            {
                BaseUIWindow _win = windowDict[windowType];
                if (_win.gameObject.activeSelf)
                {
                    _win.OnClose();
                }
                //隐藏并加入缓存节点
                _win.gameObject.SetActive(false);
                _win.transform.SetParent(_Window_Cached_Root);
                // A closed window that was still on top gets OnCover before leaving its queue,
                // mirroring the OnRecover it received when shown.
                if(!_win._isCovered)
                {
                    _win.OnCover();
                }
                //从队列中移除
                switch (_win.windowStyle)
                {
                    case UIWindowStyle.NormalWindow:
                        queue_NormalWindow = RemoveFromQueue(queue_NormalWindow, _win);
                        break;
                    case UIWindowStyle.PopUpWindow:
                        queue_PopUpWindow = RemoveFromQueue(queue_PopUpWindow, _win);
                        break;
                    case UIWindowStyle.AlwaysFrontWindow:
                        queue_AlwaysFrontWindow = RemoveFromQueue(queue_AlwaysFrontWindow, _win);
                        break;
                    case UIWindowStyle.AlwaysLastWindow:
                        queue_AlwaysLastWindow = RemoveFromQueue(queue_AlwaysLastWindow, _win);
                        break;
                }

                //解决了顶层界面覆盖以及底层界面恢复的问题，需要与应用业务结合
                //
                //应用的本来情况
                //第一阶段 只有 NormWindow 不存在 PopUpWindow 时
                //栈顶元素被覆盖  
                //栈底被恢复
                //出现的问题：当NormWindow存在两个成员在NormQueue中
                //NormeWindow在特定业务中可能需要实现多层次覆盖时，需要将父级界面关闭隐藏
                //但需要双向的再打开分离的界面，导致出现Normqueue中的对象丢失
                //但Normqueue对象丢失后，Popup队列的最后一个文件将不再有栈底来控制
                //解决方案 将motqueue遍历 确保至少每个元素都得到了实现
                if(queue_PopUpWindow.Count > 0)
                {
                    // Only the last queued pop-up, the topmost, is recovered; for example, closing
                    // C from pop-ups A, B, C leaves A, B, and B gets OnRecover if it is covered.
                    int len = queue_PopUpWindow.Count;
                    int index = 0;
                    foreach (var _winpop in queue_PopUpWindow)
                    {
                        index++;
                        if (index == len && _winpop._isCovered)
                        {
                            _winpop.OnRecover();
                        }
                    }
                }
                else if(queue_NormalWindow.Count > 0)
                {
                    // Reached only when no pop-up remains; the normal queue holds at most one
                    // window, since ShowNormalWindow empties it before enqueuing.
                    int len = queue_NormalWindow.Count;
                    int index = 0;
                    foreach (var _winpop in queue_NormalWindow)
                    {
                        index++;
                        if (index == len && _winpop._isCovered)
                        {
                            _winpop.OnRecover();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the queue in order without the given window and returns the same queue
        /// instance; when the window is not queued the queue is returned untouched.
        /// </summary>
        private Queue<BaseUIWindow> RemoveFromQueue(Queue<BaseUIWindow> queue, BaseUIWindow window)
        {
            if (!queue.Contains(window))
            {
                return queue;
            }
            Queue<BaseUIWindow> _tempQueue = new Queue<BaseUIWindow>();
            while (queue.Count > 0)
            {
                BaseUIWindow _window = queue.Dequeue();
                // Matching is by type and style rather than by reference, so every entry equal on
                // both is dropped together.
                if (_window.windowType != window.windowType || _window.windowStyle != window.windowStyle)
                {
                    _tempQueue.Enqueue(_window);
                }
            }
            queue.Clear();
            while (_tempQueue.Count > 0)
            {
                queue.Enqueue(_tempQueue.Dequeue());
            }
            return queue;
        }

        /// <summary>
        /// Normal and pop-up windows are always closed; front and last windows close only when
        /// clearAlwaysWindow is true, and nothing is recovered afterwards.
        /// </summary>
        public void CloseAllWindow(bool clearAlwaysWindow = false)
        {
            // Resets depth numbering so the next pop-up gets 40.
            popLayer = 3;
            CloseAllNormalWindow();
            CloseAllPopUpWindow();
            if (clearAlwaysWindow)
            {
                CloseAllAlwaysFrontWindow();
                CloseAllAlwaysLastWindow();
            }
        }

        /// <summary>
        /// Empties the queue, giving each window the same close steps as CloseWindow, but without
        /// recovering any other window.
        /// </summary>
        private void CloseAllNormalWindow()
        {
            while (queue_NormalWindow.Count > 0)
            {
                BaseUIWindow _win = queue_NormalWindow.Dequeue();
                if (_win.gameObject.activeSelf)
                {
                    _win.OnClose();
                }
                _win.gameObject.SetActive(false);
                _win.transform.SetParent(_Window_Cached_Root);
                if (!_win._isCovered)
                {
                    _win.OnCover();
                }
            }
        }

        /// <summary>
        /// Public form for pop-ups only; it also resets popLayer, and leaves the normal window
        /// covered, since no OnRecover follows.
        /// </summary>
        public void CloseAllPopUpWindow()
        {
            while (queue_PopUpWindow.Count > 0)
            {
                BaseUIWindow _win = queue_PopUpWindow.Dequeue();
                if (_win.gameObject.activeSelf)
                {
                    _win.OnClose();
                }
                _win.gameObject.SetActive(false);
                _win.transform.SetParent(_Window_Cached_Root);

                if (!_win._isCovered)
                {
                    _win.OnCover();
                }
            }
            popLayer = 3;
        }

        /// <summary>
        /// Same close steps as the other bulk closes; only CloseAllWindow with clearAlwaysWindow
        /// set reaches it.
        /// </summary>
        private void CloseAllAlwaysFrontWindow()
        {
            while (queue_AlwaysFrontWindow.Count > 0)
            {
                BaseUIWindow _win = queue_AlwaysFrontWindow.Dequeue();
                if (_win.gameObject.activeSelf)
                {
                    _win.OnClose();
                }
                _win.gameObject.SetActive(false);
                _win.transform.SetParent(_Window_Cached_Root);
                if (!_win._isCovered)
                {
                    _win.OnCover();
                }
            }
        }

        /// <summary>
        /// Same close steps for the bottom-layer windows, also reached only through CloseAllWindow
        /// with clearAlwaysWindow set.
        /// </summary>
        private void CloseAllAlwaysLastWindow()
        {
            while (queue_AlwaysLastWindow.Count > 0)
            {
                BaseUIWindow _win = queue_AlwaysLastWindow.Dequeue();
                if (_win.gameObject.activeSelf)
                {
                    _win.OnClose();
                }
                _win.gameObject.SetActive(false);
                _win.transform.SetParent(_Window_Cached_Root);

                if (!_win._isCovered)
                {
                    _win.OnCover();
                }
            }
        }

        /// <summary>
        /// Delegates to the serialized _autoChange component; the meaning of the scale is defined
        /// there.
        /// </summary>
        public float GetCanvasChangeScale()
        {
            return _autoChange.GetChangeScale();
        }

        //提升弹窗级别
        public void TopWindow(UIWindowType uwt)
        {
            // Does nothing for a window that was never loaded or isn't a pop-up; otherwise the
            // window is moved to the top of the pop-up stack.
            if(!windowDict.ContainsKey(uwt) || windowDict[uwt].windowStyle != UIWindowStyle.PopUpWindow) { return; }
            // Showing it again through ShowPopUpWindow covers the others and gives it a fresh top
            // depth, but skips the OnShow that ShowWindow would call.
            ShowPopUpWindow(windowDict[uwt]);
        }
    }
}
