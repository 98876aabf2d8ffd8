/*
 * Shows the PlayerPrefs coin balance on four digit images, and shows or hides the coin panel
 * depending on the scene and on whether the "AdOff" key exists. Start sets the panel's scale or
 * active state, waits one frame, registers the panel as DataBase's coinView so other scripts can
 * reach coinPos and inAppShop, and wires the shop button to the no-ads purchase. AdOffStart later
 * hides the panel if it is still at full scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.Events;

public class CoinView : MonoBehaviour
{
    public Image num1Img;
    public Image num10Img;
    public Image num100Img;
    public Image num1000Img;
    public RectTransform num1Rect;
    public RectTransform num10Rect;
    public RectTransform num100Rect;
    public RectTransform num1000Rect;
    public Sprite[] num;
    
    public GameObject inAppShop;
    public Button inAppShopOnBtn;

    public RectTransform coinPos;
    public GameObject plus5Obj;
    public GameObject plus40Obj;
    public GameObject plus120Obj;
    public GameObject plus350Obj;

    GameObject plusAniObj;

    IEnumerator Start()
    {
        //전면광고 제거
        if (SceneManager.GetActiveScene().name != "Game")
        {
            // Outside the Game scene the panel shows at scale 1 unless "AdOff" exists. In the Game
            // scene it is deactivated when "AdOff" exists; otherwise it stays active at scale 0.
            if (PlayerPrefs.HasKey("AdOff"))
            {
                this.gameObject.transform.localScale = Vector3.zero;
            }
            else
            {
                this.gameObject.transform.localScale = Vector3.one;
            }
        }
        else
        {
            if (PlayerPrefs.HasKey("AdOff"))
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.transform.localScale = Vector3.zero;
            }
        }

        // Registration runs one frame after Start begins, so code that reads DataBase.coinView
        // during the first frame still sees whatever was stored there before.
        yield return 0;
        
        if (Singleton<DataBase>.GetInstance.coinView != null)
        {
            Singleton<DataBase>.GetInstance.coinView = null;
        }

        Singleton<DataBase>.GetInstance.coinView = this;

        //iapBtn
        if (inAppShopOnBtn)
        {
            inAppShopOnBtn.onClick.AddListener(() => NoAdPurchaseOn());
        }
    }

    /// <summary>
    /// Shows PlayerPrefs "Coin" on the four digit images every frame, so a payment shows at once.
    /// Zeros before the first other digit are hidden; a balance of 0 shows one 0.
    /// </summary>
    void Update()
    {
        int coin = PlayerPrefs.GetInt("Coin");
        Image[] numImgSet = { num1Img, num10Img, num100Img, num1000Img };
        int unit = 1;
        for (int i = 0; i < numImgSet.Length; i++)
        {
            // unit steps through 1, 10, 100 and 1000, and coin / unit % 10 picks that digit. For
            // 35 the images get 5, 3, 0 and 0, and the last two are disabled. num needs at least
            // ten sprites, indexed by digit value.
            numImgSet[i].sprite = num[coin / unit % 10];
            numImgSet[i].enabled = i == 0 || coin >= unit;
            unit *= 10;
        }
    }

    public void NoAdPurchaseOn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // The store purchase starts only while "AdOff" is absent.
        if (!PlayerPrefs.HasKey("AdOff"))
        {
            Singleton<Purchaser>.GetInstance.NoAdsBuy();
        }
    }

    public void AdOffStart()
    {
        // Acts only when the panel is at full scale, which Start sets only outside the Game scene
        // and without "AdOff". Outside Game the panel shrinks to 0 over one second after a 0.5
        // second delay; in Game it is deactivated.
        if (this.gameObject.transform.localScale.x == 1)
        {
            if (SceneManager.GetActiveScene().name != "Game")
            {
                this.gameObject.transform.DOScale(0, 1).SetEase(Ease.InBack).SetDelay(0.5f);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
