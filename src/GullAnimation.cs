/*
 * Plays the aniSpr frames on an Image, each for aniTime seconds. It then replays at once when
 * Random.Range(0, randomNum) returns 1, a one-in-four chance at the default of 4, or first waits a
 * random minTime to maxTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GullAnimation : MonoBehaviour
{
    public Image aniImage;
    public Sprite[] aniSpr;
    public float aniTime = 0.2f;
    public int randomNum = 4;

    public float minTime = 2;
    public float maxTime = 5;

    void OnEnable()
    {
        StartCoroutine(PlayAnimation());
    }

    IEnumerator PlayAnimation()
    {
        // Reseeds the shared UnityEngine.Random state from Time.time squared on every pass.
        Random.seed = (int)(Time.time * Time.time);

        for (int i = 0; i < aniSpr.Length; i++)
        {
            aniImage.sprite = aniSpr[i];

            yield return new WaitForSeconds(aniTime);
        }

        if (Random.Range(0, randomNum) == 1)
        {
            StartCoroutine(PlayAnimation());
        }
        else
        {
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));

            StartCoroutine(PlayAnimation());
        }  
    }
}
