/*
 * Controls a blocking HUD overlay with waiting, success and fail states. ToggleVisible activates
 * the object and picks one state. Activation and deactivation switch the event system off and back
 * on through OnEnable and OnDisable, so the UI takes no input while the HUD shows. The waiting
 * state keeps a progress icon spinning until something hides the HUD. Success and fail hide
 * themselves after 1.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HUDUI : MonoBehaviour
{
    public float rotateSpeed = 200f;

    [Header("进度")]
    public GameObject progressObj;
    [Header("事件")]
    public GameObject eventsystem;
    [Header("waiting")]
    public GameObject waitingObj;
    [Header("成功")]
    public GameObject successObj;
    [Header("失败")]
    public GameObject failObj;
    RectTransform rectComponent;
    // Use this for initialization
    void Start()
    {
        rectComponent = progressObj.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // The spin is frame-rate independent, e.g. 200 degrees per second over a 0.016 s frame
        // turns about 3.2 degrees.
        rectComponent.Rotate(0, 0,rotateSpeed * Time.deltaTime);
    }

    void OnEnable()
    {
        //当hud现实后 取消事件交互
        eventsystem.SetActive(false);
    }

    void OnDisable()
    {
        //禁止hud显示后 解锁事件
        eventsystem.SetActive(true);
    }

    public void ToggleVisible(bool show, HUDCategory hUDCategory) {
        // Activating first fires OnEnable, which disables input; passing false fires OnDisable,
        // which restores it.
        gameObject.SetActive(show);
        if (show)
        {
            if (hUDCategory == HUDCategory.HUDCategoryNormal)
            {
                //初始化是waiting
                waitingObj.SetActive(true);
                successObj.SetActive(false);
                failObj.SetActive(false);
            }
            else if (hUDCategory == HUDCategory.HUDCategorySuccess) {
                waitingObj.SetActive(false);
                successObj.SetActive(true);
                failObj.SetActive(false);
                //大概1秒左右后隐藏
                StartCoroutine(ExecuteAfterTime(1.2f));
            }
            else if (hUDCategory == HUDCategory.HUDCategoryFail) {
                waitingObj.SetActive(false);
                successObj.SetActive(false);
                failObj.SetActive(true);
                //大概1秒左右后隐藏
                StartCoroutine(ExecuteAfterTime(1.2f));
            }
        }
    }

    IEnumerator ExecuteAfterTime(float time) {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
