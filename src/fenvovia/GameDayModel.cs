/*
 * Plain data holder of four public integer fields, with no methods, defaults or checks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace fenvovia
{
    public class GameDayModel
    {
        public int day;

        public int count;

        public int gameTime;

        public int rateApp_time;
    }
}
