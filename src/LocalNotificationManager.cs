using System;
using UnityEngine;
using UnityEngine.UI;
public class LocalNotificationManager : MonoBehaviour
{
    /// <summary>
    /// This is set in Awake, so it stays null until that runs. A second instance overwrites it.
    /// </summary>
    public static LocalNotificationManager _inst;

    /// <summary>
    ///  设置本地推送
    /// </summary>
    /// <param name="message">消息内容</param>
    /// <param name="hour">小时</param>
    /// <param name="minute">分钟</param>
    /// <param name="second">秒</param>
    /// <param name="isRepeatDay">是否循环</param>
    public void SetNotificationMessage(string message, int hour, int minute, int second, bool isRepeatDay)
    {
        DateTime now = DateTime.Now;
        DateTime newDate = new DateTime(now.Year, now.Month, now.Day, hour, minute, second);
        // 今天的时间已过，则推到明天
        if (now >= newDate)
        {
            newDate = newDate.AddDays(1);
        }
        NotificationMessage(message, newDate, isRepeatDay);
    }


    /// <summary>
    /// Schedules one iOS local notification at newDate, repeating every day when isRepeatDay is
    /// set.
    /// </summary>
    public void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
        var n = new UnityEngine.iOS.LocalNotification();
        n.fireDate = newDate;
        n.alertBody = message;
        // 每天重复
        if (isRepeatDay) n.repeatInterval = UnityEngine.iOS.CalendarUnit.Day;
        UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(n);
    }
    void Awake()
    {
        _inst = this;
        // 清除上次启动的推送，避免重复
        CleanNotification();
    }
    /// <summary>
    /// Cancels every scheduled local notification. Awake calls it, so the reminder of an earlier
    /// launch is replaced, not stacked, when GameManager.Start schedules it again.
    /// </summary>
    private void CleanNotification()
    {
        Debug.Log("clear notification");
        UnityEngine.iOS.NotificationServices.CancelAllLocalNotifications();
    }
}
