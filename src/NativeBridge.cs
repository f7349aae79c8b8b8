using UnityEngine;

/// <summary>
/// Device calls. Only the engine's own calls are used, with no native plugin, so off a phone the
/// country is unknown (0) and GameManager keeps its Inspector value.
/// </summary>
public class NativeBridge
{
    /// <summary>
    /// Returns 0, the unknown country; GameManager asks only while its own code is still 0.
    /// </summary>
    public static int GetCountryCode()
    {
        // 无原生插件，国家未知
        return 0;
    }

    /// <summary>
    /// Handheld.Vibrate has no duration, so the milliseconds are only logged.
    /// </summary>
    public static void Virbration(int milliseconds)
    {
        Debug.Log("vibrate " + milliseconds + "ms");
        Handheld.Vibrate();
    }

    /// <summary>
    /// True only on an iPhone whose screen is taller than twice its width, as on iPhone X class
    /// screens (2436 x 1125).
    /// </summary>
    public static bool ISIphoneX()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return false;
        }
        // 竖屏高宽比大于2即为刘海屏
        return Screen.width > 0 && (float)Screen.height / Screen.width > 2f;
    }
}
