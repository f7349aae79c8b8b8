using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The waiting (home) screen. Its buttons call the Action methods below.
/// </summary>
public class WaitingUI : MonoBehaviour
{
    [Header("升级提示")]
    public GameObject levelUpObj;
    [Header("段位")]
    public GameObject gradeText;
    [Header("玩家名字")]
    public GameObject nameObj;

    void Start()
    {
        nameObj.GetComponent<InputField>().text = SaveManager.Instance.playerName;
    }

    /// <summary>
    /// The ready flag is set after the mode so the countdown starts with the normal mode already
    /// chosen.
    /// </summary>
    public void StartAction()
    {
        SaveManager.Instance.SavePlayerName(nameObj.GetComponent<InputField>().text);
        GameManager.Instance.gameMode = GameMode.Personal;
        UIManager.Instance.hasReady = true;
    }

    public void ArenaAction()
    {
        SaveManager.Instance.SavePlayerName(nameObj.GetComponent<InputField>().text);
        UIManager.Instance.ShowArenaList();
    }

    public void SettingAction()
    {
        Instantiate(UIManager.Instance.settingPrefab);
    }

    // 下一个车皮肤
    public void NextSkinAction()
    {
        GameManager.Instance.ChangePlayerCarSkin(true);
    }

    // 上一个车皮肤
    public void PrevSkinAction()
    {
        GameManager.Instance.ChangePlayerCarSkin(false);
    }

    // 下一个表情
    public void NextEmojiAction()
    {
        GameManager.Instance.ChangePlayerCarEmoji(true);
    }

    // 上一个表情
    public void PrevEmojiAction()
    {
        GameManager.Instance.ChangePlayerCarEmoji(false);
    }

    /// <summary>
    /// Shows the level-up tip with the player's new grade in that grade's colours. The tip starts
    /// inactive in the prefab.
    /// </summary>
    public void LevelUp()
    {
        CarLevelItem level = CarLevelItem.GetCarLevel(SaveManager.Instance.playerLevel);
        if (level != null)
        {
            gradeText.GetComponent<Text>().text = level.grade;
            gradeText.GetComponent<Text>().color = ParseColor(level.font);
            gradeText.GetComponent<Outline>().effectColor = ParseColor(level.outline);
        }
        levelUpObj.SetActive(true);
    }

    /// <summary>
    /// Parses an "r,g,b" string with components from 0 to 255, e.g. "254,153,61".
    /// </summary>
    Color ParseColor(string rgb)
    {
        string[] parts = rgb.Split(',');
        float r = float.Parse(parts[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        float g = float.Parse(parts[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        float b = float.Parse(parts[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        return new Color(r / 255f, g / 255f, b / 255f);
    }
}
