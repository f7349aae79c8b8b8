/*
 * Picks a random victory line each time the screen is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VictoryUI : MonoBehaviour
{
    [Header("胜利文本")]
    public GameObject victoryTipGameObject;

    void OnEnable()
    {
        //显示之前随机一个文本
        var tips = new string[] { "You are too strong!"
            , "You have improved your skill!", "What a wonderful show!" ,"Winner Winner Chicken Dinner"};
        // The integer Random.Range excludes the upper bound, so indices run from 0 to 3 and each
        // of the four lines can be chosen.
        victoryTipGameObject.GetComponent<Text>().text = tips[Random.Range(0, tips.Length)];
    }
}
