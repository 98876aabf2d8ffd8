/*
 * Drives the sprite of one UI Image through timed frame sequences, with exactly one coroutine
 * chain tracked in charactorAni at a time. Start begins the random idle loop; StartMapOpenAni,
 * StartMapCloseAni and MapChangeAni each stop the tracked chain and start their own sequence.
 * Every sequence ends by starting its follow-up loop and storing that handle, so a later call
 * always stops the chain that is actually running. charactorAniSprSet needs at least four sprites,
 * because indices 0 to 3 are used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class CharactorAni : MonoBehaviour
{
	public Image charactorImg;
	public Sprite[] charactorAniSprSet;
	public Sprite charactorSpinNeckSpr;
	public Sprite charactorIdleAni;
	public Sprite charactorMapIdleAni;
	Coroutine charactorAni;
	int curAni = 0;

	void Start ()
	{
		charactorAni = null;
		charactorAni = StartCoroutine(PlayCharactorIdleAni());



	}

	public void StartMapOpenAni()
	{
		if (charactorAni != null)
		{
			StopCoroutine(charactorAni);
		}
		charactorAni = null;

		charactorAni = StartCoroutine(PlayCharactorAni());
	}

	public void StartMapCloseAni()
	{
		if (charactorAni != null)
		{
			StopCoroutine(charactorAni);
		}
		charactorAni = null;

		charactorAni = StartCoroutine(PlayCharactorAniRe());
	}

	public void MapChangeAni()
	{
		if (charactorAni != null)
		{
			StopCoroutine(charactorAni);
		}
		charactorAni = null;

		charactorAni = StartCoroutine(PlayMapChangeAni());
	}

	IEnumerator PlayCharactorAni()
	{
		// Forward frames 0, 1, 2, 3, with 0.2s between them and a 1s hold on the last, then the
		// map idle loop takes over.
		charactorImg.sprite = charactorAniSprSet[0];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[1];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[2];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[3];
		yield return new WaitForSeconds(1.0f);
		charactorAni = null;

		// Storing the new handle is what lets the public Start methods stop this chain later;
		// without it they would stop a coroutine that has already finished.
		charactorAni = StartCoroutine(PlayCharactorMapIdleAni());
	}

	IEnumerator PlayCharactorMapIdleAni()
	{
		charactorImg.sprite = charactorMapIdleAni;
		yield return new WaitForSeconds(0.5f);
        charactorImg.sprite = charactorAniSprSet[3];
        // The integer overload of Random.Range excludes its max, so this waits 2, 3 or 4 whole
        // seconds before repeating.
        yield return new WaitForSeconds(Random.Range(2,5));
		charactorAni = null;

		charactorAni = StartCoroutine(PlayCharactorMapIdleAni());
	}

	IEnumerator PlayCharactorAniRe()
	{
		// The open sequence played backwards ends on frame 0, then hands off to the idle loop
		// instead of the map idle loop.
		charactorImg.sprite = charactorAniSprSet[3];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[2];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[1];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[0];
		yield return new WaitForSeconds(1.0f);
		charactorAni = null;

		charactorAni = StartCoroutine(PlayCharactorIdleAni());
	}

	IEnumerator PlayCharactorIdleAni()
	{
		// Gives 0, 1 or 2, so the short idle sprite plays two times in three, and the spin sprite
		// plays one time in three for 3 to 5 seconds.
		int ani = Random.Range(0, 3);

		if (ani != 0)
		{
			charactorImg.sprite = charactorIdleAni;
			yield return new WaitForSeconds(0.5f);
			charactorImg.sprite = charactorAniSprSet[0];
		}
		else
		{
			charactorImg.sprite = charactorSpinNeckSpr;
			yield return new WaitForSeconds(Random.Range(3,6));
			charactorImg.sprite = charactorAniSprSet[0];
		}

        yield return new WaitForSeconds(Random.Range(2,5));
		charactorAni = null;

		charactorAni = StartCoroutine(PlayCharactorIdleAni());
	}

	IEnumerator PlayMapChangeAni()
	{
		// Frames 3, 2, 1, 2, 3 dip toward the closed pose and return open, then resume the map
		// idle loop.
		charactorImg.sprite = charactorAniSprSet[3];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[2];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[1];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[2];
		yield return new WaitForSeconds(0.2f);
		charactorImg.sprite = charactorAniSprSet[3];
		yield return new WaitForSeconds(1.0f);
		charactorAni = null;

		charactorAni = StartCoroutine(PlayCharactorMapIdleAni());
	}
}
