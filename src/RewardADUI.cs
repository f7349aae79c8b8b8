/*
 * Asks whether to watch a reward video before the timed arena. Yes starts the video and begins
 * with 2 lives from its callback, while No begins at once with 1 life. Either way BeginGame resets
 * the arena timer and sets the UIManager flag.
 */
using UnityEngine;

public class RewardADUI : MonoBehaviour
{
    public GameObject watchBtn;
    bool waitingReward;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void YesAction()
    {
        waitingReward = true;
        AdsManager._inst.ShowRewardVideo(() => BeginGame(2));
    }

    public void NoAction()
    {
        BeginGame(1);
    }

    void BeginGame(int life)
    {
        GameManager.Instance.SetPlayerLeftLife(life);
        // The countdown is reset to the full arena length, 60 with the current GameConfig.
        GameManager.Instance.leftTime = GameConfig.arenaTime;
        UIManager.Instance.hasRewardAD = true;
    }


}
