/*
 * Drives the chapter list scene: on start it reads shared state from DataBase to decide whether
 * the map's chapter list or a chapter's stage panel is on screen, plays that map's music, posts
 * clear achievements, and may show a one-time all-clear panel or the rating popup. PanelSelect
 * chooses between the two panels; it either slides back to the list or calls StagePanelOn, which
 * fills the stage panel for one chapter. Both paths start PanelPosChange, whose running coroutine
 * is kept in posChange so a new slide can cancel the old one. The Game scene is preloaded in Start
 * and only switched to by GoGameScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ListManager : MonoBehaviour
{
    public EventSystem eventSystem;
    //스테이지판넬
    public ScrollViewOption stageScrollView;

    public GameObject listPanel;

    public GameObject isLandPanel;
    public GameObject junglePanel;
    public GameObject southPolePanel;

    public GameObject stagePanel;
    public GameObject normalStagePanel;
    public GameObject bigmapStagePanel;


    public StageBtn[] stageBtnSet;
    public BigMapStageSetting bigMapStageSetting;
    public Image chapterImg;
    public Image puzzleSizeImg;

    public Image chapterTitleNameImg;

    //오른쪽 상단의 보여지는 퍼즐 사이즈
    public Image x5SizeImg;
    public Sprite size5x5Img;
    public Sprite size10x10Img;
    public Sprite size15x15Img;
    public Sprite size20x20Img;
    public Sprite size30x30Img;


    public RectTransform ChapterObj;
    public Text chapterNameTxt;

    public GameObject[] islandChapterObjSet;
    public GameObject[] jungleChapterObjSet;
    public GameObject[] southPoleChapterObjSet;

    public Sprite[] isLandChapterNameSet;
    public Sprite[] jungleChapterNameSet;
    public Sprite[] southPoleChapterNameSet;

    public Sprite[] isLandChapterNameSet_kr;
    public Sprite[] jungleChapterNameSet_kr;
    public Sprite[] southPoleChapterNameSet_kr;

    public Sprite[] isLandChapterNameSet_ja;
    public Sprite[] jungleChapterNameSet_ja;
    public Sprite[] southPoleChapterNameSet_ja;


    public GameObject gameClearPanel;
    public GameObject jungleClearAniObj;
    public GameObject islandClearAniObj;
    public GameObject southpoleClearAniObj;
    public GameObject completeObj;
    public Image clearBoxImg;
    public Sprite jungleClearBoxSpr;
    public Sprite islandClearBoxSpr;
    public Sprite southpoleClearBoxSpr;

    //페이드인
    public GameObject fadeInObj;

    /// <summary>
    /// Handle of the running slide coroutine, kept so a later slide can stop it before its delayed
    /// SetActive calls hide the panel the new slide is showing.
    /// </summary>
    Coroutine posChange;
    /// <summary>
    /// Preloaded Game scene operation; it is set only after Start's second yield, and GoGameScene
    /// needs it set.
    /// </summary>
    AsyncOperation gameSceneAsyncFunc;

    /// <summary>
    /// Read in Start to pick achievements: 5 to 9 posts the half achievement for the current map,
    /// exactly 10 posts half and all. Start reads it before PanelSelect, which may call
    /// StagePanelOn and reset it to 0.
    /// </summary>
    public int clearNum;

    //팝업
    public GameObject ratePupupObj;


    // Start is called before the first frame update
    IEnumerator Start()
    {
        if (DataBase.GetInstance == null)
        {
            yield return null;
        }

        // The fade-in flag is one-shot: it is cleared here so later loads of this scene skip the
        // fade unless something sets it again.
        if (DataBase.GetInstance.listFadeInEffectOn)
        {
            fadeInObj.SetActive(true);
            DataBase.GetInstance.listFadeInEffectOn = false;
        }

        //드래그 민감도
        eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);

        PlayerPrefs.SetInt("ReturnMain", 1);
        
        //판넬 위치
        if (!DataBase.GetInstance.stagePanelOn)
        {
            // The stage panel is parked 1160 units to the right while the list sits at the origin;
            // the other layout puts the list 1160 units left. These match the end positions
            // PanelPosChange tweens to, so the slide PanelSelect starts later moves nothing and
            // only settles which panel stays active.
            stagePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(1160f, 0f, 0f);
            listPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            stagePanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 0f, 0f);
            listPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(-1160f, 0f, 0f);
        }

        // All three map panels are hidden first so only the one matching curMap is left active; a
        // map outside the three leaves none shown and changes no music.
        isLandPanel.SetActive(false);
        junglePanel.SetActive(false);
        southPolePanel.SetActive(false);

        if (DataBase.GetInstance.curMap == DataBase.MAPLIST.ISLAND)
        {
            SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_List_Island);
            isLandPanel.SetActive(true); 
        }
        else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.JUNGLE)
        {
            SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_List_Jungle);
            junglePanel.SetActive(true);
        }
        else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.SOUTHPOLE)
        {
            SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_List_Southpole);
            southPolePanel.SetActive(true);
        }

        listPanel.SetActive(true);
      

        yield return null;

        // curMap is used as an int: values 1, 2 and 3 select the achievements below, and the key
        // becomes "2_Clr" for value 2.
        int curMap = (int)DataBase.GetInstance.curMap;
        string allMapClearStr = curMap.ToString() + "_Clr";

       //업적
        if (clearNum >= 5 && clearNum < 10)
        {
            if (curMap == 2)
            {
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_JUNGLE_HALF");
            }
            else if (curMap == 1)
            {
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_ISLAND_HALF");
            }
            else if (curMap == 3)
            {
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_SNOW_HALF");
            }

            PanelSelect();
        }
        else if (clearNum == 10)
        {
            // Exactly 10 posts the half achievement as well as the full one, so it is posted even
            // if this scene never saw clearNum in the 5 to 9 range.
            if (curMap == 2)
            {
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_JUNGLE_HALF");
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_JUNGLE_ALL");
            }
            else if (curMap == 1)
            {
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_ISLAND_HALF");
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_ISLAND_ALL");
            }
            else if (curMap == 3)
            {
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_SNOW_HALF");
                GPGSMng.GetInstance.PostAchievement("YOUR_ACHIEVEMENT_ID_SNOW_ALL");
            }

            // The PlayerPrefs key makes the all-clear panel a once-per-map event; stagePanelOn is
            // forced false so the chapter list, not the stage panel, sits behind the clear panel.
            if (!PlayerPrefs.HasKey(allMapClearStr))
            {
                PlayerPrefs.SetInt(allMapClearStr, 1); //한번만 나오게끔 하기
                DataBase.GetInstance.stagePanelOn = false;
                PanelSelect();
                StartCoroutine(GameClearEventOn());
                
            }
            else {
                PanelSelect();
            }
        }
        else
        {
            PanelSelect();
        }
       
        yield return null;
        //Game씬 로딩용 객체 생성
        gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
        // With activation off, the load holds short of switching scenes until GoGameScene sets
        // this true; the Game scene then replaces this one.
        gameSceneAsyncFunc.allowSceneActivation = false;

        //어드몹 생성
        GPGSMng.GetInstance.AdmobOn();

        DataBase.GetInstance.curUiObj = gameObject;

        yield return null;
        //평가 팝업
        int clearCount = PlayerPrefs.GetInt("ClearCount");

        // Either threshold also needs RatePopupOn to still be 0; the popup writes 1 once the
        // player chooses to rate, after which it is not shown here again.
        if (clearCount == DataBase.firstRatePopupOnNum || clearCount == 251)
        {   // 30개의 퍼즐을 clear시
            if(PlayerPrefs.GetInt("RatePopupOn") == 0)
            {
                ratePupupObj.SetActive(true);
            }
        }
    }
    /// <summary>
    /// On Android the Escape (back) key first closes whatever popup registered pupUpDelegate, and
    /// clears it so the next press falls through to backBtnClick.
    /// </summary>
    private void Update()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (DataBase.GetInstance.pupUpDelegate != null)
                {
                    DataBase.GetInstance.pupUpDelegate();
                    DataBase.GetInstance.pupUpDelegate = null;
                }
                else
                {
                    backBtnClick();
                }
            }
        }
    }
   /// <summary>
   /// Fills and slides in the stage panel for one chapter. stagekeyArr must be non-empty, each key
   /// and bigMapKey must exist in mapData, and stageBtnSet needs at least stagekeyArr.Length
   /// buttons. The first stage's width stands for the whole chapter when picking the size badge;
   /// widths other than 5, 10, 15, 20 or 30 keep the previous badge sprite.
   /// </summary>
   public void StagePanelOn(string[] stagekeyArr, string bigMapKey)
    {
        clearNum = 0;
        //btnMove
        if (posChange != null)
        {
            StopCoroutine(posChange);
            posChange = null;
        }

        posChange = StartCoroutine(PanelPosChange(true));

       //챕터별 이미지 세팅
        var stagesize = DataBase.GetInstance.mapData[stagekeyArr[0]].width;

        // A width of 5 shows the 5x5 badge plus the extra x5 marker enabled below.
        if(stagesize == 5)
        {
            puzzleSizeImg.sprite = size5x5Img;
        }
        else if (stagesize == 10)
        {
            puzzleSizeImg.sprite = size10x10Img;
        }
        else if (stagesize == 15)
        {
            puzzleSizeImg.sprite = size15x15Img;
        }
        else if(stagesize == 20)
        {
            puzzleSizeImg.sprite = size20x20Img;
        }
        else if(stagesize == 30)
        {
            puzzleSizeImg.sprite = size30x30Img;
        }

        if(stagesize == 5)
        {
            x5SizeImg.enabled = true;
        }
        else
        {
            x5SizeImg.enabled = false;
        }

        //챕터별 그림 오브젝트를 생성
        GameObject tmpLand = null;
        // curChapter is 1-based, so chapter 1 uses element 0 of the map's prefab set.
        var chapterIndex = DataBase.GetInstance.curChapter - 1;

        if (DataBase.GetInstance.curMap == DataBase.MAPLIST.ISLAND)
        {
            tmpLand = Instantiate(islandChapterObjSet[chapterIndex]);
           
        }
        else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.JUNGLE)
        {
            tmpLand = Instantiate(jungleChapterObjSet[chapterIndex]);
            
        }
        else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.SOUTHPOLE)
        {
            tmpLand = Instantiate(southPoleChapterObjSet[chapterIndex]);
        }

        if (tmpLand != null)
        {

            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and every old chapter picture is removed; the new one is parented only after
            // the loop.
            for (int i = 0; i < ChapterObj.childCount; i++)
            {
                Destroy(ChapterObj.GetChild(i).gameObject);
            }

            // Local position and scale are reset after parenting so the picture sits at the
            // holder's centre at its own size rather than keeping its world placement.
            tmpLand.transform.SetParent(ChapterObj);
            tmpLand.transform.localPosition = Vector2.zero;
            tmpLand.transform.localScale = new Vector3(1f,1f,1f);

        }

        //판넬 세팅
        for (int i = 0; i < stagekeyArr.Length; i++)
        {
            stageBtnSet[i].BtnSetting(stagekeyArr[i]);
        }

        //조각맵의 스테이지 리스트 판넬 세팅
        bigMapStageSetting.BigMapSettingStart(bigMapKey);
        //챕터 이름
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            // Korean and Japanese devices get localized chapter names; every other system language
            // uses the default name.
            chapterNameTxt.text = DataBase.GetInstance.mapData[bigMapKey].name_kr;
        }
        else if( Application.systemLanguage == SystemLanguage.Japanese)
        {
            chapterNameTxt.text = DataBase.GetInstance.mapData[bigMapKey].name_ja;
        }
        else
        {
            chapterNameTxt.text = DataBase.GetInstance.mapData[bigMapKey].name;
        }
    }

    /// <summary>
    /// With stagePanelOn false it hides all map panels, slides back to the list and re-shows only
    /// the current map's panel; otherwise it rebuilds the stage panel from the chapter keys
    /// DataBase keeps.
    /// </summary>
    void PanelSelect()
    {
        //맵선택
        if (!DataBase.GetInstance.stagePanelOn)
        {

            isLandPanel.SetActive(false);
            junglePanel.SetActive(false);
            southPolePanel.SetActive(false);

            if (posChange != null)
            {
                StopCoroutine(posChange);
                posChange = null;
            }

            posChange = StartCoroutine(PanelPosChange(false));

            if (DataBase.GetInstance.curMap == DataBase.MAPLIST.ISLAND)
            {
                isLandPanel.SetActive(true);
            }
            else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.JUNGLE)
            {
                junglePanel.SetActive(true);
            }
            else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.SOUTHPOLE)
            {
                southPolePanel.SetActive(true);
            }
        }
        else
        {
            StagePanelOn(DataBase.GetInstance.curChapterNormalKeyArr, DataBase.GetInstance.curChapterBigmapKey);
        }
    }

    /// <summary>
    /// Shows the map's clear box at once and makes the back key close it; after 3 seconds the
    /// complete marker and the map's clear animation turn on.
    /// </summary>
    IEnumerator GameClearEventOn()
    {
        if (DataBase.GetInstance.curMap == DataBase.MAPLIST.ISLAND) {
            clearBoxImg.sprite = islandClearBoxSpr;
        }
        else if(DataBase.GetInstance.curMap == DataBase.MAPLIST.JUNGLE)
        {
            clearBoxImg.sprite = jungleClearBoxSpr;
        }
        else if(DataBase.GetInstance.curMap == DataBase.MAPLIST.SOUTHPOLE)
        {
            clearBoxImg.sprite = southpoleClearBoxSpr;
        }
        gameClearPanel.SetActive(true);
        DataBase.GetInstance.pupUpDelegate = ExitGameClearPanel;
        yield return new WaitForSeconds(3f);
        completeObj.SetActive(true);

        if (DataBase.GetInstance.curMap == DataBase.MAPLIST.ISLAND)
        {
            islandClearAniObj.SetActive(true);
        }
        else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.JUNGLE)
        {
            jungleClearAniObj.SetActive(true);
        }
        else if (DataBase.GetInstance.curMap == DataBase.MAPLIST.SOUTHPOLE)
        {
            southpoleClearAniObj.SetActive(true);
        }
    }

    /// <summary>
    /// Back steps one level: from the stage panel to the chapter list, resetting bigMapZoneNum to
    /// 0, and from the list to the Main scene, loaded synchronously.
    /// </summary>
    public void backBtnClick()
    {
        if (DataBase.GetInstance.stagePanelOn)
        {
            DataBase.GetInstance.stagePanelOn = false;
            DataBase.GetInstance.bigMapZoneNum = 0;
            PanelSelect();
        }
        else
        {
            SceneManager.LoadScene("Main");
        }
    }
    //ui 이동
    IEnumerator PanelPosChange(bool stageOn)
    {
        // Both panels are active during the 0.5 second slide so each stays visible while moving;
        // the last tween argument snaps positions to whole units. Once the wait ends only the
        // destination panel stays active.
        listPanel.SetActive(true);
        stagePanel.SetActive(true);
        if (stageOn)
        {
            listPanel.GetComponent<RectTransform>().DOAnchorPosX(-1160f, 0.5f, true);
            stagePanel.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f, true);

            yield return new WaitForSeconds(0.5f);
            listPanel.SetActive(false);
            stagePanel.SetActive(true);
        }
        else
        {
            listPanel.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.5f, true);
            stagePanel.GetComponent<RectTransform>().DOAnchorPosX(1160f, 0.5f, true);

            yield return new WaitForSeconds(0.5f);
            listPanel.SetActive(true);
            stagePanel.SetActive(false);
        }
    }
    /// <summary>
    /// Assigned as pupUpDelegate in GameClearEventOn, so the back key reaches the clear panel
    /// through this method.
    /// </summary>
    public void ExitGameClearPanel()
    {
        StartCoroutine(_ExitGameClearPanel());
    }
    IEnumerator _ExitGameClearPanel()
    {

        // Update already nulls pupUpDelegate after calling it; OnComplete clears it again and
        // hides the panel once the 0.5 second InBack shrink has finished.
        yield return null;
         clearBoxImg.rectTransform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(delegate ()
         {
             
             DataBase.GetInstance.pupUpDelegate = null;
             gameClearPanel.SetActive(false);
         });

    }
    /// <summary>
    /// Lets the Game load prepared in Start finish and switch scenes.
    /// </summary>
    public void GoGameScene()
    {
        gameSceneAsyncFunc.allowSceneActivation = true;
    }
}
