/*
 * Shows two localized labels on a loading screen. After one second it fades in an overlay, then
 * starts loading the game scene in the background and yields each frame until the load is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreLoad : MonoBehaviour
{
    public UILabel text_1;                                      //텍스트 1
    public UILabel text_2;                                      //텍스트 2
    public GameObject fade;                                     //페이드 효과

    AsyncOperation async;                                       //비동기 로드

    // Use this for initialization
    void Awake()
    {
        // The coroutine starts in Awake, so its one-second wait begins before Start fills the
        // labels.
        StartCoroutine(Load());
    }

    void Start()
    {
        text_1.text = Global.Strings[3][1];
        text_2.text = Global.Strings[3][2];
    }

    IEnumerator Load()
    {
        yield return new WaitForSeconds(1.0f);
        Fade();
        // This 0.5-second wait matches the 0.5-second alpha tween in Fade, so loading begins once
        // the overlay has finished fading in.
        yield return new WaitForSeconds(0.5f);
        async = Application.LoadLevelAsync("GameScene");
        async.priority = 0;

        while (!async.isDone)
        {
            // The loop ends when the scene has finished loading.
            yield return true;
        }
    }

    void Fade()
    {
        TweenAlpha.Begin(fade, 0.5f, 1);
    }
}
