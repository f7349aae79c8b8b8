/*
 * Runs a debug panel that shows saved values and lets a tester change them. OpenDebug toggles the
 * item list and, when the list is shown, fills the input fields from SaveManager. Each action
 * hides the list again. The level actions parse the typed number, save it and reload the game, and
 * DeleteAllData wipes PlayerPrefs before reloading. RemoveAdsAction flips PurchaseManager.isNoAds
 * and stores the new state as "true"/"false" under "noads", and Update mirrors that flag on the
 * button label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGMUI : MonoBehaviour
{
    public GameObject levelObj;
    public GameObject itemsObj;
    public GameObject removeAdBtn;
    public GameObject playerLevelObj;
    public GameObject proxyObj;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        removeAdBtn.GetComponentInChildren<Text>().text = PurchaseManager.isNoAds ? "已付费" : "未付费";
    }

    public void OpenDebug()
    {
        itemsObj.SetActive(!itemsObj.activeInHierarchy);
        if (itemsObj.activeInHierarchy)
        {
            // The fields are filled only when the list becomes visible, so they show the saved
            // values at that moment.
            levelObj.GetComponent<InputField>().text = "" + SaveManager.Instance.scenesIndex;
            playerLevelObj.GetComponent<InputField>().text = "" + SaveManager.Instance.playerLevel;
            proxyObj.GetComponent<InputField>().text = SaveManager.Instance.debugProxyAddress;
        }
    }

    public void LevelChangeAction()
    {
        itemsObj.SetActive(false);
        var changeLevel = levelObj.GetComponent<InputField>().text;
        if (changeLevel != "" && changeLevel != null && changeLevel.Length > 0)
        {
            // Empty text skips the change; any other text goes straight to int.Parse.
            int level = int.Parse(changeLevel);
            SaveManager.Instance.SaveScenesIndex(level);
            GameManager.Instance.DebugReload();
        }
    }

    public void PlayerLevelChangeAction()
    {
        itemsObj.SetActive(false);
        var changeLevel = playerLevelObj.GetComponent<InputField>().text;
        if (changeLevel != "" && changeLevel != null && changeLevel.Length > 0)
        {
            int level = int.Parse(changeLevel);
            SaveManager.Instance.SavePlayerLevel(level);
            GameManager.Instance.DebugReload();
        }
    }

    public void VictoryAction()
    {
        itemsObj.SetActive(false);
        // A forced victory only happens while a game is in progress; in any other state the button
        // just closes the list.
        if (GameManager.Instance.gameState == GameState.GameStatePlaying)
        {
            GameManager.Instance.DebugVictory();
        }
    }

    public void RemoveAdsAction()
    {
        if (PurchaseManager.isNoAds)
        {
            // Both branches flip the flag; only the stored string differs, so memory and
            // PlayerPrefs stay in step.
            PurchaseManager.isNoAds = !PurchaseManager.isNoAds;
            PlayerPrefs.SetString("noads", "false");
        }
        else {
            PurchaseManager.isNoAds = !PurchaseManager.isNoAds;
            PlayerPrefs.SetString("noads", "true");
        }
        itemsObj.SetActive(false);
    }

    public void DeleteAllData()
    {
        itemsObj.SetActive(false);
        // Saving right after DeleteAll writes the wipe to disk before the reload.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameManager.Instance.DebugReload();
    }

    public void SetProxyAddress()
    {
        // Only the in-memory SaveManager field is set here, and no reload follows.
        SaveManager.Instance.debugProxyAddress = proxyObj.GetComponent<InputField>().text;
        itemsObj.SetActive(false);
    }
}
