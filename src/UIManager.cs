/*
 * Keeps on screen only the UI pages that fit the current game state. UpdateGameState picks the
 * prefabs for a state, and UpdateUIActive compares them by name with the live instances,
 * destroying the unneeded ones and instantiating the missing ones. Other calls reach the waiting
 * page through that same live list, and the arena list hides that page while it is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance
    {
        get;
        private set;
    }

    [Header("等待页")]
    public GameObject waitingPrefab;
    [Header("激励广告")]
    public GameObject rewardAdPrefab;
    [Header("即将开始页")]
    public GameObject readyingPrefab;
    [Header("胜利页")]
    public GameObject victoryPrefab;
    [Header("积分页")]
    public GameObject scorePrefab;
    [Header("结果页面")]
    public GameObject resultPrefab;
    [Header("设置页面")]
    public GameObject settingPrefab;
    [Header("竞技场结果页面")]
    public GameObject arenaResultPrefab;
    [Header("loading")]
    public GameObject hud;

    /// <summary>
    /// These flags are only declared here and are not read in this file.
    /// </summary>
    [HideInInspector] public bool hasReady = false;
    [HideInInspector] public bool hasContinue = false;
    [HideInInspector] public bool hasRewardAD = false;

    private GameObject arenaListObj;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Live instances, not prefabs; each is named after the prefab it came from so later state
    /// changes can match it.
    /// </summary>
    List<GameObject> activeUIList = new List<GameObject>();

    /// <summary>
    /// 跟据游戏状态更新不同UI
    /// </summary>
    public void UpdateGameState(GameState state)
    {
        switch (state)
        {
            case GameState.GameStateWaiting:
                UpdateUIActive(new List<GameObject>() { waitingPrefab });
                break;
            case GameState.GameStateRewardAd:
                UpdateUIActive(new List<GameObject>() { rewardAdPrefab });
                break;
            case GameState.GameStateReadying:
                UpdateUIActive(new List<GameObject>() { readyingPrefab, scorePrefab });
                break;
            case GameState.GameStatePlaying:
                UpdateUIActive(new List<GameObject>() { scorePrefab });
                break;
            case GameState.GameStateVictory:
                UpdateUIActive(new List<GameObject>() { victoryPrefab, scorePrefab });
                break;
            case GameState.GameStateResult:
                // The result page depends on the game mode: Personal uses resultPrefab, every
                // other mode uses arenaResultPrefab.
                UpdateUIActive(new List<GameObject>() { GameManager.Instance.gameMode == GameMode.Personal ? resultPrefab : arenaResultPrefab, scorePrefab });
                break;

        }
    }

    /// <summary>
    /// The caller's list is changed in place, since matched prefabs are removed from it; callers
    /// pass a new list each time.
    /// </summary>
    void UpdateUIActive(List<GameObject> actives)
    {
        //记录之前剩余的ui
        List<GameObject> remains = new List<GameObject>();

        for (int i = 0; i < activeUIList.Count; i++)
        {
            GameObject activeA = activeUIList[i];
            bool hasExist = false;
            for (int j = 0; j < actives.Count; j++)
            {
                if (actives[j].name.Equals(activeA.name))
                {
                    hasExist = true;
                    // Removing the match means one live instance uses up one requested prefab, and
                    // whatever remains in the list is created below.
                    actives.RemoveAt(j);
                    break;
                }
            }
            if (!hasExist)
            {
                Destroy(activeA);
            }
            else
            {
                remains.Add(activeA);
            }
        }

        activeUIList = new List<GameObject>(remains);

        for (int i = 0; i < actives.Count; i++)
        {
            GameObject activeA = actives[i];
            GameObject activeObj = Instantiate(activeA);
            activeObj.name = activeA.name;
            activeUIList.Add(activeObj);
        }

    }

    public void ToggleLoading(bool show)
    {
        hud.GetComponent<HUDUI>().ToggleVisible(show, HUDCategory.HUDCategoryNormal);
    }

    public void ShowHud(HUDCategory category)
    {
        hud.GetComponent<HUDUI>().ToggleVisible(true, category);
    }


    /// <summary>
    /// 小等级升级
    /// </summary>
    public void LevelUP()
    {
        WaitingUI ui = GetWaitingUI();
        if (ui != null)
        {
            ui.LevelUp();
        }

    }

    /// <summary>
    /// The waiting page is hidden instead of destroyed, so it stays in activeUIList and
    /// CloseArenaList can find it again.
    /// </summary>
    public void ShowArenaList()
    {
        WaitingUI ui = GetWaitingUI();
        if (ui != null)
        {
            ui.gameObject.SetActive(false);
            arenaListObj = Instantiate(Resources.Load<GameObject>("Prefab/UI/ArenaList"));
        }
    }

    public void CloseArenaList()
    {
        WaitingUI ui = GetWaitingUI();
        if (ui != null)
        {
            ui.gameObject.SetActive(true);
            GameObject.Destroy(arenaListObj);
        }
    }


    /// <summary>
    /// Returns the first live page that has a WaitingUI. When there is none it returns null, and
    /// LevelUP, ShowArenaList and CloseArenaList then do nothing.
    /// </summary>
    WaitingUI GetWaitingUI()
    {
        for (int i = 0; i < activeUIList.Count; i++)
        {
            WaitingUI ui = activeUIList[i].GetComponent<WaitingUI>();
            if (ui != null)
            {
                return ui;
            }
        }
        return null;
    }
}
