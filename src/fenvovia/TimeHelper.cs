/*
 * Keeps a clock based on server time: serverTime (milliseconds since 1970) plus the real time
 * since lunchTime, falling back to device UTC while serverTime is below 1. A coroutine waits until
 * about 10 seconds past the end of the day, then asks the server through Networker for ServerTime
 * and NextDay. It resets the clock, broadcasts OnNextDay and schedules itself again, and a failed
 * request retries after 30 seconds. Whoever sets serverTime must reset lunchTime at the same
 * moment, or elapsed time is counted twice.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;

namespace fenvovia
{
    public class TimeHelper : MonoSingleton<TimeHelper>
    {
        public static readonly DateTime EARLIEST = new DateTime(1970, 1, 1, 0, 0, 0);

        private Coroutine _coroutine;

        public static int GetDays()
        {
            TimeSpan n = GetDateTimeNow().Subtract(EARLIEST);

            return n.Days;
        }

        public static double GetUTCSeconds()
        {
            TimeSpan n = GetDateTimeNow() - EARLIEST;

            return n.TotalSeconds;
        }

        /// <summary>
        /// Uses the device clock only, minus 10 seconds.
        /// </summary>
        public static double GetLocalUTCSeconds()
        {
            TimeSpan n = (DateTime.UtcNow - EARLIEST);

            return n.TotalSeconds - 10;
        }

        /// <summary>
        /// With server time, this is the span from the captured server moment to 23:59:59 that day,
        /// minus the time since lunchTime; serverTime at 22:00:00 with 30 minutes elapsed gives
        /// 1:29:59.
        /// </summary>
        public static TimeSpan GetTodayLeftTime()
        {
            if (MonoSingleton<ServerGameData>.Instance.serverTime < 1)
            {
                return (new DateTime(DateTime.UtcNow.Year,
                                                DateTime.UtcNow.Month,
                                                DateTime.UtcNow.Day,
                                                23, 59, 59)).Subtract(DateTime.UtcNow);
            }

            DateTime serverTime = EARLIEST + TimeSpan.FromMilliseconds(MonoSingleton<ServerGameData>.Instance.serverTime);

            return
                (new DateTime(serverTime.Year,
                              serverTime.Month,
                              serverTime.Day,
                              23, 59, 59)).Subtract(serverTime)
                              - (DateTime.UtcNow.Subtract(lunchTime));
        }

        /// <summary>
        ///  为了断网游戏时间不为0
        /// </summary>
        public static DateTime lunchTime = DateTime.UtcNow;

        public static DateTime GetDateTimeNow()
        {
            if (MonoSingleton<ServerGameData>.Instance.serverTime < 1)
            {
                return DateTime.UtcNow;
            }
            // For example, serverTime at 10:00:00.000 with 90 seconds since lunchTime returns
            // 10:01:30.
            return EARLIEST + TimeSpan.FromMilliseconds(MonoSingleton<ServerGameData>.Instance.serverTime + (DateTime.UtcNow - lunchTime).TotalMilliseconds);
        }

        public void Start()
        {
            StartCallNextDay();
        }

        /// <summary>
        /// Stops any pending wait first so only one next-day timer runs.
        /// </summary>
        public void StartCallNextDay()
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            _coroutine = StartCoroutine(NextDayCallBack());
        }

        IEnumerator NextDayCallBack()
        {
            // This is a real-time wait, unaffected by timeScale; the seconds are truncated to a
            // whole number and 10 are added so the request lands after midnight.
            yield return new WaitForSecondsRealtime((int)GetTodayLeftTime().TotalSeconds + 10);
            OnNextDayQuest();
        }

        void OnNextDayQuest()
        {
            Singleton<Networker>.Instance.PushNotify("ServerTime", string.Empty);
            Singleton<Networker>.Instance.PushNotify("NextDay", string.Empty);

            Singleton<Networker>.Instance.Notify(OnGetServerTime, OnFailServerGame);
        }

        void OnGetServerTime(JsonData json)
        {
            if (json.ContainsKey("ServerTime"))
            {
                // The setter adds 5000 ms and broadcasts the new time.
                MonoSingleton<ServerGameData>.Instance.serverTime = long.Parse(json["ServerTime"].ToString());
                lunchTime = DateTime.UtcNow;
            }

            if (json.ContainsKey("NextDay") && (int)json["NextDay"] == 1)
            {
                if (Messenger.CheckListener(MessageDefines.OnNextDay))
                {
                    Messenger.Broadcast(MessageDefines.OnNextDay);
                }
            }
            StartCallNextDay();
        }

        void OnFailServerGame(fenvovia.Network.NetworkError error)
        {
            StartCoroutine(YieldAskForNextDayRequest());
        }

        /// <summary>
        /// This is a scaled-time wait, so a timeScale of 0 holds the retry.
        /// </summary>
        IEnumerator YieldAskForNextDayRequest(float fYield = 30)
        {
            yield return new WaitForSeconds(fYield);
            OnNextDayQuest();
        }
    }
}
