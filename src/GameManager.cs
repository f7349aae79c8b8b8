/*
 * Runs the car battle game as an endless series of rounds driven by a coroutine loop. Each round
 * goes through waiting, an optional reward-ad step, readying, playing, ending and result. The UI
 * moves the loop forward by setting UIManager flags that the coroutines poll each frame. Entering
 * the waiting state rebuilds the level from a prefab. This spawns AI cars at marker children and
 * the player car at a placeholder, and attaches a fresh CarsController. The public methods for UI
 * and purchases then forward to that round's CarsController or to PurchaseManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { private set; get; }

    [Header("地图每秒缩小的比例")]
    public float mapScaleRate = 0.01f;

    [Header("地图最小比例.基于初始比例")]
    public Vector3 mapMinScale = new Vector3(0.3f, 1f, 0.3f);

    [Header("关卡")]
    public GameObject[] levelScenes;

    [Header("ai车")]
    public GameObject aiCarPrefab;

    [Header("玩家车")]
    public GameObject playerCarPrefab;

    [Header("胜利相机")]
    public GameObject victoryCm;

    [Header("推送内容")]
    public string pushContent;

    [Header("玩家国家代码")]
    public int PlayerCountryCode = 0;

    [Header("本地广告配置：Banner")]
    public string bannerAd;

    [Header("本地广告配置：插屏")]
    public string screenAd;

    [HideInInspector]
    public GameState gameState;

    [HideInInspector]
    public GameMode gameMode;

    GameObject scene;
    CarsController carsController;

    bool levelUP = false;

    System.DateTime lastShowInterstitial = System.DateTime.MinValue;

    void Awake()
    {
        // This exposes the instance before any Start runs, so other scripts can use Instance from
        // their own Start.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        CarInfoItem.LoadJson();
        CarLevelItem.LoadJson();

        Debug.Log("通知消息：" + pushContent);
        LocalNotificationManager._inst.SetNotificationMessage(pushContent, 20, 30, 0, true);
        StartCoroutine("GameLoop");
    }

    /// <summary>
    /// One round per pass: wait, ready, play, end, result. Then the loop starts itself again by
    /// name for the next round, so that StopCoroutine("GameLoop") can stop it.
    /// </summary>
    IEnumerator GameLoop()
    {
        yield return StartCoroutine(RoundWaiting());
        if (gameMode == GameMode.GameModeArena1)
        {
            yield return StartCoroutine(RoundRewardAD());
        }
        yield return StartCoroutine(RoundReadying());
        yield return StartCoroutine(RoundPlaying());
        yield return StartCoroutine(RoundEnding());
        yield return StartCoroutine(RoundResult());
        // Passing null shows a rewarded video, if one is loaded, without granting anything,
        // because AdsManager drops rewards that have no callback.
        AdsManager._inst.ShowRewardVideo(null);
        SaveManager.Instance.SaveGameModeNormalCountIncrease();
        StartCoroutine("GameLoop");
    }


    IEnumerator RoundWaiting()
    {
        // These flags are cleared before any waiting begins, so values left from the last round
        // cannot skip this round's waits.
        UIManager.Instance.hasContinue = false;
        UIManager.Instance.hasReady = false;
        UIManager.Instance.hasRewardAD = false;
        timeUp = false;
        // With the Waiting state, UpdateGameState also builds a new scene, so every round starts
        // on fresh cars.
        UpdateGameState(GameState.GameStateWaiting);

        //显示升级提示
        if (levelUP)
        {
            UIManager.Instance.LevelUP();
            levelUP = false;
        }

        while (UIManager.Instance.hasReady == false)
        {
            yield return null;
        }
    }

    IEnumerator RoundRewardAD()
    {
        UpdateGameState(GameState.GameStateRewardAd);
        while (UIManager.Instance.hasRewardAD == false)
        {
            yield return null;
        }
    }

    IEnumerator RoundReadying()
    {
        // This resets the 180° Y rotation given to the player car in CreateScene.
        carsController.playerCar.transform.eulerAngles = Vector3.zero;
        UpdateGameState(GameState.GameStateReadying);
        // The country code is fetched only once. A non-zero value set in the Inspector is never
        // replaced.
        if (PlayerCountryCode == 0)
        {
            PlayerCountryCode = NativeBridge.GetCountryCode();
        }
        carsController.GameBegin();
        yield return new WaitForSeconds(3);
    }

    IEnumerator RoundPlaying()
    {
        UpdateGameState(GameState.GameStatePlaying);
        while (!carsController.GameOver())
        {
            yield return null;
        } 
    }

    IEnumerator RoundEnding()
    {
        //随机关卡
        int index = 0;
        // The next level is rerolled until it differs from the current one. For example, with 3
        // scenes and index 1, the roll repeats until it gives 0 or 2. With a single scene the
        // saved index is kept.
        if (levelScenes.Length > 1)
        {
            do
            {
                index = UnityEngine.Random.Range(0, levelScenes.Length);
            } while (index == SaveManager.Instance.scenesIndex);
        }
        else
        {
            index = SaveManager.Instance.scenesIndex;
        }

        // The saved index is what CreateScene reads when the next round enters Waiting.
        SaveManager.Instance.SaveScenesIndex(index);
        SaveManager.Instance.SaveKillCount(GetKillNum());
        // The score reported is the saved killCount, read after SaveKillCount, rather than this
        // round's raw kill number.
        GameCenterManager.ReportScore(SaveManager.Instance.killCount);
        if (carsController.Victory())
        {
            int nextLevel = SaveManager.Instance.playerLevel + 1;
            var levelItem = CarLevelItem.GetCarLevel(nextLevel);
            // A null row (no entry for the next level) leaves both the saved level and levelUP
            // unchanged. The flag turns true only when the row's upgrade equals 1.
            if (levelItem != null)
            {
                //如果能升级。级数增加
                levelUP = levelItem.upgrade == 1;
                SaveManager.Instance.SavePlayerLevel(nextLevel);
            }
            //获得胜利
            victoryCm.SetActive(true);
            //播放庆祝动画
            UpdateGameState(GameState.GameStateVictory);
            yield return new WaitForSeconds(3);
        }
        else
        {
            // A loss goes to the result screen after one frame, while a win holds the victory
            // camera for 3 seconds.
            yield return null;
        }
    }


    IEnumerator RoundResult()
    {
        // The victory camera is turned off here because RoundEnding leaves it on after a win.
        victoryCm.SetActive(false);
        UpdateGameState(GameState.GameStateResult);
        while (UIManager.Instance.hasContinue == false)
        {
            yield return null;
        }
    }


    void UpdateGameState(GameState state)
    {
        gameState = state;
        if (state == GameState.GameStateWaiting)
        {
            // The scene is built before the UI hears about the state, so UI code reacting to
            // Waiting already sees the new carsController.
            CreateScene();
        }
        UIManager.Instance.UpdateGameState(state);
    }

    void CreateScene()
    {
        if (scene != null)
        {
            Destroy(scene);
        }

        int sceneIndex = SaveManager.Instance.scenesIndex;
        // A saved index past the end of the array, such as 5 with 3 scenes, falls back to scene 0.
        if (sceneIndex >= levelScenes.Length)
        {
            sceneIndex = 0;
        }

        GameObject levelScene = levelScenes[sceneIndex];
        scene = Instantiate(levelScene);
        scene.transform.localPosition = Vector3.zero;

        Transform aiCarsPositions = scene.transform.Find("AiCars");
        carsController = scene.AddComponent<CarsController>();
        List<Transform> carTransforms = new List<Transform>();

        List<CarInfoItem> carInfoUsed = new List<CarInfoItem>();
        // Each AiCars child is a spawn marker. A car is placed at its local position and starts
        // inactive.
        // The markers are counted once: each new car is added under AiCars too.
        int markerCount = aiCarsPositions.childCount;
        for (int i = 0; i < markerCount; ++i)
        {
            Transform targetPos = aiCarsPositions.GetChild(i);
            GameObject aiCar = Instantiate(aiCarPrefab, aiCarsPositions);
            aiCar.SetActive(false);
            aiCar.transform.localPosition = targetPos.localPosition;
            AICar aiScript = aiCar.GetComponent<AICar>();
            aiScript.carsController = carsController;
            aiScript.carInfoItem = GetCarInfo(carInfoUsed);

            carsController.cars.Add(aiCar);
            carTransforms.Add(targetPos);//存储父结构以便移除
        }
        // Markers are destroyed only after the loop, because each car copies its marker's local
        // position during the loop.
        foreach (var t in carTransforms)
        {
            Destroy(t.gameObject);
        }

        // The prefab must contain children named "PlayerTemp", "AiCars" and "Map", or Find returns
        // null and the next access fails.
        Transform playerPos = scene.transform.Find("PlayerTemp");
        GameObject playerCar = Instantiate(playerCarPrefab, scene.transform);
        playerCar.GetComponent<PlayerCar>().carsController = carsController;
        playerCar.transform.localPosition = playerPos.localPosition;
        playerCar.transform.eulerAngles = new Vector3(0, 180, 0);
        Destroy(playerPos.gameObject);

        // The player car is added after every AI car, so it is the last entry in cars.
        carsController.cars.Add(playerCar);
        carsController.playerCar = playerCar;

        carsController.mapBox = scene.transform.Find("Map").gameObject;
    }

    /// <summary>
    /// Draws random entries until one is not yet used in this scene. CarInfoItem.items must
    /// therefore hold at least as many entries as there are AiCars markers. The killed count is
    /// reset on every drawn entry, including ones rejected as duplicates.
    /// </summary>
    CarInfoItem GetCarInfo(List<CarInfoItem> usedInfo)
    {
        CarInfoItem carInfo = null;
        do
        {
            carInfo = CarInfoItem.items[UnityEngine.Random.Range(0, CarInfoItem.items.Length)];
            carInfo.killed = 0;//重置其击败数量
        } while (usedInfo.Contains(carInfo));

        usedInfo.Add(carInfo);
        return carInfo;
    }


    //换车
    public void ChangePlayerCarSkin(bool next)
    {
        carsController.playerCar.GetComponent<PlayerCar>().ChangePalyerCarSkin(next);
    }

    // 换表情
    public void ChangePlayerCarEmoji(bool next)
    {
        carsController.playerCar.GetComponent<PlayerCar>().ChangePalyerEmojiSkin(next);
    }

    // 旋转车
    public void RotatePlayerCar(Vector3 direction)
    {
        // Rotation input is ignored once the round is over.
        if (carsController.GameOver())
            return;
        carsController.playerCar.GetComponent<PlayerCar>().DoRotate(direction);
    }

    //是否胜利
    public bool Victory()
    {
        return carsController.Victory();
    }

    public int GetKillNum()
    {
        return GetKillCarInfo().Count;
    }

    public string GetKillerName()
    {
        return carsController.killerName;
    }

    public List<CarInfoItem> GetKillCarInfo()
    {
        return carsController.killCarInfoList;
    }

    public List<CarInfoItem> GetReportInfo()
    {
        return carsController.carInfoList;
    }

    public int GetRank()
    {
        // A loss ranks the player one below the cars still in the list. For example, 3 cars left
        // gives rank 4.
        int carLeft = carsController.cars.Count;
        if (carsController.Victory())
            return 1;
        else
            return carLeft + 1;
    }

    public int PlayerLeftLife()
    {
        return carsController.PlayerLeftLife();
    }

    public void SetPlayerLeftLife(int life)
    {
        carsController.SetPlayerLeftLife(life);
    }

    public void RemoveAds()
    {
        // PurchaseManager must sit on the same GameObject. "No_Ads" is the product id passed to
        // it.
        gameObject.GetComponent<PurchaseManager>().OnPurchaseClicked("No_Ads");
    }

    public void IAPRestore()
    {
        gameObject.GetComponent<PurchaseManager>().RestorePurchases();
    }

    public void DebugVictory()
    {
        carsController.DebugVictory();
    }

    public void DebugReload()
    {
        // DebugReload can stop the running loop because GameLoop is always started by its string
        // name.
        StopCoroutine("GameLoop");
        StartCoroutine("GameLoop");
    }

    [HideInInspector]
    public int leftTime;
    /// <summary>
    /// timeUp is cleared in RoundWaiting at the start of every round.
    /// </summary>
    [HideInInspector]
    public bool timeUp;
}
