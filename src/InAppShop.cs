/*
 * Opens and closes the coin shop popup and forwards its buttons to the purchase singleton. Awake
 * records the background's authored scale. Each enable registers ClosePanel as DataBase's popup
 * delegate, restores the item scales and pops the background up from zero. ClosePanel shrinks the
 * background, clears the delegate and deactivates the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InAppShop : MonoBehaviour {

    public RectTransform shopBgImg;
    public RectTransform[] myObj;
    public Vector3 shopBgSize = Vector3.zero;
	// Use this for initialization
	void Awake () {        
        // Captured in Awake because it runs before the first OnEnable, which zeroes the scale;
        // capturing it later would store zero.
        shopBgSize = shopBgImg.localScale;	
	}

    void OnEnable()
    {
        Singleton<DataBase>.GetInstance.pupUpDelegate = ClosePanel;

        for (int i =0; i< myObj.Length; i++)
        {
            myObj[i].localScale = new Vector3(1, 1, 1);
        }

        // Stops a running close tween so its OnComplete cannot deactivate the panel that is
        // reopening.
        DOTween.Kill(shopBgImg);
        shopBgImg.localScale = Vector3.zero;
        shopBgImg.DOScale(shopBgSize, 0.5f).SetEase(Ease.OutBack);
    }

    public void myObjSetActiveFalse()
    {
        for (int i = 0; i < myObj.Length; i++)
        {
            // Shrinks each item to 0 without deactivating it; the next OnEnable restores the items
            // to scale 1.
            myObj[i].DOScale(0, 0.5f).SetEase(Ease.InBack);
        }
    }

    public void ClosePanel()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // Likewise stops a running open tween before the shrink starts.
        DOTween.Kill(shopBgImg);
        shopBgImg.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Singleton<DataBase>.GetInstance.pupUpDelegate = null;
            this.gameObject.SetActive(false);
        });
    }

    public void RewardAdOn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        ClosePanel();
    }

    public void Coin40Get()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // This product corresponds to DataBase.addCoin1, which is 40 coins.
        Singleton<Purchaser>.GetInstance.Coin1Buy();
    }

    public void Coin120Get()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        Singleton<Purchaser>.GetInstance.Coin2Buy();
    }

    public void Coin350Get()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        Singleton<Purchaser>.GetInstance.Coin3Buy();
    }
}
