/*
 * Plays the "READY?" to "GO!" start animation each time the object is enabled. TextEffect waits 2
 * seconds, then FadeOut fades the text and scales it up to 6x over 0.1 s. FadeIn then swaps in
 * "GO!" and fades and scales it back to 1x over 0.4 s. On an iPhone X the bottom panel is moved to
 * a different anchored position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReadyingUI : MonoBehaviour
{
    public GameObject textObj;

    [Header("底部布局")]
    public Transform bottomPannel;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        textObj.GetComponent<Text>().text = "READY?";
        // Restarted on every enable, so the sequence replays each time the screen shows.
        StartCoroutine(TextEffect());
        if (NativeBridge.ISIphoneX())
        {
            bottomPannel.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 342, 0);
        }
    }

    IEnumerator TextEffect()
    {
        yield return new WaitForSeconds(2.0f);
        yield return StartCoroutine(FadeOut());
        yield return StartCoroutine(FadeIn());
        // FadeIn only yields one frame, so the outline comes back while the 0.4 s fade-in is still
        // running.
        textObj.GetComponent<Outline>().enabled = true;
    }

    IEnumerator FadeOut()
    {
        // The outline is turned off first so it does not show around the text while it fades and
        // grows.
        textObj.GetComponent<Outline>().enabled = false;
        var text = textObj.GetComponent<Text>();
        float fadetime = 0.1f;
        text.CrossFadeAlpha(0, fadetime, false);
        textObj.transform.DOScale(new Vector3(6, 6, 6), fadetime);
        yield return new WaitForSeconds(fadetime);
    }

    IEnumerator FadeIn()
    {
        var text = textObj.GetComponent<Text>();
        text.text = "GO!";
        float fadetime = 0.4f;
        text.CrossFadeAlpha(1.0f, fadetime, false);
        textObj.transform.DOScale(new Vector3(1, 1, 1), fadetime);
        yield return null;
    }
}
