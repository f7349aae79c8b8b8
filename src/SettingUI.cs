/*
 * Settings menu: a press reaching this object destroys it, and buttons toggle vibration, restore
 * purchases or open the leaderboard. The vibration icon follows the saved flag on every enable and
 * after each toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingUI : MonoBehaviour, IPointerDownHandler
{
    [Header("震动开关")]
    public GameObject shakeGameObject;
    [Header("开关图片")]
    public Sprite[] shakeImages;

    [Header("排行榜")]
    public GameObject leaderboardGameObject;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        //移除设置menu
        Destroy(gameObject);
    }

    public void ChangeShakeAction()
    {
        var toChange = !SaveManager.Instance.disableShake;
        // The inverted flag is saved before the icon refresh, so the icon reads the new value.
        SaveManager.Instance.SaveShake(toChange);
        UpdateShakeImage();
    }

    public void RestoreAction()
    {
        GameManager.Instance.IAPRestore();
    }

    public void LeaderboardAction()
    {
        GameCenterManager.OpenLeaderboard();
    }
    void OnEnable()
    {
        UpdateShakeImage();
        // The leaderboard button is hidden on every enable, so LeaderboardAction cannot be reached
        // through it.
        leaderboardGameObject.SetActive(false);
    }

    void UpdateShakeImage()
    {
        // Index 0 is shown while shake is disabled and index 1 while it is enabled, so the array
        // needs two sprites.
        shakeGameObject.GetComponent<Image>().sprite = shakeImages[SaveManager.Instance.disableShake ? 0 : 1];
    }

}
