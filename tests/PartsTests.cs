/*
 * Checks the small animated and counting parts of the Main, List and Game scenes by booting
 * through World, reaching a scene, then advancing frames or seconds and reading sprite names,
 * colors, positions, scales and saved keys. Most asserts fall inside a window of one animation, so
 * the waits between them are part of what is tested. Several parts talk through DataBase: the coin
 * view registers itself there, and popups register a delegate that acts as back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    static string SpriteOf(string name)
    {
        return Host.Find(name).GetComponent<Image>().sprite.name;
    }

    static void OpenMain()
    {
        // Loading Main needs one frame to run before its objects can be found.
        World.Boot();
        SceneManager.LoadScene("Main");
        PlayerLoop.Run(1);
    }

    [Fact]
    public void TheCharactorIdlesAndEachSequenceEndsInItsIdleLoop()
    {
        OpenMain();
        string[] idle = { "charactorIdle", "charactorSpinNeck" };
        Assert.Contains(SpriteOf("Charactor"), idle);

        // Opening the map jumps to charactor_0 at once and settles into the map idle after 1.65
        // seconds.
        Host.Tap("MapOpenBtn");
        Assert.Equal("charactor_0", SpriteOf("Charactor"));
        World.Seconds(1.65f);
        Assert.Equal("charactorMapIdle", SpriteOf("Charactor"));

        // A second open tap, then a close, shows charactor_1, _3 and _2 at the waited points
        // before returning to an idle sprite.
        Host.Tap("MapOpenBtn");
        World.Seconds(0.3f);
        Assert.Equal("charactor_1", SpriteOf("Charactor"));
        Host.Tap("MapCloseBtn");
        World.Seconds(0.15f);
        Assert.Equal("charactor_3", SpriteOf("Charactor"));
        World.Seconds(0.1f);
        Assert.Equal("charactor_2", SpriteOf("Charactor"));
        World.Seconds(1.5f);
        Assert.Contains(SpriteOf("Charactor"), idle);

        // Changing map plays charactor_1 and _2, rests in the map idle, then moves on to
        // charactor_3.
        Host.Tap("MapChangeBtn");
        World.Seconds(0.5f);
        Assert.Equal("charactor_1", SpriteOf("Charactor"));
        World.Seconds(0.2f);
        Assert.Equal("charactor_2", SpriteOf("Charactor"));
        World.Seconds(1.15f);
        Assert.Equal("charactorMapIdle", SpriteOf("Charactor"));
        World.Seconds(0.5f);
        Assert.Equal("charactor_3", SpriteOf("Charactor"));
    }

    [Fact]
    public void TheGullAndTheHelicopterLoopAndTheHelicopterHidesWhileDisabled()
    {
        OpenMain();
        Image gull = Host.Find("Gull").GetComponent<Image>(), helicopter = Host.Find("Helicopter").GetComponent<Image>();
        Assert.Equal("gull_0", gull.sprite.name);
        World.Seconds(0.25f);
        Assert.Equal("gull_1", gull.sprite.name);
        Assert.False(helicopter.enabled);

        // Counts the frames showing gull_0 out of 480. The 12 to 240 range fails if the gull
        // sticks on either sprite: stuck on gull_0 gives 480, stuck on gull_1 gives 0.
        int flights = 0;
        for (int frame = 0; frame < 60 * 8; frame++)
        {
            PlayerLoop.Run(1);
            if (gull.sprite.name == "gull_0") flights++;
        }
        Assert.InRange(flights, 12, 60 * 4);
        Assert.True(helicopter.enabled);
        Assert.Contains(helicopter.GetComponent<Animator>().state, new[] { "HelicopterAni1", "HelicopterAni2" });

        // Deactivating hides the helicopter image, and after reactivation it stays hidden for at
        // least 2.9 seconds.
        helicopter.gameObject.SetActive(false);
        Assert.False(helicopter.enabled);
        helicopter.gameObject.SetActive(true);
        World.Seconds(2.9f);
        Assert.False(helicopter.enabled);
    }

    [Fact]
    public void TheExitPanelTurnsTheBannerOffBackClosesItAndExitQuits()
    {
        OpenMain();
        Host.Tap("ExitOpenBtn");
        Assert.False(Singleton<GPGSMng>.GetInstance.bannerShown);

        // Calling the registered popup delegate acts as back: it closes the panel, shows the
        // banner again and clears the delegate.
        Singleton<DataBase>.GetInstance.pupUpDelegate();
        Assert.Null(Host.Find("ExitPanel"));
        Assert.True(Singleton<GPGSMng>.GetInstance.bannerShown);
        Assert.Null(Singleton<DataBase>.GetInstance.pupUpDelegate);

        Host.Tap("ExitOpenBtn");
        Host.Tap("ExitBtn");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheCoinViewHidesWithAdOffRegistersAndAsksTheStore()
    {
        DataBase dataBase = World.Boot();
        World.List();
        CoinView view = Object.FindObjectOfType<CoinView>();
        Assert.Equal(Vector3.one, view.transform.localScale);
        Assert.Same(view, dataBase.coinView);

        Host.Tap("NoAdBtn");
        Assert.Contains("[store] NoAds refused: not paid", Debug.lines);
        Assert.False(PlayerPrefs.HasKey("AdOff"));
        // AdOffStart shrinks the view: still full size after half a second, zero scale after one
        // and a half.
        view.AdOffStart();
        World.Seconds(0.5f);
        Assert.Equal(Vector3.one, view.transform.localScale);
        World.Seconds(1);
        Assert.Equal(Vector3.zero, view.transform.localScale);

        // With AdOff saved, the list opens the view at zero scale and a game scene has no view at
        // all.
        PlayerPrefs.SetInt("AdOff", 1);
        World.List();
        Assert.Equal(Vector3.zero, Object.FindObjectOfType<CoinView>().transform.localScale);
        World.Game("1001", 0);
        Assert.Null(Host.Find("CoinView"));
    }

    static string[] Digits()
    {
        // Reads the digits from thousands to ones, keeping only enabled images so hidden leading
        // zeros drop out: 35 reads as num_3, num_5.
        return new[] { "Num1000", "Num100", "Num10", "Num1" }.Select(n => Host.Find(n).GetComponent<Image>()).Where(i => i.enabled).Select(i => i.sprite.name).ToArray();
    }

    [Fact]
    public void TheCoinViewShowsTheBalanceAndAPaymentAtOnceWithoutLeadingZeros()
    {
        World.Boot();
        World.List();
        Assert.Equal(new[] { "num_3", "num_5" }, Digits());

        Host.Tap("IslandChapter1");
        World.Seconds(1);
        // Unlocking the first stage pays one coin, and the view shows 34 on the next frame.
        Host.Tap("UnLockBtn1");
        PlayerLoop.Run(1);
        Assert.Equal(new[] { "num_3", "num_4" }, Digits());

        // A changed Coin key shows after one frame: 1203 uses all four digits, while 0 keeps a
        // single num_0.
        PlayerPrefs.SetInt("Coin", 1203);
        PlayerLoop.Run(1);
        Assert.Equal(new[] { "num_1", "num_2", "num_0", "num_3" }, Digits());
        PlayerPrefs.SetInt("Coin", 0);
        PlayerLoop.Run(1);
        Assert.Equal(new[] { "num_0" }, Digits());
    }

    /// <summary>The popup a granted coin purchase opens over the shop: a figure that fades in and
    /// the badge of the 40 coins.</summary>
    static InAppEventAni RewardPopup()
    {
        // Built inactive so every field is set before Awake and OnEnable run on SetActive(true).
        // The figure starts at alpha 0 so its fade-in can be seen.
        var popup = new GameObject("InAppEvent");
        popup.SetActive(false);
        InAppEventAni ani = popup.AddComponent<InAppEventAni>();
        ani.humanAniImg = popup.AddComponent<Image>();
        ani.humanAniImg.color = new Color(1, 1, 1, 0);
        ani.humanAniSprSet = new[] { Host.Spr("human_0"), Host.Spr("human_1"), Host.Spr("human_2") };
        ani.Get40CoinObj = new GameObject("Get40Coin");
        ani.Get40CoinObj.transform.SetParent(popup.transform);
        ani.aniObj = ani.Get40CoinObj;
        popup.SetActive(true);
        return ani;
    }

    [Fact]
    public void TheRewardPopupFlipsFliesTheBadgeToTheCoinAndClosesTheShop()
    {
        World.Boot();
        World.List();
        Host.Tap("ShopBtn");
        World.Seconds(1);
        InAppEventAni ani = RewardPopup();

        // After 1.8 seconds the figure is on its last frame and opaque. 2.5 seconds later the
        // badge sits at coinPos, shrunk to zero, with the shop closed and the coin sound played
        // once.
        World.Seconds(1.8f);
        Assert.Equal("human_2", ani.humanAniImg.sprite.name);
        Assert.Equal(1f, ani.humanAniImg.color.a);
        World.Seconds(2.5f);
        Vector3 coin = Singleton<DataBase>.GetInstance.coinView.coinPos.position;
        Assert.Equal(new Vector3(coin.x, coin.y, 0), ani.aniObj.transform.localPosition);
        Assert.Equal(Vector3.zero, ani.aniObj.transform.localScale);
        Assert.Null(Host.Find("InAppShop"));
        Assert.Contains("[audio] Effects plays eft_GetCoin1 once", Debug.lines);
        // The popup destroys itself within 0.6 seconds more; Unity's == makes a destroyed
        // component equal null.
        World.Seconds(0.6f);
        Assert.True(ani == null);

        Host.Tap("ShopBtn");
        ani = RewardPopup();
        World.Seconds(0.7f);
        // EventExit cuts the sequence short and still closes both the popup and the shop.
        ani.EventExit();
        World.Seconds(0.6f);
        Assert.True(ani == null);
        Assert.Null(Host.Find("InAppShop"));
    }

    [Fact]
    public void AWrongFillMakesALostHeartThatRisesFadesChangesFramesAndIsGoneARightFillMakesNone()
    {
        World.Boot();
        // Moving right before filling makes a wrong fill on this board and spawns a lost heart on
        // that tile. Moving back left and filling spawns none.
        GameManager game = World.Game("1001", 0, "#.", ".#");
        Host.Tap("PadRight");
        Host.Tap("FillBtn");
        LostHeartAni ani = Object.FindObjectOfType<LostHeartAni>();
        Transform tile = ani.transform.parent;
        Assert.Equal(tile.position, ani.transform.position);

        // Within three frames the heart moves from the tile onto the game board, 5 lower on z. It
        // then changes frames, rises 0.1 while fading, and is gone after about 1.1 seconds.
        PlayerLoop.Run(3);
        Assert.Same(game.lineSetting.gameBoard.transform, ani.transform.parent);
        Assert.Equal(tile.position.z - 5, ani.transform.position.z);
        World.Seconds(0.5f);
        Assert.Equal("heart_0", ani.myImg.sprite.name);
        World.Seconds(0.4f);
        Assert.Equal("heart_1", ani.myImg.sprite.name);
        Assert.Equal(tile.localPosition.y + 0.1f, ani.transform.localPosition.y, 5);
        Assert.InRange(ani.myImg.color.a, 0.01f, 0.99f);
        World.Seconds(0.2f);
        Assert.True(ani == null);
        Assert.Equal(GameManager.TILEINFO.TRUE, game.myNote[1, 4]);

        Host.Tap("PadLeft");
        Host.Tap("FillBtn");
        PlayerLoop.Run(1);
        Assert.Null(Object.FindObjectOfType<LostHeartAni>());
    }

    [Fact]
    public void TheBigMapButtonBouncesUntilItWasUsedThenRests()
    {
        World.Boot();
        World.List();
        Host.Tap("IslandChapter1");
        World.Seconds(1);
        Transform next = Host.Find("NextBtn").transform;
        // min starts at 0 and max at -100 so the first frames replace both. Over a second the
        // button's x bounces between -57 and -37.
        float min = 0, max = -100;
        for (int frame = 0; frame < 60; frame++)
        {
            PlayerLoop.Run(1);
            min = System.Math.Min(min, next.localPosition.x);
            max = System.Math.Max(max, next.localPosition.x);
        }
        Assert.Equal(new[] { -57f, -37f }, new[] { min, max });

        // Using NextBtn once stops the bounce, and after coming back the button rests at -57.
        Host.Tap("NextBtn");
        World.Seconds(2);
        Host.Tap("PrevBtn");
        PlayerLoop.Run(1);
        World.Seconds(1);
        Assert.Equal(-57f, next.localPosition.x);
    }

    [Fact]
    public void SceneLoadHoldsTheNextSceneUntilItsAnimationEvent()
    {
        World.Boot();
        World.List();
        var loader = new GameObject("Loading");
        loader.AddComponent<SceneLoad>();
        // A bare SceneLoad holds the switch, so List stays active even after a second.
        World.Seconds(1);
        Assert.Equal("List", SceneManager.GetActiveScene().name);

        // The GoNextScene message releases the held scene, which becomes active on the next frame.
        loader.SendMessage("GoNextScene");
        PlayerLoop.Run(1);

        Assert.Equal("NextScene", SceneManager.GetActiveScene().name);
    }
}
