/*
 * Builds and keeps updating a kill scoreboard for the arena result screen. On each enable,
 * OnEnable shows the killer's name, clears the old rows and creates one hidden row per report
 * entry, named Item0, Item1 and so on. It hides the panel and shows it again one second later.
 * Every frame, Update re-sorts a copy of the report with CompareByKilled and fills the rows by
 * those names. It also places the Continue and remove-ads buttons according to the no-ads flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArenaResult : MonoBehaviour
{

    [Header("内容面板")]
    public GameObject pannelObj;
    [Header("滚动视图")]
    public GameObject scrollContent;
    [Header("杀手名字")]
    public GameObject killerObj;
    [Header("继续")]
    public GameObject continueBtn;
    [Header("移除广告")]
    public GameObject removeAdBtn;

    void OnEnable() {
        // An empty or null killer name leaves the text blank rather than showing "Killed by ".
        killerObj.GetComponent<Text>().text = !string.IsNullOrEmpty(GameManager.Instance.GetKillerName()) ? "Killed by " + GameManager.Instance.GetKillerName() : "";
        // 先清除之前的
        for (int i = scrollContent.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(scrollContent.transform.GetChild(i).gameObject);

        }
        // Detached now, so Update neither counts nor finds the old rows before they are gone.
        scrollContent.transform.DetachChildren();
        // 添加新的
        var reportInfo = GameManager.Instance.GetReportInfo();
        //以killed为主要关键排序从大到小 如果遇到相等 则看后面条件
        reportInfo.Sort(CompareByKilled);
        for (int i = 0; i < reportInfo.Count; i++)
        {
            // Rows start inactive; Update switches on only those that have a matching report
            // entry.
            var itemRoot = Instantiate(Resources.Load<GameObject>("Prefab/UI/Item/ReportItem"), scrollContent.transform);
            itemRoot.SetActive(false);
            itemRoot.name = "Item" + i;
        }
        pannelObj.SetActive(false);
        // The panel stays hidden for the one-second wait in DelayVisiblePannel before it appears.
        StartCoroutine(DelayVisiblePannel());
    }

    IEnumerator DelayVisiblePannel() {
        yield return new WaitForSeconds(1.0f);
        pannelObj.SetActive(true);
    }

    void Update() {
        // Copying first means this sort leaves the list returned by GetReportInfo in its own
        // order.
        var reportInfo = new List<CarInfoItem>(GameManager.Instance.GetReportInfo());
        reportInfo.Sort(CompareByKilled);
        var gridLayout = scrollContent.GetComponent<GridLayoutGroup>();
        // The content height is one cell per entry, e.g. 5 entries with a 100-unit cell give a
        // height of 500.
        scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, reportInfo.Count * gridLayout.cellSize.y);
        gridLayout.constraintCount = reportInfo.Count;
        // This is the row count made in OnEnable; if the report grows afterwards, the extra
        // entries get no row until the screen is enabled again.
        var itemNum = scrollContent.transform.childCount;
        //填充最新数据
        for (int i = 0; i < itemNum; i++)
        {
            // OnEnable detached the old rows, so each name finds the new row.
            var itemRoot = scrollContent.transform.Find("Item" + i);
            // Rows beyond the current report length are hidden, not destroyed, so a shrinking
            // report needs no rebuild.
            if (i < reportInfo.Count)
            {
                itemRoot.gameObject.SetActive(true);
                var carInfo = reportInfo[i];
                itemRoot.Find("Country").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Guoqi/" + carInfo.Country);
                var nameText = itemRoot.Find("Name").GetComponent<Text>();
                var rankText = itemRoot.Find("Rank").GetComponent<Text>();
                var killedText = itemRoot.Find("Killed").GetComponent<Text>();
                var bgImage = itemRoot.Find("Bg");

                nameText.text = carInfo.Name;
                // The rank is the sorted position plus one, so index 0 shows "1".
                rankText.text = (i+1).ToString();
                killedText.text = carInfo.killed.ToString();
                if (carInfo.isPlayer)
                {
                    // The player's row uses a highlight colour, given as 0–255 values scaled to
                    // Unity's 0–1 range, and shows its background.
                    nameText.color = new Color(255.0f / 255.0f, 230.0f / 255.0f, 4.0f / 255.0f);
                    rankText.color = nameText.color;
                    killedText.color = nameText.color;
                    bgImage.gameObject.SetActive(true);
                }
                else {
                    nameText.color = Color.white;
                    rankText.color = nameText.color;
                    killedText.color =nameText.color;
                    bgImage.gameObject.SetActive(false);
                }
            }
            else {
                itemRoot.gameObject.SetActive(false);
            }
        }
        //必须要在这个时候改
        if (PurchaseManager.isNoAds)
        {
            // Checking the flag every frame lets a purchase made while the screen is open hide the
            // button and move Continue at once.
            removeAdBtn.SetActive(false);
            continueBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 69, 0);
        }
        else {
            removeAdBtn.SetActive(true);
            continueBtn.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-150, 69, 0);
        }
    }

    /// <summary>
    /// Kills sort descending, with ties broken by ascending lastUpdateKillTime; e.g. A with 3 kills
    /// at time 10 and B with 3 kills at time 5 give B before A.
    /// </summary>
    int CompareByKilled(CarInfoItem carInfo1, CarInfoItem carInfo2)
    {
        if (carInfo1.killed != carInfo2.killed)
        {
            return carInfo2.killed.CompareTo(carInfo1.killed);
        }
        else { 
            //杀敌数一直，参考最后杀敌时间
            //谁先杀敌 谁名次靠前
            return carInfo1.lastUpdateKillTime.CompareTo(carInfo2.lastUpdateKillTime);
        }
    }


    public void ContinueAction()
    {
        UIManager.Instance.hasContinue = true;
    }

    public void RemoveAdsAction()
    {
        GameManager.Instance.RemoveAds();
    }
}
