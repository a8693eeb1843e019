using UnityEngine;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// Single-timer base: starting a new timer cancels every coroutine on this behaviour, not just the
/// timer.
/// </summary>
public abstract class BaseTimerMono : MonoBehaviour
{
    /// <summary>
    /// 启动一个计时器
    /// </summary>
    /// <param name="seconds">要等待多少秒后触发</param>
    /// <param name="callback">等待多少秒后触发的事件</param>
    public void StartTimer(int seconds, UnityAction callback)
    {
        //先关闭之前的
        StopAllCoroutines();
        StartCoroutine(Trigger(seconds, callback));
    }

    /// <summary>
    /// 关闭计时器
    /// </summary>
    public void StopTimer()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 协程调用函数
    /// </summary>
    /// <param name="sconds">计时数量秒（s）</param>
    /// <param name="callback">回调函数</param>
    IEnumerator Trigger(int sconds, UnityAction callback)
    {
        // Realtime wait, so the timer still runs while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(sconds);
        callback();
    }
}
