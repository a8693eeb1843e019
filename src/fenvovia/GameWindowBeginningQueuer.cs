/*
 * Sequences the pop-up windows that follow reaching the home page, and those that follow switching
 * to certain play pages. It listens to window show and close messages: showing Home_Page starts
 * the start-up queue after a short delay. Each pop-up it opens is stored in waitForClose, so the
 * matching close message resumes the queue at the next event. handedList is shared by both queues
 * and records events already dealt with, so they are skipped afterwards. Once a queue has every
 * event recorded, its listeners are removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using fenvovia;
using System;

namespace fenvovia
{
    /// <summary>
    /// Listeners are registered in Awake, so they exist only after the component is placed in a
    /// scene or created by reading Instance.
    /// </summary>
    public class GameWindowBeginningQueuer : MonoSingleton<GameWindowBeginningQueuer>
    {
        //启动游戏后，顺序检查队列
        List<BeginEvent> checkQueue = new List<BeginEvent>
        {
           BeginEvent.VipInvalid,BeginEvent.ShowVip,BeginEvent.VipDailyAward,BeginEvent.SignIn,BeginEvent.LastPlay
        };

        /// <summary>
        /// 玩法更换时检查的队列
        /// </summary>
        List<BeginEvent> checkQueueForChangeWindow = new List<BeginEvent>
        {
           BeginEvent.SignIn
        };

        //待移除的窗
        UIWindowType waitForClose;

        //已处理的队列
        List<BeginEvent> handedList = new List<BeginEvent>();

        //是否已经监听玩法改变事件
        bool isListenChangeWindow = false;

        /// <summary>
        /// 执行队列让各种弹窗先正常起来
        /// </summary>
        public void Awake()
        {
            // These start-up listeners stay registered until Home_Page closes or every event in
            // checkQueue has been recorded.
            Messenger<UIWindowType>.AddListener(fenvovia.MessageDefines.OnWindowShow, ListenFirstStartWindow);
            Messenger<UIWindowType>.AddListener(fenvovia.MessageDefines.OnWindowClose, WaitForClose);
        }

        /// <summary>
        /// 进入首页时开始执行弹窗队列
        /// </summary>
        void ListenFirstStartWindow(UIWindowType winType)
        {
            if (winType != UIWindowType.Home_Page) return;

            // Each Home_Page show starts a delayed pass, for as long as this listener remains
            // registered.
            StartCoroutine(DelayHandGeginEvent());

            // The flag keeps the play-change listeners from being added a second time when
            // Home_Page shows again.
            if (!isListenChangeWindow)
            {
                isListenChangeWindow = true;
                Messenger<UIWindowType>.AddListener(fenvovia.MessageDefines.OnWindowShow, ListenChangeWindow);
                Messenger<UIWindowType>.AddListener(fenvovia.MessageDefines.OnWindowClose, ChangeWindowWaitForClose);
            }
        }


        /// <summary>
        /// 当更换玩法时
        /// </summary>
        /// <param name="winType">玩法窗口类型.</param>
        void ListenChangeWindow(UIWindowType winType)
        {
            //引导
            //若运行了该代码，表示运行了tutorial的start里的hide，会远在newbie的onhide之后
            //若在这里判断newbie是不是最后一关，判断false，弹窗在下个newbie的open0出现
            //若在open1执行则已经进入二级引导，会导致问题
            //延迟时间长一些，能解决hide里的延迟，但是不稳定且不规范
            StartCoroutine(DelayListenChangWindow(winType));
        }

        /// <summary>
        /// 监听改变后再等一帧，并再次判断条件
        /// </summary>
        /// <returns>The listen chang window.</returns>
        /// <param name="winType">Win type.</param>
        IEnumerator DelayListenChangWindow(UIWindowType winType)
        {
            // Waits until the end of the frame, so the checks below read window state after other
            // handlers of this frame have run.
            yield return new WaitForEndOfFrame();

            // Only the home page and these four play pages can trigger the change queue.
            if (winType != UIWindowType.Home_Page
                && winType != UIWindowType.HitLine_Page
                && winType != UIWindowType.FillBlock_Play_Page
                && winType != UIWindowType.SquareBlock_Play_Page
                && winType != UIWindowType.OneLine_Page) yield break;
            //当前是否已经开启
            if (!UIManager.Instance.GetWindowIsOpen(winType)) yield break;
            //是否被遮住
            if (UIManager.Instance.GetWindowIsCovered(winType)) yield break;
            //引导
            if (GameController.Instance.bShowGuidance()) yield break;

            // Reached only when the page is one of the listed ones, is open and uncovered, and no
            // guidance is showing.
            HandChangeWindowEvent();
        }

        /// <summary>
        /// 第一次进首页，不延迟也能正常排队，（弹成就窗和签到窗的时候太快了，不太好看，所以延迟下）
        /// </summary>
        /// <returns>The hand geginevent.</returns>
        IEnumerator DelayHandGeginEvent()
        {
            yield return new WaitForSeconds(0.3f);
            // If the home page is covered by the time the 0.3 s delay ends, this show starts no
            // pop-ups.
            if (!UIManager.Instance.GetWindowIsCovered(UIWindowType.Home_Page))
            {
                HandBeginEvent();
            }
        }

        //开始事件执行后，得知窗口已经关闭回调
        void WaitForClose(UIWindowType winType)
        {
            //第一次进入home，因为可能不是走的checkqueue的起点
            if (winType == UIWindowType.Home_Page)
            {
                // Closing Home_Page ends start-up tracking, no matter how much of checkQueue has
                // been handled.
                Messenger<UIWindowType>.RemoveListener(fenvovia.MessageDefines.OnWindowShow, ListenFirstStartWindow);
                Messenger<UIWindowType>.RemoveListener(fenvovia.MessageDefines.OnWindowClose, WaitForClose);
                return;
            }
            // Only closing the window currently being waited on advances the queue; other closes
            // are ignored.
            if (winType != waitForClose)
            {
                return;
            }
            // Must be cleared before calling HandBeginEvent, which returns at once while
            // waitForClose is set.
            waitForClose = UIWindowType.None;
            HandBeginEvent();
            // Once every start-up event is recorded, both start-up listeners are dropped.
            if (StartQueueIsOver())
            {
                Messenger<UIWindowType>.RemoveListener(fenvovia.MessageDefines.OnWindowShow, ListenFirstStartWindow);
                Messenger<UIWindowType>.RemoveListener(fenvovia.MessageDefines.OnWindowClose, WaitForClose);
            }
        }

        /// <summary>
        /// 开始队列是否完成，移除监听
        /// </summary>
        bool StartQueueIsOver()
        {
            foreach (var be in checkQueue)
            {
                // Events whose conditions were false are never added, so the queue counts as
                // finished only once each listed event has been marked.
                if (!handedList.Contains(be)) return false;
            }
            return true;
        }

        /// <summary>
        /// 更换玩法时将要弹窗队列是否完成，是否移除监听
        /// </summary>
        bool ChangeWindowQueueIsOver()
        {
            foreach (var be in checkQueueForChangeWindow)
            {
                if (!handedList.Contains(be)) return false;
            }
            return true;
        }

        /// <summary>
        /// 更换玩法时的等待回调
        /// </summary>
        void ChangeWindowWaitForClose(UIWindowType winType)
        {
            // Same gating as WaitForClose: only the awaited window's close continues the change
            // queue.
            if (winType != waitForClose)
            {
                return;
            }
            waitForClose = UIWindowType.None;
            HandChangeWindowEvent();
            // Once SignIn is recorded, the play-change listeners are removed, so later page
            // changes trigger nothing.
            if (ChangeWindowQueueIsOver())
            {
                Messenger<UIWindowType>.RemoveListener(fenvovia.MessageDefines.OnWindowShow, ListenChangeWindow);
                Messenger<UIWindowType>.RemoveListener(fenvovia.MessageDefines.OnWindowClose, ChangeWindowWaitForClose);
            }
        }

        //处理启动游戏后的事件，按照队列顺序处理，若某事件未处理，停止处理后面的事件
        //直到触发某事件设置waitForClose属性才设置为空，处理下个事件
        //当waitforclose不空的时候，设置等待回调
        void HandBeginEvent()
        {
            //引导
            if (GameController.Instance.bShowGuidance()) return;
            //某个窗口正在等待关闭
            if (waitForClose != UIWindowType.None) return;
            //按顺序弹框
            foreach (var be in checkQueue)
            {
                // Handled events are skipped, so each pass resumes after the last one handled.
                // Example: for a player who is not VIP, can purchase and is not on first login,
                // VipInvalid fails and the loop continues. ShowVip opens Vip_Page, marks all three
                // VIP events and returns. When Vip_Page closes, the next pass skips those and
                // tries SignIn.
                if (!handedList.Contains(be))
                {
                    Handle(be);
                    // Stops at the first event that opened a window; events whose conditions fail
                    // leave waitForClose at None, so the loop moves on.
                    if (waitForClose != UIWindowType.None) return;
                }
            }
        }

        /// <summary>
        /// 逐次检测弹窗条件
        /// </summary>
        /// <param name="bEvent">B event.</param>
        void Handle(BeginEvent bEvent)
        {
            // Reset first, so an event whose condition fails leaves None and the caller's loop
            // continues.
            waitForClose = UIWindowType.None;
            switch (bEvent)
            {
                case BeginEvent.LastPlay:
                    if (CommonDataManager.Instance.LastPlayInfo != string.Empty)
                    {
                        //因为首次进入游戏会触发无道具使用弹窗（是否要花钱买礼包那个），所以也不能弹出
                        if (GameController.isFirstLogin)
                        {
                            //为了和之前代码逻辑一样，所以也要走已处理事件列表，但是不触发弹窗
                            AddHandedEvent(BeginEvent.LastPlay);
                            // On first login LastPlay is marked handled without a window, so it no
                            // longer holds the queue open.
                            break;
                        }
                        UIManager.Instance.ShowWindow(UIWindowType.LastPlay_Page);
                        waitForClose = UIWindowType.LastPlay_Page;
                        AddHandedEvent(BeginEvent.LastPlay);
                    }
                    break;
                case BeginEvent.ShowVip:
                    if (!VipController.Instance.IsVip
                        && !VipController.Instance.IsVipInvalid
                        && !GameController.isFirstLogin
                        && Purchaser.Instance.CanPurchase)
                    {
                        EventLogger.Instance.LogEventTotal("vip_window", "action", "login_open");

                        UIManager.Instance.ShowWindow(UIWindowType.Vip_Page);

                        waitForClose = UIWindowType.Vip_Page;

                        // All three VIP events are marked together, so at most one VIP-related
                        // window appears from this queue.
                        AddHandedEvent(BeginEvent.VipDailyAward);
                        AddHandedEvent(BeginEvent.ShowVip);
                        AddHandedEvent(BeginEvent.VipInvalid);
                    }
                    break;
                case BeginEvent.VipInvalid:
                    if(VipController.Instance.IsVipInvalid)
                    {
                        UIManager.Instance.ShowWindow<VipTipWindow>(UIWindowType.VipTip_Page).UpdateWindow(false);
                        waitForClose = UIWindowType.Vip_Page;

                        PlayerPrefs.SetInt("IsVip", 0);  //设为普通用户
                        AddHandedEvent(BeginEvent.VipDailyAward);
                        AddHandedEvent(BeginEvent.ShowVip);
                        AddHandedEvent(BeginEvent.VipInvalid);
                    }
                    break;
                case BeginEvent.VipDailyAward:
                    if(VipController.Instance.DailyReward)
                    {
                        var nwin = UIManager.Instance.ShowWindow<RewardWindow>(UIWindowType.Reward_Page);
                        nwin.SetVipDailyReward();
                        waitForClose = UIWindowType.Reward_Page;

                        AddHandedEvent(BeginEvent.VipDailyAward);
                        AddHandedEvent(BeginEvent.ShowVip);
                        AddHandedEvent(BeginEvent.VipInvalid);
                    }
                    break;
                case BeginEvent.SignIn:
                    // While sign-in is locked, SignIn stays unrecorded, so ChangeWindowQueueIsOver
                    // keeps the change listeners registered and later page changes try again.
                    if(!GameController.Instance.bIsFunctionOpen(ENUM_FUNCTION_UNLOCK.EM_SIGN)){ return; }
                    // Requires the sign data to have arrived, signing to be currently allowed, and
                    // not the first login.
                    if (SignManager.Instance.receiveNetInfo == 1 && SignManager.Instance.currCanSign == 1 && !GameController.isFirstLogin)
                    {
                        UIManager.Instance.ShowWindow(UIWindowType.Sign_Page);
                        waitForClose = UIWindowType.Sign_Page;
                        AddHandedEvent(BeginEvent.SignIn);

                        //活动里的广播
                        if (Messenger.CheckListener(MessageDefines.SignActiveShowUp))
                        {
                            Messenger.Broadcast(MessageDefines.SignActiveShowUp);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        void AddHandedEvent(BeginEvent ge)
        {
            // Keeps handedList free of duplicates, since several cases mark the same VIP events.
            if (handedList.Contains(ge)) return;
            handedList.Add(ge);
        }
        /// <summary>
        /// Walks checkQueueForChangeWindow the same way HandBeginEvent walks checkQueue, stopping
        /// at the first event that opens a window.
        /// </summary>
        void HandChangeWindowEvent()
        {
            //引导
            if (GameController.Instance.bShowGuidance()) return;
            //按顺序弹框
            foreach (var be in checkQueueForChangeWindow)
            {
                if (!handedList.Contains(be))
                {
                    Handle(be);
                    if (waitForClose != UIWindowType.None) return;
                }
            }
        }
    }
}
