/*
 * Drives the chapter list scene end to end through World, Host and PlayerLoop. Each test boots a
 * fresh DataBase and seeds PlayerPrefs progress keys or DataBase flags. It then opens the list,
 * taps, drags or lets seconds pass, and asserts on objects found by name: their sprites, the saved
 * keys and the active scene. Progress comes from stage, big-map tile and chapter-unlock keys,
 * whose layout FinishChapters spells out. Stage panel checks wait about a second after a chapter
 * tap, and a scene change shows only after a further frame runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ListTests
{
    /// <summary>
    /// Looks the object up by name through Host and returns its component of type T, so every check
    /// here depends on scene object names.
    /// </summary>
    static T Get<T>(string name)
    {
        return Host.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Visual states are mostly checked by the name of the sprite on the object's Image.
    /// </summary>
    static string SpriteOf(string name)
    {
        return Get<Image>(name).sprite.name;
    }

    [Theory]
    [InlineData(DataBase.MAPLIST.ISLAND, "IslandPanel", "bgm_List_Island")]
    [InlineData(DataBase.MAPLIST.JUNGLE, "JunglePanel", "bgm_List_Jungle")]
    [InlineData(DataBase.MAPLIST.SOUTHPOLE, "SouthPolePanel", "bgm_List_Southpole")]
    public void EachMapShowsItsRegionPanelWithItsMusic(DataBase.MAPLIST map, string panel, string music)
    {
        World.Boot();
        World.List(map);

        // Exactly one of the three region panels must exist, and it must be the expected one: for
        // JUNGLE the filter yields only JunglePanel.
        Assert.Equal(new[] { panel }, new[] { "IslandPanel", "JunglePanel", "SouthPolePanel" }.Where(p => Host.Find(p) != null));
        Assert.Null(Host.Find("StagePanel"));
        // The map also picks the background music, read as the clip name on the sound manager's
        // BGM source.
        Assert.Equal(music, Singleton<SoundManager>.GetInstance.bgmSource.clip.name);
    }

    [Fact]
    public void StagePanelOnOpensTheStagePanelOfTheCurrentChapter()
    {
        DataBase dataBase = World.Boot();
        // With stagePanelOn set and the current chapter's keys filled in, opening the list skips
        // the list panel and goes straight to that chapter's stage panel.
        dataBase.stagePanelOn = true;
        dataBase.curChapterNormalKeyArr = new[] { "1009", "1010", "1011", "1012", "1013", "1014", "1015", "1016" };
        dataBase.curChapterBigmapKey = "1902";
        dataBase.curChapter = 2;

        World.List();

        Assert.Null(Host.Find("ListPanel"));
        Assert.Equal("Harbor", Get<Text>("ChapterName").text);
        // Stage buttons follow the key array in order, so StageBtn8 takes the eighth key, 1016.
        Assert.Same(dataBase.mapData["1016"], Get<StageBtn>("StageBtn8").mapData);
    }

    [Fact]
    public void TheFadeInShowsOnce()
    {
        DataBase dataBase = World.Boot();
        // The list clears this flag once the fade-in has shown, so the second List call shows
        // none.
        dataBase.listFadeInEffectOn = true;
        World.List();
        Assert.NotNull(Host.Find("FadeIn"));
        Assert.False(dataBase.listFadeInEffectOn);

        World.List();
        Assert.Null(Host.Find("FadeIn"));
    }

    /// <summary>
    /// Reads the sprite of a chapter button's count image, such as num_9.
    /// </summary>
    static string Count(string chapter)
    {
        return Get<GoChapterBtn>(chapter).numObjImage.sprite.name;
    }

    [Fact]
    public void AChapterButtonShowsItsLockClearedCountAndHint()
    {
        World.Boot();
        // First pass: stages 1001 to 1008 and all three tiles 1901_2 to 1901_4 are cleared while
        // 1_Start is unset. The count reads num_9, clearNum is nonzero and the FirstTouch hint
        // shows.
        PlayerPrefs.SetInt("1901_4", 1);
        foreach (string key in new[] { "1001", "1002", "1003", "1004", "1005", "1006", "1007", "1008", "1901_2", "1901_3" }) PlayerPrefs.SetInt(key, 1);
        ListManager list = World.List();

        Assert.Equal("num_9", Count("IslandChapter1"));
        Assert.NotEqual(0, list.clearNum);
        Assert.NotNull(Host.Find("FirstTouch"));
        Assert.Equal("chapterLock", SpriteOf("IslandChapter2"));
        Assert.False(Get<GoChapterBtn>("IslandChapter2").numObjImage.enabled);

        // Second pass after DataReset: the same keys without 1901_4, plus 1_Start at 2 and chapter
        // 2 unlocked. The count drops to num_8, clearNum is 0, the hint is gone and chapter 2
        // shows open at num_0.
        Singleton<DataBase>.GetInstance.DataReset();
        foreach (string key in new[] { "1001", "1002", "1003", "1004", "1005", "1006", "1007", "1008", "1901_2", "1901_3" }) PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetInt("1_Start", 2);
        PlayerPrefs.SetInt("1_Ch2", 1);
        list = World.List();

        Assert.Equal("num_8", Count("IslandChapter1"));
        Assert.Equal(0, list.clearNum);
        Assert.Null(Host.Find("FirstTouch"));
        Assert.Equal("chapterOpen", SpriteOf("IslandChapter2"));
        Assert.Equal("num_0", Count("IslandChapter2"));
    }

    [Fact]
    public void AChapterClickOpensItsStagePanel()
    {
        // Booting in Korean makes the chapter names below come out in that language.
        DataBase dataBase = World.Boot(SystemLanguage.Korean);
        PlayerPrefs.SetInt("1_Ch2", 1);
        World.List();

        Host.Tap("IslandChapter2");
        World.Seconds(1);
        Assert.True(dataBase.stagePanelOn);
        Assert.Null(Host.Find("ListPanel"));
        // Chapter 2 shows the 10x10 badge with X5 hidden, while chapter 1 later shows 5x5 with X5
        // on.
        Assert.Equal("size10x10", SpriteOf("PuzzleSize"));
        Assert.False(Get<Image>("X5").enabled);
        Assert.NotNull(Host.Find("IslandChapter2Art"));
        Assert.Equal("항구", Get<Text>("ChapterName").text);
        Assert.Same(dataBase.mapData["1009"], Get<StageBtn>("StageBtn1").mapData);

        Host.Tap("BackBtn");
        World.Seconds(1);
        Host.Tap("IslandChapter1");
        World.Seconds(1);
        Assert.Equal("size5x5", SpriteOf("PuzzleSize"));
        Assert.True(Get<Image>("X5").enabled);
        // GetComponentsInChildren also returns ChapterObj itself first, so Skip(1) leaves only its
        // children. After switching chapters, only chapter 1's art remains.
        Assert.Equal(new[] { "IslandChapter1Art" }, Host.Find("ChapterObj").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal("해변", Get<Text>("ChapterName").text);
        // The test never writes 1_Start, yet expects it to be 2 after these taps.
        Assert.Equal(2, PlayerPrefs.GetInt("1_Start"));
    }

    [Fact]
    public void TheJunglesFirstTouchGoesToTheTutorial()
    {
        DataBase dataBase = World.Boot();
        World.List(DataBase.MAPLIST.JUNGLE);

        Host.Tap("JungleChapter1");
        // Half a second after the first tap on jungle chapter 1, the Tutorial scene is active.
        World.Seconds(0.5f);

        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.Equal(2, PlayerPrefs.GetInt("2_Start"));
        // The key follows FinishChapters' layout: map 2, then 9, then chapter 01, giving 2901.
        Assert.Equal("2901", dataBase.curChapterBigmapKey);
        Assert.True(dataBase.stagePanelOn);
        Assert.False(dataBase.mainTutorialOn);
    }

    [Fact]
    public void ALockedChapterClickUnlocksItOnceTheChapterBeforeIsFinished()
    {
        DataBase dataBase = World.Boot();
        World.List();

        // Before chapter 1 is finished the tap changes nothing: no 1_Ch2 key is written and the
        // lock sprite stays.
        Host.Tap("IslandChapter2");
        World.Seconds(0.5f);
        Assert.False(PlayerPrefs.HasKey("1_Ch2"));
        Assert.Equal("chapterLock", SpriteOf("IslandChapter2"));

        // FinishChapters(1, 1) writes 1001 to 1008, 1901_2 to 1901_4 and 1_Ch1. The next tap then
        // unlocks chapter 2 in place without opening the stage panel.
        FinishChapters(1, 1);
        Host.Tap("IslandChapter2");
        World.Seconds(0.5f);

        Assert.Equal(1, PlayerPrefs.GetInt("1_Ch2"));
        Assert.Equal("chapterOpen", SpriteOf("IslandChapter2"));
        Assert.Equal("num_0", Count("IslandChapter2"));
        Assert.False(dataBase.stagePanelOn);
    }

    [Fact]
    public void AStageButtonShowsClearedAndSavedStages()
    {
        World.Boot();
        // 1001 marks stage 1 cleared and Save_1002 gives stage 2 a save, while stage 3 has
        // neither.
        PlayerPrefs.SetInt("1001", 1);
        PlayerPrefs.SetInt("Save_1002", 1);
        World.List();
        Host.Tap("IslandChapter1");
        World.Seconds(1);

        StageBtn cleared = Get<StageBtn>("StageBtn1"), saved = Get<StageBtn>("StageBtn2"), fresh = Get<StageBtn>("StageBtn3");
        Assert.Equal("Fish", cleared.imageName.text);
        Assert.True(cleared.nameBoard.activeSelf);
        // A cleared stage shows its picture name, the name board and a clear image cut from a 5x5
        // rect, and its button image turns fully transparent.
        Assert.Equal(new Rect(0, 520, 5, 5), cleared.clrImg.sprite.rect);
        Assert.Equal(0f, cleared.btnImg.color.a);
        Assert.False(cleared.saveImg.enabled);
        Assert.True(saved.saveImg.enabled);
        Assert.False(saved.clrImg.enabled);
        Assert.False(saved.nameBoard.activeSelf);
        Assert.False(fresh.saveImg.enabled);
    }

    [Fact]
    public void AStageClickStartsThePreloadedGameScene()
    {
        DataBase dataBase = World.Boot();
        World.List();
        Host.Tap("IslandChapter1");
        World.Seconds(1);

        // The tap only queues the Game scene; List stays active until one more frame runs.
        Host.Tap("StageBtn3");
        Assert.Equal("List", SceneManager.GetActiveScene().name);
        PlayerLoop.Run(1);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("1003", dataBase.curStage);
        Assert.Same(dataBase.mapData["1003"], dataBase.curStageData);
        // The board takes its width from the chosen stage's data, 5 for this island stage.
        Assert.Equal(5, Object.FindObjectOfType<GameManager>().width);
    }

    /// <summary>
    /// Callers boot first; this waits a second so the stage panel is open before they look inside
    /// it.
    /// </summary>
    static void OpenChapter(int chapter)
    {
        World.List();
        Host.Tap("IslandChapter" + chapter);
        World.Seconds(1);
    }

    /// <summary>
    /// Lists the names under a tile, skipping the tile itself, which GetComponentsInChildren
    /// returns first.
    /// </summary>
    static string[] Marks(string tile)
    {
        return Host.Find(tile).GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name).ToArray();
    }

    [Fact]
    public void TheBigMapShowsPresetSolvedQuestionAndSaveTilesThenTheWholePicture()
    {
        World.Boot();
        // Tile 1 is preset, so it stays black and not interactable. Solved tile 2 turns
        // transparent with no marks, saved tile 3 shows both marks and tile 4 shows only the
        // question mark.
        PlayerPrefs.SetInt("1901_2", 1);
        PlayerPrefs.SetInt("Save_1901_3", 1);
        OpenChapter(1);

        Assert.Equal(Color.black, Get<Image>("BigMapBtn1").color);
        Assert.False(Get<Button>("BigMapBtn1").interactable);
        Assert.Equal(0f, Get<Image>("BigMapBtn2").color.a);
        Assert.Empty(Marks("BigMapBtn2"));
        Assert.Equal(new[] { "QuestionMark", "SaveMark" }, Marks("BigMapBtn3"));
        Assert.Equal(new[] { "QuestionMark" }, Marks("BigMapBtn4"));
        Assert.Equal("bigMapAtlas 0,40 20x20", SpriteOf("BigMapBg"));

        // Solving tiles 3 and 4 completes the picture. Reopening writes 1901 as 1 and drops the
        // marks, and over three seconds the tiles and height lines fade out.
        PlayerPrefs.SetInt("1901_3", 1);
        PlayerPrefs.SetInt("1901_4", 1);
        Host.Tap("BackBtn");
        World.Seconds(1);
        OpenChapter(1);
        Assert.Equal(1, PlayerPrefs.GetInt("1901"));
        Assert.Empty(Marks("BigMapBtn3"));
        World.Seconds(3);
        Assert.Equal(0f, Get<Image>("BigMapBtn1").color.a);
        Assert.Equal(0f, Get<Image>("HeightLine1").color.a);

        // With the picture whole, tapping tile 1 then tile 4 leaves bigMapZoneNum at 4 and starts
        // the Game scene.
        Host.Tap("BigMapBtn1");
        Host.Tap("BigMapBtn4");
        PlayerLoop.Run(1);
        Assert.Equal(4, Singleton<DataBase>.GetInstance.bigMapZoneNum);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnlockingPaysCoinsWhenThereAreEnough()
    {
        World.Boot();
        // With 4 coins against a price of 5, the tap changes nothing: the coins stay, no _Unlock
        // key is written and the button stays white.
        PlayerPrefs.SetInt("Coin", 4);
        OpenChapter(1);
        Assert.Equal("num_5", Get<UnLockBtn>("BigMapUnLockBtn").numImg.sprite.name);

        Host.Tap("BigMapUnLockBtn");
        World.Seconds(2);
        Assert.Equal(4, PlayerPrefs.GetInt("Coin"));
        Assert.False(PlayerPrefs.HasKey("BigMapUnLockBtn_Unlock"));
        Assert.Equal(Color.white, Get<Image>("BigMapUnLockBtn").color);

        // With 6 coins the tap turns raycasts off at once. Two seconds later 6 - 5 leaves 1 coin,
        // the _Unlock key is 1 and the button has faded out.
        PlayerPrefs.SetInt("Coin", 6);
        Host.Tap("BigMapUnLockBtn");
        Assert.False(Get<Image>("BigMapUnLockBtn").raycastTarget);
        World.Seconds(2);
        Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("BigMapUnLockBtn_Unlock"));
        Assert.Equal(0f, Get<Image>("BigMapUnLockBtn").color.a);

        // UnLockBtn2 takes the last coin at once, then pushes the saved game data to GPGSMng's
        // cloud data and starts stage 1002.
        Host.Tap("UnLockBtn2");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        World.Seconds(0.5f);
        Assert.Equal(Singleton<DataBase>.GetInstance.GameDataToString(), Singleton<GPGSMng>.GetInstance.cloudData);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("1002", Singleton<DataBase>.GetInstance.curStage);
    }

    [Fact]
    public void PagesMoveByButtonsAndSwipesWithTheirBullets()
    {
        World.Boot();
        OpenChapter(1);
        Transform content = Get<ScrollRect>("StageScroll").content;

        // NextBtn scrolls to page 2 at offset -2160, switches the bullets, hides itself and
        // records the click in BigMapBtnClick.
        Host.Tap("NextBtn");
        World.Seconds(2);
        Assert.Equal(-2160f, content.localPosition.x, 1);
        Assert.True(Get<Toggle>("Bullet2").isOn);
        Assert.False(Get<Toggle>("Bullet1").isOn);
        Assert.Null(Host.Find("NextBtn"));
        Assert.Equal(1, PlayerPrefs.GetInt("BigMapBtnClick"));

        Host.Tap("PrevBtn");
        World.Seconds(2);
        Assert.Equal(0f, content.localPosition.x, 1);
        Assert.True(Get<Toggle>("Bullet1").isOn);

        // Both drags end on page 2: the first moves there from page 1, and the second starts there
        // and stays.
        Host.Drag("StageScroll", 100, 640);
        World.Seconds(2);
        Assert.Equal(-2160f, content.localPosition.x, 1);
        Assert.Equal(1, Get<UnityEngine.UI.Extensions.ScrollViewOption>("StageScroll").CurrentPage);

        Host.Drag("StageScroll", 440, 640);
        World.Seconds(2);
        Assert.Equal(-2160f, content.localPosition.x, 1);
        Assert.True(Get<Toggle>("Bullet2").isOn);

        var pages = Get<UnityEngine.UI.Extensions.ScrollViewOption>("StageScroll");
        // PreviousScreen still turns back with PrevButton cleared, and returning to page 1 brings
        // NextBtn back.
        pages.PrevButton = null;
        pages.PreviousScreen();
        World.Seconds(2);
        Assert.Equal(0f, content.localPosition.x, 1);
        Assert.NotNull(Host.Find("NextBtn"));
    }

    [Fact]
    public void TheStartPageFollowsBigMapZoneNumAndPagesCanBeAddedAndRemoved()
    {
        DataBase dataBase = World.Boot();
        // bigMapZoneNum 3 makes the scroll open on page index 1 at -2160.
        dataBase.bigMapZoneNum = 3;
        OpenChapter(1);
        var pages = Get<UnityEngine.UI.Extensions.ScrollViewOption>("StageScroll");
        Transform content = pages.GetComponent<ScrollRect>().content;
        Assert.Equal(1, pages.CurrentPage);
        Assert.Equal(-2160f, content.localPosition.x);
        Assert.True(Get<Toggle>("Bullet2").isOn);

        var page = new GameObject("Page3");
        // AddChild places the new page at 4320, two steps of 2160 from the first, without moving
        // the view.
        pages.AddChild(page);
        Assert.Equal(3, content.childCount);
        Assert.Equal(4320f, page.transform.localPosition.x);
        Assert.Equal(-2160f, content.localPosition.x, 1);
        pages.NextScreen();
        World.Seconds(2);
        Assert.Equal(2, pages.CurrentPage);

        // Removing index 2 while on it hands back the same object and falls back to index 1 at
        // -2160.
        pages.RemoveChild(2, out GameObject removed);
        Assert.Same(page, removed);
        Assert.Equal(1, pages.CurrentPage);
        Assert.Equal(-2160f, content.localPosition.x, 1);

        pages.PreviousScreen();
        World.Seconds(2);
        // Whatever page PreviousScreen leaves, re-enabling the scroll returns to index 1, the
        // start page that bigMapZoneNum chose.
        pages.gameObject.SetActive(false);
        pages.gameObject.SetActive(true);
        Assert.Equal(1, pages.CurrentPage);
        Assert.Equal(-2160f, content.localPosition.x, 1);
    }

    /// <summary>Writes the keys that play writes for the map's first chapters: each stage, each
    /// big-map tile but the preset one, and each chapter's unlock.</summary>
    static void FinishChapters(int map, int count)
    {
        // For map 1, chapter 2, the loops write 1009 to 1016, 1902_2 to 1902_4 and 1_Ch2. Stage
        // numbers run on at eight per chapter, padded to three digits.
        for (int chapter = 1; chapter <= count; chapter++)
        {
            for (int stage = 1; stage <= 8; stage++) PlayerPrefs.SetInt(map + ((chapter - 1) * 8 + stage).ToString("000"), 1);
            for (int tile = 2; tile <= 4; tile++) PlayerPrefs.SetInt(map + "9" + chapter.ToString("00") + "_" + tile, 1);
            PlayerPrefs.SetInt(map + "_Ch" + chapter, 1);
        }
    }

    [Fact]
    public void AchievementsAtFiveAndTenChaptersAndTheMapClearEventOnce()
    {
        World.Boot();
        // Five finished island chapters give only the island half achievement and no clear panel.
        FinishChapters(1, 5);
        World.List();
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_ISLAND_HALF" }, Singleton<GPGSMng>.GetInstance.achievements);
        Assert.Null(Host.Find("GameClearPanel"));

        Singleton<GPGSMng>.GetInstance.achievements.Clear();
        Singleton<DataBase>.GetInstance.stagePanelOn = true;
        // Ten finished jungle chapters give both jungle achievements in that order. The clear box
        // shows at once, while Complete and the clear animation appear only after 2.5 seconds.
        FinishChapters(2, 10);
        World.List(DataBase.MAPLIST.JUNGLE);
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_JUNGLE_HALF", "YOUR_ACHIEVEMENT_ID_JUNGLE_ALL" }, Singleton<GPGSMng>.GetInstance.achievements);
        Assert.Equal("jungleClearBox", SpriteOf("ClearBox"));
        Assert.NotNull(Host.Find("JunglePanel"));
        Assert.Null(Host.Find("Complete"));
        World.Seconds(2.5f);
        Assert.NotNull(Host.Find("Complete"));
        Assert.NotNull(Host.Find("JungleClearAni"));

        // Back closes the clear panel, and listing the jungle again does not bring it back.
        Host.Back();
        World.Seconds(1);
        Assert.Null(Host.Find("GameClearPanel"));
        World.List(DataBase.MAPLIST.JUNGLE);
        Assert.Null(Host.Find("GameClearPanel"));
    }

    [Fact]
    public void AThirtyWideChapterShowsItsBadgeAndItsStageOpensAThirtyBoard()
    {
        World.Boot();
        // Chapter 9 carries the 30x30 badge, and after three frames its first stage has built a
        // 30-wide board with 30 labels per axis.
        PlayerPrefs.SetInt("1_Ch9", 1);
        OpenChapter(9);
        Assert.Equal("size30x30", SpriteOf("PuzzleSize"));

        Host.Tap("StageBtn1");
        PlayerLoop.Run(3);
        LineSetting lines = Object.FindObjectOfType<LineSetting>();
        Assert.Equal(30, lines.gameManager.width);
        Assert.Equal(30, lines.xTextObjSet.Length);
        Assert.Equal(30, lines.yTextObjSet.Length);
    }

    [Fact]
    public void TheRatePopupShowsAtThirtyClearsWithRateAndNextTime()
    {
        World.Boot();
        // At 30 clears the list shows the rate popup and bumps ClearCount to 31. NextTimeBtn
        // closes the popup and clears the popup delegate.
        PlayerPrefs.SetInt("ClearCount", 30);
        World.List();
        Assert.NotNull(Host.Find("RatePopup"));
        Assert.Equal(31, PlayerPrefs.GetInt("ClearCount"));
        Assert.Equal("rateBtn_EN", SpriteOf("RateBtn"));

        Host.Tap("NextTimeBtn");
        World.Seconds(1);
        Assert.Null(Host.Find("RatePopup"));
        Assert.Null(Singleton<DataBase>.GetInstance.pupUpDelegate);

        // At 251 clears the popup shows again. RateBtn writes RatePopupOn and opens the store
        // page, after which a count of 30 no longer brings it up.
        PlayerPrefs.SetInt("ClearCount", 251);
        World.List();
        Host.Tap("RateBtn");
        World.Seconds(1);
        Assert.Null(Host.Find("RatePopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("RatePopupOn"));
        Assert.StartsWith("https://play.google.com/", Application.openedURL);

        PlayerPrefs.SetInt("ClearCount", 30);
        World.List();
        Assert.Null(Host.Find("RatePopup"));
    }

    [Fact]
    public void BackClosesTheOpenPopupElseLeavesTheStagePanelElseGoesToMain()
    {
        DataBase dataBase = World.Boot();
        // Set so the test can see leaving the stage panel reset it to 0.
        dataBase.bigMapZoneNum = 2;
        OpenChapter(1);
        Host.Tap("ShopBtn");
        World.Seconds(1);

        // Each back press closes one layer: the shop first, then the stage panel back to the
        // island list, then the scene goes to Main.
        Host.Back();
        World.Seconds(1);
        Assert.Null(Host.Find("InAppShop"));
        Assert.NotNull(Host.Find("StagePanel"));

        Host.Back();
        World.Seconds(1);
        Assert.False(dataBase.stagePanelOn);
        Assert.Equal(0, dataBase.bigMapZoneNum);
        Assert.NotNull(Host.Find("IslandPanel"));
        Assert.Null(Host.Find("StagePanel"));

        Host.Back();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheShopOpensClosesAndAsksTheStore()
    {
        World.Boot();
        World.List();

        Host.Tap("ShopBtn");
        World.Seconds(1);
        Assert.Equal(Vector3.one, Host.Find("ShopBg").transform.localScale);
        Host.Tap("Coin40Btn");
        Host.Tap("Coin350Btn");
        // Without payment the store refuses both packs, logging each under [store], and the coins
        // stay at the starting amount.
        Assert.Equal(new[] { "[store] Coin1 refused: not paid", "[store] Coin3 refused: not paid" }, Debug.lines.FindAll(l => l.StartsWith("[store]")));
        Assert.Equal(DataBase.startCoin, PlayerPrefs.GetInt("Coin"));

        Host.Tap("ShopCloseBtn");
        World.Seconds(1);
        Assert.Null(Host.Find("InAppShop"));
    }
}
