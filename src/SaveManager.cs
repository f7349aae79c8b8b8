/*
 * Keeps player progress and settings in public fields. Awake loads each field from PlayerPrefs,
 * with the field's initializer as the fallback, and publishes the component through the static
 * Instance. Each Save method updates its field and writes the same key, so the field and the
 * stored value stay in step. Instance is assigned in Awake, so it is null until this component has
 * awoken.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    [Header("玩家皮肤")]
    public int playerSkin = 1;
    [Header("表情")]
    public int emojiSkin = 1;
    [Header("玩家等级")]
    public int playerLevel = 1;
    [Header("玩家名字")]
    public string playerName = "";
    [Header("禁用震动")]
    public bool disableShake = false;
    [Header("场景索引")]
    public int scenesIndex = 0;
    [Header("总杀敌数")]
    public int killCount = 0;
    [Header("玩家uid")]
    public string uid = "";
    [Header("普通模式总局数")]
    public int gameModeNormalCount = 0;
    
    
    /// <summary>
    /// These two fields are never loaded from or written to PlayerPrefs here.
    /// </summary>
    [HideInInspector]
    public bool delayShowRate = false;
    [HideInInspector]
    public string debugProxyAddress;
    public string loginTime = "";

    public static SaveManager Instance { get; private set; }
    private void Awake()
    {
        // If more than one SaveManager wakes up, the last one to do so becomes Instance.
        Instance = this;

        //读取玩家皮肤
        playerSkin = PlayerPrefs.GetInt("palyerCarSkin", playerSkin);
        //读取表情
        emojiSkin = PlayerPrefs.GetInt("palyeremojiSkin", emojiSkin);
        //读取玩家等级
        playerLevel= PlayerPrefs.GetInt("playerCarLevel", playerLevel);
        //读取玩家名字
        playerName= PlayerPrefs.GetString("playerName", playerName);
        //是否禁用震动
        disableShake = PlayerPrefs.GetInt("disableShake", disableShake? 1 : 0) == 1;
        //玩到第几关
        scenesIndex = PlayerPrefs.GetInt("scenesIndex", scenesIndex);
        // A saved index above 13 wraps to 0, so a stored 14 loads as 0; negative values are kept
        // as they are.
        if(scenesIndex > 13) scenesIndex = 0;
        //玩家杀敌数
        killCount= PlayerPrefs.GetInt("killCount", killCount);
        
        //登录时间
        loginTime = PlayerPrefs.GetString("loginTime", loginTime);
        // The time is written only when the key is missing or empty, then read back so the field
        // holds exactly the stored string.
        if (string.IsNullOrEmpty(loginTime))
        {
            SaveLoginTime();
            loginTime = PlayerPrefs.GetString("loginTime", loginTime);
        }
       
        // 玩家uid
        uid = PlayerPrefs.GetString("uid", uid);
        
        // 普通模式玩过的总局数
        gameModeNormalCount = PlayerPrefs.GetInt("gameModeNormalCount", gameModeNormalCount);
    }

    /// <summary>
    /// Keys must stay exactly as written here and in Awake; changing one leaves existing saves
    /// unread.
    /// </summary>
    public void SavePlayerSkin(int value)
    {
        playerSkin= value;
        PlayerPrefs.SetInt("palyerCarSkin", playerSkin);
    }
    public void SaveEmojiSkin(int value)
    {
        emojiSkin= value;
        PlayerPrefs.SetInt("palyeremojiSkin", emojiSkin);
    }
    public void SavePlayerLevel(int value)
    {
        playerLevel= value;
        PlayerPrefs.SetInt("playerCarLevel", playerLevel);
    }
    public void SavePlayerName(string value)
    {
        playerName = value;
        PlayerPrefs.SetString("playerName", playerName);
    }
    public void SaveShake(bool value)
    {
        disableShake= value;
        PlayerPrefs.SetInt("disableShake", disableShake? 1: 0);
    }
    public void SaveScenesIndex(int value)
    {
        scenesIndex = value;
        PlayerPrefs.SetInt("scenesIndex", scenesIndex);
    }
    public void SaveKillCount(int value)
    {
        // Adds to the running total rather than replacing it: a count of 10 followed by
        // SaveKillCount(3) stores 13.
        killCount += value;
        PlayerPrefs.SetInt("killCount", killCount);
    }
    public void SaveLoginTime()
    {
        // Interpolating DateTime.Now uses the current culture's default format, so the stored text
        // depends on device locale.
        PlayerPrefs.SetString("loginTime", $"{System.DateTime.Now}");
    }
    public void SaveUid(string value)
    {
        uid = value;
        PlayerPrefs.SetString("uid", uid);
    }
    public void SaveGameModeNormalCountIncrease()
    {
        gameModeNormalCount += 1;
        PlayerPrefs.SetInt("gameModeNormalCount", gameModeNormalCount);
    }
}
