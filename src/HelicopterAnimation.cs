/*
 * Shows the helicopter Image after a random 3 to 6 second delay. It then keeps picking one of two
 * Animator states with equal chance, holds it for 12 to 16 seconds, and plays "NoAni" before
 * picking again. Disabling hides the Image, and enabling restarts the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelicopterAnimation : MonoBehaviour
{
    private Animator myAni;

    private void OnEnable()
    {
        myAni = gameObject.GetComponent<Animator>();
        StartCoroutine(AniStart());
    }

    private void OnDisable()
    {
        myAni.gameObject.GetComponent<Image>().enabled = false;
    }

    IEnumerator AniStart()
    {
        // The integer overload of Random.Range excludes its maximum, so the delay is 3, 4, 5 or 6
        // seconds.
        yield return new WaitForSeconds(Random.Range(3, 7));

        myAni.gameObject.GetComponent<Image>().enabled = true;

        StartCoroutine(AniPlay());
    }

    IEnumerator AniPlay()
    {
        Random.seed = (int)(Time.time * Time.time);

        if(Random.Range(0, 2) == 1)
        {
            myAni.Play("HelicopterAni1");
        }
        else
        {
            myAni.Play("HelicopterAni2");
        }

        yield return new WaitForSeconds(Random.Range(12, 17));

        myAni.Play("NoAni");

        StartCoroutine(AniPlay());
    }
}
