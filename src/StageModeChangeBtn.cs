/*
 * Until the "BigMapBtnClick" pref exists, the button's x bounces between maxPos and minPos in an
 * endless loop; once the pref is set, it is pinned at x -57.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StageModeChangeBtn : MonoBehaviour 
{
	RectTransform obj;

	public float maxPos;
	public float minPos;

	void OnEnable()
	{
		obj = gameObject.GetComponent<RectTransform>();
		if (!PlayerPrefs.HasKey("BigMapBtnClick"))
		{
			StartCoroutine(AniStart());
		}
		else
		{
			obj.anchoredPosition = new Vector2(-57f, 0f);

		}
	}
	IEnumerator AniStart()
	{
		obj.DOAnchorPosX(maxPos, 0.2f, true);
		yield return new WaitForSeconds(0.2f);
		obj.DOAnchorPosX(minPos, 0.5f, true);
		yield return new WaitForSeconds(0.5f);
		// Each cycle lasts 0.7s and starts a fresh coroutine; the loop ends only when the object
		// is disabled.
		StartCoroutine(AniStart());
	}
}
