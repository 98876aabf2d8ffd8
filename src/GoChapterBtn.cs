/*
 * Runs one chapter button in a map's chapter list. One frame after each enable it decides whether
 * the chapter is locked, shows a digit sprite for the cleared count, and raises
 * listManager.clearNum when that count is 9. The cleared count is the number of stageKey entries
 * present in PlayerPrefs, plus one when the big map is finished. A click does one of three things.
 * It loads the Tutorial scene on the first touch of the JUNGLE map's first chapter, or opens the
 * stage panel for an unlocked chapter. It can also unlock a locked chapter whose previous chapter
 * is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GoChapterBtn : MonoBehaviour
{
    public ListManager listManager;
    public DataBase.MAPLIST maplist;
    public int chapterNum;
    public string[] stageKey;
    public string bigMapKey;
    public Image myObjImage;

    public Image maxNumObjImage;
    public Image numObjImage;

    public Sprite unLockSpr;
    public Sprite lockSpr;

    public Sprite[] numSpr;

    /// <summary>
    /// Normal stages cleared plus one for a finished big map, used as the index into numSpr. It
    /// ranges from 0 to stageKey.Length + 1, so numSpr needs that many entries plus one.
    /// </summary>
    private int stageClrNum;

    public GameObject firstTouchImg;

    private void OnEnable()
    {
        StartCoroutine(btnSetting());
    }

    IEnumerator btnSetting()
    {
        yield return null;

        // The map enum's integer value prefixes both the chapter unlock key "<map>_Ch<n>" and the
        // first-touch key "<map>_Start".
        int _mapNum = (int)maplist;

        // Chapter 1 is always open. Other chapters unlock through the "<map>_Ch<n>" key.
        if (chapterNum != 1 && PlayerPrefs.HasKey(_mapNum.ToString() + "_Ch" + chapterNum.ToString()) == false)//첫번째 번호아니고, 플레이어프렙에 값이 없다면
        {
            maxNumObjImage.enabled = false;
            numObjImage.enabled = false;
            myObjImage.sprite = lockSpr;
        }
        else//첫번째거면 or 플레이어프렙에 값이 있다면
        {
            if (chapterNum == 1)
            {
                string mapStartStr = _mapNum.ToString() + "_Start";
                // "<map>_Start" equal to 1 means a first touch is still pending, so the hint
                // image is shown. After a click it is set to 2.
                if (PlayerPrefs.GetInt(mapStartStr) == 1)//플레이어 프렙이 1이라면
                {
                    if (firstTouchImg != null)
                    {
                        firstTouchImg.SetActive(true);
                    }
                }
                else
                {
                    if(firstTouchImg != null)
                    {
                        firstTouchImg.SetActive(false);
                    }
                }
            }

            stageClrNum = 0;
            maxNumObjImage.enabled = true;
            numObjImage.enabled = true;
            myObjImage.sprite = unLockSpr;

            stageClrNum += NormalMapClearCheck();
            stageClrNum += BigMapClearCheck();

            numObjImage.sprite = numSpr[stageClrNum];

            // A count of 9, for example eight stage keys all set plus a finished big map, raises
            // the list's clearNum by one for each time this check runs.
            if(stageClrNum == 9)
            {
                listManager.clearNum++;
            }
        }
    }

    private int NormalMapClearCheck()
    {
        int _count = 0;

        for (int _index = 0; _index < stageKey.Length; _index++)
        {
            if (PlayerPrefs.HasKey(stageKey[_index]))
            {
                _count++;
            }
        }

        return _count;
    }

    /// <summary>
    /// Returns 1 when every tile outside completeDivision has its "&lt;bigMapKey&gt;_&lt;n&gt;"
    /// key, otherwise 0 at the first missing key. Example: 4 tiles, completeDivision [2], keys for
    /// tiles 1, 3 and 4 gives 1. With zero tiles the loop never runs and the result is 1.
    /// </summary>
    private int BigMapClearCheck()
    {
        DataBase.MapData _mapData = Singleton<DataBase>.GetInstance.mapData[bigMapKey];

        int _bigMapDivision = (_mapData.height * _mapData.width) / (_mapData.size * _mapData.size);

        for (int _index = 1; _index <= _bigMapDivision; _index++)
        {
            bool _isComplete = false;

            for (int _clearIndex = 0; _clearIndex < _mapData.completeDivision.Count; _clearIndex++)
            {
                int _clearNum = _mapData.completeDivision[_clearIndex];

                if (_index == _clearNum)
                {
                    _isComplete = true;
                    break;
                }
            }

            if (_isComplete)
            {
                continue;
            }

            string _stageKey = bigMapKey + "_" + _index.ToString();

            if (PlayerPrefs.HasKey(_stageKey) == false)
            {
                return 0;
            }
        }

        return 1;
    }

    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        StartCoroutine(_OnClick());
    }

    IEnumerator _OnClick()
    {
        int _mapNum = (int)maplist;
        string mapStartStr = _mapNum.ToString() + "_Start";

        // The first-touch tutorial applies only to chapter 1 of JUNGLE. Setting the start key to 2
        // keeps this branch from firing again. The Tutorial scene then loads with mainTutorialOn
        // false instead of the stage panel opening.
        if (chapterNum == 1 && PlayerPrefs.GetInt(mapStartStr) == 1 && maplist == DataBase.MAPLIST.JUNGLE)
        {
            PlayerPrefs.SetInt(mapStartStr, 2);
            if (firstTouchImg != null)
            {
                firstTouchImg.SetActive(false);
            }

            gameObject.GetComponent<RectTransform>().DOPunchScale(new Vector3(0.4f, 0.4f, 0.0f), 0.3f, 2, 2.0f);

            // The 0.2-second wait lets part of the 0.3-second punch play before the scene changes.
            yield return new WaitForSeconds(0.2f);

            Singleton<DataBase>.GetInstance.curChapterNormalKeyArr = stageKey;
            Singleton<DataBase>.GetInstance.curChapterBigmapKey = bigMapKey;
            Singleton<DataBase>.GetInstance.curChapter = chapterNum;
            Singleton<DataBase>.GetInstance.curMap = maplist;
            Singleton<DataBase>.GetInstance.stagePanelOn = true;
            Singleton<DataBase>.GetInstance.mainTutorialOn = false;
            SceneManager.LoadScene("Tutorial");

            yield break;
        }

        gameObject.GetComponent<RectTransform>().DOPunchScale(new Vector3(0.4f, 0.4f, 0.0f), 0.3f, 2, 2.0f);

        yield return new WaitForSeconds(0.2f);

        // Same unlock key that btnSetting checks and the unlock branch below writes.
        string key = _mapNum.ToString() + "_Ch" + chapterNum;

        if (chapterNum == 1 || PlayerPrefs.HasKey(key) == true)
        {
            // On maps other than JUNGLE the first touch only clears the hint, then the panel opens
            // as usual.
            if (PlayerPrefs.GetInt(mapStartStr) == 1)
            {
                PlayerPrefs.SetInt(mapStartStr, 2);
                if (firstTouchImg != null)
                {
                    firstTouchImg.SetActive(false);
                }
            }

            Singleton<DataBase>.GetInstance.curChapterNormalKeyArr = stageKey;
            Singleton<DataBase>.GetInstance.curChapterBigmapKey = bigMapKey;
            Singleton<DataBase>.GetInstance.curChapter = chapterNum;
            Singleton<DataBase>.GetInstance.curMap = maplist;
            Singleton<DataBase>.GetInstance.stagePanelOn = true;
            listManager.StagePanelOn(stageKey, bigMapKey);
        }
        else if (PreviousChapterClear())
        {
            // Clicking a locked chapter whose previous chapter is finished writes its unlock key
            // and redraws the button.
            PlayerPrefs.SetInt(_mapNum.ToString() + "_Ch" + chapterNum.ToString(), 1);
            StartCoroutine(btnSetting());
        }
    }

    /// <summary>
    /// True when the chapter before this one in the same map has all its stages and its big map
    /// cleared, the count that is treated as a finished chapter.
    /// </summary>
    private bool PreviousChapterClear()
    {
        // Searches active GoChapterBtn objects under the same parent, this one included, and uses
        // the first one with the same map and chapter number one lower. It returns false when no
        // such button is found, since inactive objects are skipped by default.
        foreach (GoChapterBtn chapterBtn in transform.parent.gameObject.GetComponentsInChildren<GoChapterBtn>())
        {
            if (chapterBtn.maplist == maplist && chapterBtn.chapterNum == chapterNum - 1)
            {
                return chapterBtn.NormalMapClearCheck() + chapterBtn.BigMapClearCheck() == chapterBtn.stageKey.Length + 1;
            }
        }

        return false;
    }
}
