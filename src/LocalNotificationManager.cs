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

    }


    /// <summary>
    /// This body is empty, so the call has no effect.
    /// </summary>
    public void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
       
    }
    void Awake()
    {
        _inst = this;
    }
    /// <summary>
    /// This only logs a message and is never called here.
    /// </summary>
    private void CleanNotification()
    {
        Debug.Log("clear notification");
    }
}
