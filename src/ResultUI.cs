/*
 * Shows the player's rank, kill count and killer on the result screen, reading them again from
 * GameManager on every enable. Continue only sets a flag on UIManager, and the remove-ads button
 * is hidden at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{
    [Header("继续")]
    public GameObject continueBtn;
    [Header("移除广告")]
    public GameObject removeAdBtn;
    [Header("排名")]
    public GameObject rankText;
    [Header("杀敌数")]
    public GameObject killText;
    [Header("被杀者名字")]
    public GameObject killerText;
    [Header("积分面板")]
    public GameObject scorePannel;
    [Header("底部布局")]
    public Transform bottomPannel;


    // Use this for initialization
    void Start()
    {
        // The listener is added once in Start, while OnEnable runs on every showing to refresh the
        // numbers.
        continueBtn.GetComponent<Button>().onClick.AddListener(ContinueAction);

        removeAdBtn.SetActive(false);
    }

    void OnEnable()
    {
        var rank = GameManager.Instance.GetRank();
        rankText.GetComponent<Text>().text = "" + (rank);
        killText.GetComponent<Text>().text = "" + GameManager.Instance.GetKillNum();
        // A null or empty killer name leaves the line blank.
        killerText.GetComponent<Text>().text = !string.IsNullOrEmpty(GameManager.Instance.GetKillerName()) ? "Killed by " + GameManager.Instance.GetKillerName() : "";
    }

    public void ContinueAction()
    {
        UIManager.Instance.hasContinue = true;
    }

}
