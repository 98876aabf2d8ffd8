// The host: plays Unity's part for the game's scripts on the stand-in engine and no more. It builds
// each scene from code as the editor would have laid it out (under an inactive root, every field set
// and every button wired, then the root activated), with blank placeholder art, and prints what the
// screen shows. The scene builders are public for the tests.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Host
{
    /// <summary>The Game scene's controller type is the pen (--pen).</summary>
    public static bool penMode;

    static readonly string[] mapNames = { "Island", "Jungle", "SouthPole" };

    /// <summary>Creates the managers, has scenes built as they load and runs a frame, so DataBase
    /// has loaded its table.</summary>
    public static void Boot()
    {
        // Managers are built before the sceneLoaded hook and before any scene, so DataBase and the
        // others already exist when a scene's scripts look them up.
        BuildManagers();
        // Each loaded scene is built by name right after it loads; a name other than List, Main or
        // Game builds nothing.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        PlayerLoop.Run(1);
    }

    static void Build(string sceneName)
    {
        if (sceneName == "List") BuildList();
        else if (sceneName == "Main") BuildMain();
        else if (sceneName == "Game") BuildGame();
    }

    /// <summary>DataBase with blank atlases of the sizes imgInfo.xml gives, SoundManager, GPGSMng and
    /// Purchaser, each kept across loads.</summary>
    public static void BuildManagers()
    {
        // The table is read from Resources/Xml beside the running program and is only scanned for
        // the two atlas sizes below.
        string table = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Xml", "imgInfo.xml"));
        // Root leaves each manager's object inactive, so every field below is set before the
        // object is switched on at the end.
        DataBase dataBase = Root("DataBase").gameObject.AddComponent<DataBase>();
        dataBase.normalMapAtlas = Atlas(table, "normalMapAtlas");
        dataBase.bigMapAtlas = Atlas(table, "bigMapAtlas");

        SoundManager sound = Root("SoundManager").gameObject.AddComponent<SoundManager>();
        sound.bgmSource = Add<AudioSource>("Music", sound.transform);
        sound.eftSource = Add<AudioSource>("Effects", sound.transform);
        sound.bgm_List_Island = new AudioClip { name = "bgm_List_Island" };
        sound.bgm_List_Jungle = new AudioClip { name = "bgm_List_Jungle" };
        sound.bgm_List_Southpole = new AudioClip { name = "bgm_List_Southpole" };
        sound.eft_BtnClick = new AudioClip { name = "eft_BtnClick" };
        sound.eft_PageMove = new AudioClip { name = "eft_PageMove" };
        sound.eft_GetCoin1 = new AudioClip { name = "eft_GetCoin1" };

        GPGSMng gpgs = Root("GPGSMng").gameObject.AddComponent<GPGSMng>();
        Purchaser purchaser = Root("Purchaser").gameObject.AddComponent<Purchaser>();
        // Switching the four roots on only now means each manager starts with its sources, clips
        // and atlases already assigned.
        foreach (Component manager in new Component[] { dataBase, sound, gpgs, purchaser })
        {
            manager.gameObject.SetActive(true);
        }
    }

    static Texture2D Atlas(string table, string name)
    {
        // Looks for the atlas name followed by "W x H": a table line reading "bigMapAtlas 512 x
        // 256" gives a 512 by 256 texture. When the name is absent the groups are empty and
        // int.Parse throws a FormatException.
        Match size = Regex.Match(table, name + @" (\d+) x (\d+)");
        // GameManager.Awake reads each stage picture out of these textures with GetPixel, counting
        // rows up from atlas.height.
        return new Texture2D(int.Parse(size.Groups[1].Value), int.Parse(size.Groups[2].Value)) { name = name };
    }

    public static ListManager BuildList()
    {
        Transform root = Root("List");
        // Prefabs holds templates; since it is inactive, Print stops at it and Find skips
        // everything under it.
        Transform prefabs = Obj("Prefabs", root).transform;
        prefabs.gameObject.SetActive(false);
        DataBase dataBase = Singleton<DataBase>.GetInstance;

        ListManager list = Add<ListManager>("ListManager", root);
        list.eventSystem = Add<EventSystem>("EventSystem", root);
        // The coin view is built first because every unlock button below is handed its coinPos.
        CoinView coinView = BuildCoinView(root);

        list.listPanel = Obj("ListPanel", root);
        list.isLandPanel = Obj("IslandPanel", list.listPanel.transform);
        list.junglePanel = Obj("JunglePanel", list.listPanel.transform);
        list.southPolePanel = Obj("SouthPolePanel", list.listPanel.transform);
        GameObject[] panels = { list.isLandPanel, list.junglePanel, list.southPolePanel };
        // One growing array of chapter art per map, indexed map - 1 like panels and mapNames.
        var art = new[] { new GameObject[0], new GameObject[0], new GameObject[0] };
        // Only big-map entries make chapter buttons, taken in key order so buttons and art keep
        // the same order.
        foreach (string bigMapKey in dataBase.mapData.Keys.Where(k => dataBase.mapData[k].bigMap).OrderBy(k => k))
        {
            // The key's first character is the map digit, which must be 1 to 3 to index mapNames
            // and panels, and its text from index 2 on is the chapter: a key starting with 2 whose
            // tail is 3 gives map 2, chapter 3 and the name JungleChapter3.
            int map = bigMapKey[0] - '0', chapter = int.Parse(bigMapKey.Substring(2));
            string name = mapNames[map - 1] + "Chapter" + chapter;
            Button button = Btn(name, panels[map - 1].transform, null);
            GoChapterBtn chapterBtn = button.gameObject.AddComponent<GoChapterBtn>();
            // The listener is added here rather than through Btn because the handler belongs to
            // the GoChapterBtn that only now exists on the button.
            button.onClick.AddListener(chapterBtn.OnClick);
            chapterBtn.listManager = list;
            chapterBtn.maplist = (DataBase.MAPLIST)map;
            chapterBtn.chapterNum = chapter;
            // The chapter's stages are the same map's non-big-map keys in order, eight per
            // chapter: chapter 3 skips the first 16 and takes the next 8, and a chapter past the
            // end gets fewer or none.
            chapterBtn.stageKey = dataBase.mapData.Keys.Where(k => k[0] == bigMapKey[0] && !dataBase.mapData[k].bigMap).OrderBy(k => k).Skip((chapter - 1) * 8).Take(8).ToArray();
            chapterBtn.bigMapKey = bigMapKey;
            chapterBtn.myObjImage = button.image;
            // MaxNum always shows num_9; Num starts with no sprite.
            chapterBtn.maxNumObjImage = Img("MaxNum", button.transform, "num_9");
            chapterBtn.numObjImage = Img("Num", button.transform, null);
            chapterBtn.unLockSpr = Spr("chapterOpen");
            chapterBtn.lockSpr = Spr("chapterLock");
            // num_0 to num_9, so a digit indexes its own sprite.
            chapterBtn.numSpr = Sprs("num_", 10);
            // Only each map's first chapter gets the first-touch hand, and it starts hidden.
            if (chapter == 1)
            {
                chapterBtn.firstTouchImg = Img("FirstTouch", button.transform, "firstTouchHand").gameObject;
                chapterBtn.firstTouchImg.SetActive(false);
            }
            // The art goes under the inactive Prefabs, appended in the same order as the chapter
            // buttons.
            art[map - 1] = art[map - 1].Append(Img(name + "Art", prefabs, name + "Art").gameObject).ToArray();
        }
        list.islandChapterObjSet = art[0];
        list.jungleChapterObjSet = art[1];
        list.southPoleChapterObjSet = art[2];
        // All three map panels start hidden, once their buttons are in place.
        foreach (GameObject panel in panels) panel.SetActive(false);

        list.stagePanel = Obj("StagePanel", root);
        Transform stage = list.stagePanel.transform;
        Btn("BackBtn", stage, list.backBtnClick);
        list.puzzleSizeImg = Img("PuzzleSize", stage, null);
        list.x5SizeImg = Img("X5", stage, "x5");
        list.size5x5Img = Spr("size5x5");
        list.size10x10Img = Spr("size10x10");
        list.size15x15Img = Spr("size15x15");
        list.size20x20Img = Spr("size20x20");
        list.size30x30Img = Spr("size30x30");
        list.ChapterObj = (RectTransform)Obj("ChapterObj", stage).transform;
        list.chapterNameTxt = Add<Text>("ChapterName", stage);

        ScrollRect scroll = Add<ScrollRect>("StageScroll", stage);
        scroll.transform.localPosition = new Vector3(360, 640, 0);
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(720, 900);
        // Content gets the viewport's own 720 by 900 size.
        scroll.content = (RectTransform)Obj("Content", scroll.transform).transform;
        scroll.content.sizeDelta = new Vector2(720, 900);
        ScrollViewOption pages = scroll.gameObject.AddComponent<ScrollViewOption>();
        list.stageScrollView = pages;
        list.normalStagePanel = Obj("NormalStagePanel", scroll.content);
        list.bigmapStagePanel = Obj("BigMapStagePanel", scroll.content);
        pages.Pagination = Obj("Pagination", stage);
        // Two bullets under Pagination, one for each of the two panels placed under Content.
        Add<Toggle>("Bullet1", pages.Pagination.transform);
        Add<Toggle>("Bullet2", pages.Pagination.transform);
        pages.NextButton = Btn("NextBtn", stage, null).gameObject;
        // The next button starts at x = -57, equal to minPos, with maxPos 20 units to the right.
        pages.NextButton.transform.localPosition = new Vector3(-57, 0, 0);
        StageModeChangeBtn modeBtn = pages.NextButton.AddComponent<StageModeChangeBtn>();
        modeBtn.maxPos = -37;
        modeBtn.minPos = -57;
        pages.PrevButton = Btn("PrevBtn", stage, null).gameObject;

        // Eight stage buttons, as many as stageKey holds for one chapter.
        list.stageBtnSet = new StageBtn[8];
        for (int i = 0; i < 8; i++)
        {
            Button button = Btn("StageBtn" + (i + 1), list.normalStagePanel.transform, null);
            StageBtn stageBtn = button.gameObject.AddComponent<StageBtn>();
            button.onClick.AddListener(stageBtn.OnClick);
            stageBtn.listManager = list;
            stageBtn.btnImg = button.image;
            stageBtn.nameBoard = Obj("NameBoard", button.transform);
            stageBtn.imageName = Add<Text>("Name", stageBtn.nameBoard.transform);
            stageBtn.saveImg = Img("SaveMark", button.transform, "saveMark");
            stageBtn.clrImg = Img("Clear", button.transform, null);
            // Each stage button owns an unlock button keyed UnLockBtn1 to UnLockBtn8, not a
            // big-map one, linked back to that stage button.
            UnLock("UnLockBtn" + (i + 1), button.transform, false, stageBtn, coinView.coinPos);
            list.stageBtnSet[i] = stageBtn;
        }

        BigMapStageSetting bigMap = list.bigmapStagePanel.AddComponent<BigMapStageSetting>();
        list.bigMapStageSetting = bigMap;
        bigMap.listManager = list;
        bigMap.bigMapBgImg = Img("BigMapBg", bigMap.transform, null);
        bigMap.mapName = Add<Text>("BigMapName", bigMap.transform);
        bigMap.bigMapBtnSet = new GameObject[4];
        for (int n = 1; n <= 4; n++)
        {
            // A for loop shares one variable across iterations, so each lambda captures its own
            // copy; capturing n would make every button call OnClick(5).
            int zone = n;
            bigMap.bigMapBtnSet[n - 1] = Btn("BigMapBtn" + n, bigMap.transform, () => bigMap.OnClick(zone)).gameObject;
        }
        bigMap.heightLineSet = new[] { Img("HeightLine1", bigMap.transform, "line").rectTransform };
        bigMap.widthLineSet = new[] { Img("WidthLine1", bigMap.transform, "line").rectTransform };
        bigMap.questionMarkObj = Img("QuestionMark", prefabs, "questionMark").gameObject;
        bigMap.saveMarkObj = Img("SaveMark", prefabs, "saveMark").gameObject;
        // The big-map panel has a single unlock button with bigMapObj true and no stage button.
        UnLock("BigMapUnLockBtn", bigMap.transform, true, null, coinView.coinPos);

        list.gameClearPanel = Obj("GameClearPanel", root);
        Transform clear = list.gameClearPanel.transform;
        list.clearBoxImg = Img("ClearBox", clear, null);
        list.islandClearBoxSpr = Spr("islandClearBox");
        list.jungleClearBoxSpr = Spr("jungleClearBox");
        list.southpoleClearBoxSpr = Spr("southpoleClearBox");
        // Hidden switches the object off and returns it as the GameObject these fields expect.
        list.completeObj = Hidden(Img("Complete", clear, "complete"));
        list.islandClearAniObj = Hidden(Img("IslandClearAni", clear, "islandClearAni"));
        list.jungleClearAniObj = Hidden(Img("JungleClearAni", clear, "jungleClearAni"));
        list.southpoleClearAniObj = Hidden(Img("SouthPoleClearAni", clear, "southpoleClearAni"));
        list.gameClearPanel.SetActive(false);
        list.fadeInObj = Hidden(Img("FadeIn", root, "fadeIn"));

        RatePopUP rate = Add<RatePopUP>("RatePopup", root);
        // The popup's own object, so hiding rateObj hides the whole popup.
        rate.rateObj = rate.gameObject;
        rate.rateBtn = Btn("RateBtn", rate.transform, null);
        rate.nextTimeBtn = Btn("NextTimeBtn", rate.transform, null);
        rate.textImg = Img("RateText", rate.transform, null);
        // Each set holds EN, JA and KR in that order, so one index picks matching sprites from all
        // three.
        rate.rateBtnSprSet = Sprs("rateBtn_", "EN", "JA", "KR");
        rate.nextTimeBtnSprSet = Sprs("nextTimeBtn_", "EN", "JA", "KR");
        rate.textImgSprSet = Sprs("rateText_", "EN", "JA", "KR");
        list.ratePupupObj = Hidden(rate);

        // Turning the root on last starts every component of the scene together, each with its
        // references already set.
        root.gameObject.SetActive(true);
        return list;
    }

    /// <summary>
    /// Builds an unlock button whose key is its own object name and whose coin target is coin;
    /// stageBtn is null for the big-map one.
    /// </summary>
    static void UnLock(string name, Transform parent, bool bigMap, StageBtn stageBtn, RectTransform coin)
    {
        Button button = Btn(name, parent, null);
        UnLockBtn unLock = button.gameObject.AddComponent<UnLockBtn>();
        button.onClick.AddListener(unLock.OnClick);
        unLock.coinObj = coin;
        unLock.numImg = Img("Num", button.transform, null);
        unLock.num = Sprs("num_", 10);
        // The key equals the object name, the same name Tap and Find use.
        unLock.key = name;
        unLock.bigMapObj = bigMap;
        unLock.stageBtn = stageBtn;
    }

    /// <summary>The coin view with its no-ads button, and the shop with the button that opens it.</summary>
    static CoinView BuildCoinView(Transform root)
    {
        CoinView coinView = Add<CoinView>("CoinView", root);
        coinView.coinPos = Img("CoinPos", coinView.transform, "coin").rectTransform;
        // The coin icon sits at (600, 1200); unlock buttons get this transform as their coin
        // target.
        coinView.coinPos.localPosition = new Vector3(600, 1200, 0);
        // Four digit images, thousands down to ones, drawn from num_0 to num_9.
        coinView.num1000Img = Img("Num1000", coinView.transform, null);
        coinView.num100Img = Img("Num100", coinView.transform, null);
        coinView.num10Img = Img("Num10", coinView.transform, null);
        coinView.num1Img = Img("Num1", coinView.transform, null);
        coinView.num = Sprs("num_", 10);
        coinView.inAppShopOnBtn = Btn("NoAdBtn", coinView.transform, null);

        InAppShop shop = Add<InAppShop>("InAppShop", root);
        shop.shopBgImg = Img("ShopBg", shop.transform, "shopBg").rectTransform;
        // The three purchase buttons' rect transforms, in 40, 120, 350 order.
        shop.myObj = new[]
        {
            Btn("Coin40Btn", shop.shopBgImg, shop.Coin40Get).image.rectTransform,
            Btn("Coin120Btn", shop.shopBgImg, shop.Coin120Get).image.rectTransform,
            Btn("Coin350Btn", shop.shopBgImg, shop.Coin350Get).image.rectTransform,
        };
        Btn("RewardAdBtn", shop.shopBgImg, shop.RewardAdOn);
        Btn("ShopCloseBtn", shop.shopBgImg, shop.ClosePanel);
        // The shop starts hidden; ShopBtn, placed under the scene root rather than the coin view,
        // shows it again.
        coinView.inAppShop = Hidden(shop);
        Btn("ShopBtn", root, () => shop.gameObject.SetActive(true));
        return coinView;
    }

    public static void BuildMain()
    {
        Transform root = Root("Main");
        Add<EventSystem>("EventSystem", root);

        CharactorAni charactor = Add<CharactorAni>("Charactor", root);
        // The Image goes on the same object as the animation script that swaps its sprite.
        charactor.charactorImg = charactor.gameObject.AddComponent<Image>();
        charactor.charactorAniSprSet = Sprs("charactor_", 4);
        charactor.charactorSpinNeckSpr = Spr("charactorSpinNeck");
        charactor.charactorIdleAni = Spr("charactorIdle");
        charactor.charactorMapIdleAni = Spr("charactorMapIdle");
        Btn("MapOpenBtn", root, charactor.StartMapOpenAni);
        Btn("MapCloseBtn", root, charactor.StartMapCloseAni);
        Btn("MapChangeBtn", root, charactor.MapChangeAni);

        GullAnimation gull = Add<GullAnimation>("Gull", root);
        gull.aniImage = gull.gameObject.AddComponent<Image>();
        gull.aniSpr = Sprs("gull_", 3);

        Image helicopter = Img("Helicopter", root, "helicopter");
        // The helicopter image starts disabled, so PrintScreen skips it until something enables
        // it.
        helicopter.enabled = false;
        helicopter.gameObject.AddComponent<Animator>();
        helicopter.gameObject.AddComponent<HelicopterAnimation>();

        ExitPanel exit = Add<ExitPanel>("ExitPanel", root);
        Btn("ExitCloseBtn", exit.transform, exit.ClosePanel);
        Btn("ExitBtn", exit.transform, exit.ExitGame);
        Btn("ExitOpenBtn", root, () => exit.gameObject.SetActive(true));
        // The exit panel starts hidden; ExitOpenBtn shows it.
        Hidden(exit);

        // Main gets the same coin view and shop as List.
        BuildCoinView(root);
        root.gameObject.SetActive(true);
    }

    /// <summary>The board is 5 units wide around the world's origin: GameParent is its bottom-left
    /// corner and GamePanel its centre, scaled 5. The pen lives in screen pixels.</summary>
    public static GameManager BuildGame()
    {
        Transform root = Root("Game");
        Transform prefabs = Obj("Prefabs", root).transform;
        prefabs.gameObject.SetActive(false);

        GameManager game = Add<GameManager>("GameManager", root);
        LineSetting lines = Add<LineSetting>("LineSetting", root);
        // GameManager and LineSetting are linked both ways before either starts.
        game.lineSetting = lines;
        lines.gameManager = game;
        // Set before the root is switched on, so GameManager's first Update already runs in pen
        // mode.
        if (penMode) game.controllerType = GameManager.CONTROLLERTYPE.PEN;

        lines.gameParent = Obj("GameParent", root);
        // GameParent at (-2.5, -2.5) and GamePanel at (2.5, 2.5) under it put the panel's centre
        // on the world origin, and its scale 5 makes it span -2.5 to 2.5.
        lines.gameParent.transform.localPosition = new Vector3(-2.5f, -2.5f, 0);
        lines.gamePanel = Obj("GamePanel", lines.gameParent.transform);
        lines.gamePanel.transform.localPosition = new Vector3(2.5f, 2.5f, 0);
        lines.gamePanel.transform.localScale = new Vector3(5, 5, 1);
        // Tiles go under GameBoard in a unit square, so a 10-wide stage has cells 0.5 world units
        // wide.
        lines.gameBoard = Obj("GameBoard", lines.gamePanel.transform);
        lines.line = SpriteObj("Line", prefabs, "line").gameObject;
        lines.xTextObj = Clue("XText", prefabs);
        lines.yTextObj = Clue("YText", prefabs);
        lines.textLineObj = SpriteObj("TextLine", prefabs, null).gameObject;
        // marker_5 up to marker_25.
        lines.numSpr = Sprs("marker_", "5", "10", "15", "20", "25");
        lines.selectLineSpr = Spr("clueSelected");
        lines.nonSelectLineSpr = Spr("clue");
        lines.midColor = new Color(0.5f, 0.5f, 0.5f);
        lines.xTextSet = Obj("XTextSet", Obj("XTextAnchor", root).transform);
        // The clue anchors sit 2.8 units above and left of the origin, 0.3 beyond the board's
        // edges at 2.5.
        lines.xTextSet.transform.parent.localPosition = new Vector3(0, 2.8f, 0);
        lines.yTextSet = Obj("YTextSet", Obj("YTextAnchor", root).transform);
        lines.yTextSet.transform.parent.localPosition = new Vector3(-2.8f, 0, 0);

        // The tile template has no sprite; GameManager.Start clones it per cell and TileMark gives
        // each clone its fill or cross sprite.
        game.tilePrefab = SpriteObj("Tile", prefabs, null);
        game.fillSpr = Spr("fill");
        game.checkSpr = Spr("cross");
        // The cursor lives under GameBoard, so it moves and scales with the board when zoomed.
        game.padCursor = SpriteObj("PadCursor", lines.gameBoard.transform, "cursor").transform;
        game.miniMapViewObj = Img("MiniMapView", Obj("MiniMap", root).transform, "miniMapView").transform;
        // Template for the heart TileMark clones onto a tile filled where the picture has none.
        game.lostHeartPrefab = SpriteObj("LostHeart", prefabs, "heart").gameObject.AddComponent<LostHeartAni>();
        game.lostHeartPrefab.myImg = game.lostHeartPrefab.GetComponent<SpriteRenderer>();
        game.lostHeartPrefab.mysprSet = Sprs("heart_", 2);

        GameUImanager ui = Add<GameUImanager>("GameUImanager", root);
        ui.gameManager = game;
        ui.padObj = Obj("Pad", root);
        string[] directions = { "Up", "Down", "Left", "Right" };
        // d runs 1 to 4 to match DIRECTION, whose NONE is 0: d = 3 makes PadLeft with
        // DIRECTION.LEFT from directions[2].
        for (int d = 1; d <= 4; d++)
        {
            Image image = Img("Pad" + directions[d - 1], ui.padObj.transform, "padOff_" + directions[d - 1]);
            PadController pad = image.gameObject.AddComponent<PadController>();
            pad.myImage = image;
            pad.gameManager = game;
            pad.dir = (GameManager.DIRECTION)d;
            // Every pad gets all four sprites in UP, DOWN, LEFT, RIGHT order, so index dir - 1
            // picks its own.
            pad.touchOnSprSet = Sprs("padOn_", directions);
            pad.touchOffSprSet = Sprs("padOff_", directions);
        }
        // FillBtn fills and CrossBtn crosses; both are plain images with PadTouch, so Tap reaches
        // them by pointer down and up.
        ui.fillBtnImg = FillButton("FillBtn", root, game, ui, true);
        ui.crossBtnImg = FillButton("CrossBtn", root, game, ui, false);
        ui.fillOnSpr = Spr("fillOn");
        ui.fillOffSpr = Spr("fillOff");
        ui.crossOnSpr = Spr("crossOn");
        ui.crossOffSpr = Spr("crossOff");

        Image pen = Img("Pen", root, "pen");
        // The pen starts at the screen centre in pixels, for example (360, 640) on a 720 by 1280
        // screen, unlike the board's world units.
        pen.transform.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        pen.gameObject.AddComponent<PenDrag>().gameManager = game;
        PenMove penMove = Img("PenHandle", pen.transform, "penHandle").gameObject.AddComponent<PenMove>();
        // The handle hangs 80 pixels below the pen, as the pen's child.
        penMove.transform.localPosition = new Vector3(0, -80, 0);
        penMove.gameManager = game;
        penMove.penObj = pen.gameObject;
        penMove.minPos = Obj("PenMin", root).transform;
        // PenMin and PenMax sit on the board's corners, (-2.5, -2.5) and (2.5, 2.5) in world
        // units.
        penMove.minPos.localPosition = new Vector3(-2.5f, -2.5f, 0);
        penMove.maxPos = Obj("PenMax", root).transform;
        penMove.maxPos.localPosition = new Vector3(2.5f, 2.5f, 0);
        // GameManager.Update turns this screen position into a world point with Camera.main to
        // find the cell under the pen.
        game.pen = pen.transform;
        ui.penObj = pen.gameObject;

        // Zoom in sets map size 2 and zoom out 1, each followed by LineSizeSetting.
        Btn("ZoomInBtn", root, () => { lines.SetMapSize(2f); lines.LineSizeSetting(); });
        Btn("ZoomOutBtn", root, () => { lines.SetMapSize(1f); lines.LineSizeSetting(); });
        Btn("RowClueBtn", root, lines.YTextSetPosChangeStart);
        Btn("ColumnClueBtn", root, lines.XTextSetPosChangeStart);
        BuildCoinView(root);

        root.gameObject.SetActive(true);
        return game;
    }

    static GameObject Clue(string name, Transform parent)
    {
        // A clue template is a TextMesh with a Highlight child showing the clue sprite.
        TextMesh clue = Add<TextMesh>(name, parent);
        SpriteObj("Highlight", clue.transform, "clue");
        return clue.gameObject;
    }

    static Image FillButton(string name, Transform parent, GameManager game, GameUImanager ui, bool fill)
    {
        Image image = Img(name, parent, null);
        PadTouch touch = image.gameObject.AddComponent<PadTouch>();
        touch.gameManager = game;
        touch.gameUIManager = ui;
        touch.tileFillMode = fill;
        return image;
    }

    /// <summary>Clicks the object's Button while it is interactable; without a Button, a pointer
    /// down and up.</summary>
    public static void Tap(string name)
    {
        // Program checks Find before calling, since an unknown name leaves go null.
        GameObject go = Find(name);
        Button button = go.GetComponent<Button>();
        if (button == null)
        {
            Press(go);
            Release(go);
        }
        else if (button.interactable)
        {
            button.onClick.Invoke();
        }
    }

    public static void Down(string name)
    {
        Press(Find(name));
    }

    public static void Up(string name)
    {
        Release(Find(name));
    }

    static void Press(GameObject go)
    {
        // The press lands on the object's own position with the pointer held.
        PointerEventData pointer = Pointer(go.transform.position, true);
        foreach (IPointerDownHandler handler in go.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(pointer);
    }

    /// <summary>Lifts the pointer; an object that the press took away hears nothing.</summary>
    static void Release(GameObject go)
    {
        // Input is set to a lifted pointer before the null check, at the last pointer position,
        // even when the object is gone.
        PointerEventData pointer = Pointer(Input.mousePosition, false);
        // Unity's == also reports a destroyed object as null.
        if (go == null) return;
        foreach (IPointerUpHandler handler in go.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(pointer);
    }

    /// <summary>Presses on the object, drags to the screen point (x, y) over ten frames, then
    /// ends the drag and lifts.</summary>
    public static void Drag(string name, float x, float y)
    {
        GameObject go = Find(name);
        Vector3 from = go.transform.position, to = new Vector3(x, y, 0);
        Press(go);
        foreach (IBeginDragHandler handler in go.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(Pointer(from, true));
        for (int step = 1; step <= 10; step++)
        {
            // Step s is s / 10 of the way: from (0, 0) to (100, 50), step 3 is at (30, 15) and
            // step 10 exactly on the target.
            PointerEventData pointer = Pointer(from + (to - from) * (step / 10f), true);
            foreach (IDragHandler handler in go.GetComponents<IDragHandler>()) handler.OnDrag(pointer);
            // One frame per step, so per-frame code such as GameManager.Update sees every
            // position.
            PlayerLoop.Run(1);
        }
        // The drag ends on the target; Release then lifts at that same point, which Pointer left
        // in Input.mousePosition.
        foreach (IEndDragHandler handler in go.GetComponents<IEndDragHandler>()) handler.OnEndDrag(Pointer(to, true));
        Release(go);
    }

    /// <summary>Holds the Android back key for one frame.</summary>
    public static void Back()
    {
        // Escape is the key Unity reports for the Android back button.
        Input.keysDown.Add(KeyCode.Escape);
        PlayerLoop.Run(1);
    }

    static PointerEventData Pointer(Vector3 position, bool held)
    {
        // Input mirrors the event, so scripts that poll Input see the same pointer: one touch
        // while held, none once lifted.
        Input.mousePosition = position;
        Input.mouseHeld = held;
        Input.touchCount = held ? 1 : 0;
        return new PointerEventData(null) { position = position };
    }

    /// <summary>Prints the active scene and every active object that shows a sprite, a text or a
    /// colour, with its path; what is scaled to nothing shows nothing.</summary>
    public static void PrintScreen(TextWriter output)
    {
        output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects()) Print(go, go.name, output);
    }

    static void Print(GameObject go, string path, TextWriter output)
    {
        // An inactive object, or one whose lossy scale is zero on x or y, is skipped together with
        // all of its children.
        if (!go.activeSelf || go.transform.lossyScale.x == 0 || go.transform.lossyScale.y == 0) return;
        string shown = "";
        Image image = go.GetComponent<Image>();
        // An Image prints only when enabled, not fully transparent and showing a sprite or a
        // non-white colour; a white Image without a sprite prints nothing.
        if (image != null && image.enabled && image.color.a > 0 && (image.sprite != null || image.color != Color.white))
            shown += " image " + (image.sprite != null ? image.sprite.name : "(none)") + Tint(image.color);
        Text text = go.GetComponent<Text>();
        if (text != null && text.text != "") shown += " text \"" + text.text + "\"";
        TextMesh mesh = go.GetComponent<TextMesh>();
        // Newlines become spaces, so each object stays on one output line.
        if (mesh != null && mesh.text != "") shown += " text \"" + mesh.text.Replace("\n", " ") + "\"";
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null && sprite.color.a > 0) shown += " sprite " + sprite.sprite.name + Tint(sprite.color);
        Toggle toggle = go.GetComponent<Toggle>();
        // A Toggle always prints, on or off.
        if (toggle != null) shown += toggle.isOn ? " bullet on" : " bullet off";
        // Objects with nothing to show print no line, but their children are still visited.
        if (shown != "") output.WriteLine(path + ":" + shown);
        foreach (Transform child in go.transform) Print(child.gameObject, path + "/" + child.name, output);
    }

    static string Tint(Color c)
    {
        // White prints nothing; other colours print up to two decimals, so (0.5, 0.5, 0.5, 1)
        // gives " colour (0.5, 0.5, 0.5, 1)".
        return c == Color.white ? "" : string.Format(" colour ({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
    }

    /// <summary>The first object of that name in the active hierarchy.</summary>
    public static GameObject Find(string name)
    {
        // Roots are searched in scene order and the first match wins.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            GameObject found = root.GetComponentsInChildren<Transform>().Select(t => t.gameObject)
                .FirstOrDefault(go => go.name == name && go.activeInHierarchy);
            if (found != null) return found;
        }
        // Null when no active object has that name.
        return null;
    }

    static Transform Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    static GameObject Obj(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        // Zero position and unit scale whatever the parent's, so every layout value is relative to
        // the parent.
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Image Img(string name, Transform parent, string sprite)
    {
        Image image = Add<Image>(name, parent);
        // A null name leaves the image without a sprite.
        image.sprite = sprite == null ? null : Spr(sprite);
        return image;
    }

    static SpriteRenderer SpriteObj(string name, Transform parent, string sprite)
    {
        SpriteRenderer renderer = Add<SpriteRenderer>(name, parent);
        renderer.sprite = sprite == null ? null : Spr(sprite);
        return renderer;
    }

    static Button Btn(string name, Transform parent, UnityAction click)
    {
        // The button's image shows a sprite named after the button, so PrintScreen lists it by
        // that name.
        Button button = Img(name, parent, name).gameObject.AddComponent<Button>();
        // A null click adds no listener, for callers that wire their own handler.
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    static GameObject Hidden(Component c)
    {
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    public static Sprite Spr(string name)
    {
        // Each call makes a fresh Sprite that carries only its name.
        return new Sprite { name = name };
    }

    static Sprite[] Sprs(string prefix, int count)
    {
        // Names run from 0 to count - 1: "num_" and 10 give num_0 to num_9.
        return Enumerable.Range(0, count).Select(i => Spr(prefix + i)).ToArray();
    }

    static Sprite[] Sprs(string prefix, params string[] names)
    {
        // Each name is appended to the prefix, keeping the given order.
        return names.Select(n => Spr(prefix + n)).ToArray();
    }
}
