/*
 * Refreshes the in-game kill, life and countdown texts every frame from GameManager. Life and time
 * are shown only in the timed arena mode, set in OnEnable. In the last five seconds the timer
 * pulses once for each new value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreUI : MonoBehaviour
{
    [Header("杀敌数")]
    public GameObject scoreGameObject;
    [Header("生命数父节点")]
    public GameObject lifeGameBoxObject;
    [Header("生命数")]
    public GameObject lifeGameObject;
    [Header("倒计时")]
    public GameObject timeObject;
    [Header("倒计时节点")]
    public GameObject timeStringObject;

    private int timeAnimation;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        scoreGameObject.GetComponent<Text>().text = "kill: " + GameManager.Instance.GetKillNum();
        lifeGameObject.GetComponent<Text>().text = "life: " + GameManager.Instance.PlayerLeftLife();
        // A value of zero or below shows "Time up" instead of a number.
        timeObject.GetComponent<Text>().text = GameManager.Instance.leftTime > 0 ? "" + GameManager.Instance.leftTime : "Time up";
        // timeAnimation holds the last value that pulsed, so each second pulses once; e.g. going
        // 6→5 pulses, and later frames still at 5 do not.
        if (timeAnimation != GameManager.Instance.leftTime && GameManager.Instance.leftTime <= 5)
        {
            timeAnimation = GameManager.Instance.leftTime;
            Sequence mysequence = DOTween.Sequence();
            mysequence.Append(timeObject.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.1f));
            // Scales up to 1.5x in 0.1 s, then eases back over 0.9 s, filling about one second per
            // pulse.
            mysequence.Append(timeObject.transform.DOScale(new Vector3(1, 1, 1), 0.9f).SetEase(Ease.OutQuart));
        }
    }

    void OnEnable()
    {
        var bShow = GameManager.Instance.gameMode == GameMode.GameModeArena1;
        //时间限制竞技模式下显示
        lifeGameBoxObject.SetActive(bShow);
        timeStringObject.SetActive(bShow);
        lifeGameObject.GetComponent<Text>().text = "life: " + GameManager.Instance.PlayerLeftLife();
        // Starts the timer text at the full arena length until Update replaces it with the live
        // value.
        timeObject.GetComponent<Text>().text = "" + GameConfig.arenaTime;
    }
}
