/*
 * Shows a localized rating popup that scales in after a short delay, registers NextTimeBtn as the
 * back-key handler in DataBase, and counts one more clear in PlayerPrefs each time it starts.
 * Either button shrinks it away and records in RatePopupOn whether the player chose to rate.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 평가 팝업
/// 30,251번째 클리어시 팝업이 나옴
/// </summary>
public class RatePopUP : MonoBehaviour
{
    public GameObject rateObj;
    RectTransform myTransform;
    //평가하기 버튼
    public Button rateBtn;
    //다음에 하기버튼
    public Button nextTimeBtn;

    public Image textImg;
    public Sprite[] rateBtnSprSet;
    public Sprite[] nextTimeBtnSprSet;
    public Sprite[] textImgSprSet;
    /// <summary>
    /// Member order gives the sprite array index, EN 0, JA 1, KR 2, so every sprite set must follow
    /// that order.
    /// </summary>
    enum CountryCode
    {
        EN,
        JA,
        KR
    }
    void Start()
    {
        DataBase.GetInstance.pupUpDelegate = NextTimeBtn;
        
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            rateBtn.image.sprite = rateBtnSprSet[(int)CountryCode.KR];
            nextTimeBtn.image.sprite = nextTimeBtnSprSet[(int)CountryCode.KR];
            textImg.sprite = textImgSprSet[(int)CountryCode.KR];
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            rateBtn.image.sprite = rateBtnSprSet[(int)CountryCode.JA];
            nextTimeBtn.image.sprite = nextTimeBtnSprSet[(int)CountryCode.JA];
            textImg.sprite = textImgSprSet[(int)CountryCode.JA];
        }
        else
        {
            rateBtn.image.sprite = rateBtnSprSet[(int)CountryCode.EN];
            nextTimeBtn.image.sprite = nextTimeBtnSprSet[(int)CountryCode.EN];
            textImg.sprite = textImgSprSet[(int)CountryCode.EN];
        }
        if (nextTimeBtn != null)
        {
            nextTimeBtn.onClick.AddListener(() => { NextTimeBtn(); });
        }
        if (rateBtn != null)
        {
            rateBtn.onClick.AddListener(() => { GoRateBtn(); });
        }

        myTransform = gameObject.GetComponent<RectTransform>();
        myTransform.localScale = new Vector2(0f, 0f);
        // Scale starts at zero so the popup grows from nothing: a 0.5 second delay, then a 0.5
        // second OutBack overshoot.
        myTransform.DOScale(1f, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack);
        int clearCount = PlayerPrefs.GetInt("ClearCount");
        // Moving ClearCount past the value ListManager.Start matched keeps that check from
        // matching again on the next visit; 251 becomes 252.
        clearCount++;
        PlayerPrefs.SetInt("ClearCount", clearCount);
    }

    public void  GoRateBtn()
    {
        // 1 stops ListManager from showing the popup again; NextTimeBtn writes 0 so a later
        // threshold can still show it.
        PlayerPrefs.SetInt("RatePopupOn",1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.logicapp");
        myTransform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            DataBase.GetInstance.pupUpDelegate = null;
            rateObj.SetActive(false);
        });
    }

    public void NextTimeBtn()
    {
        PlayerPrefs.SetInt("RatePopupOn", 0);
        myTransform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            
            DataBase.GetInstance.pupUpDelegate = null;
            rateObj.SetActive(false);
        });
    }
}
