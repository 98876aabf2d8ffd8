/*
 * Plays the reward animation for a coin purchase as soon as the object starts. A character image
 * fades in and cycles through three sprites. A DOTween sequence then carries aniObj to the centre,
 * enlarges it, and flies it to the registered CoinView's coinPos while shrinking it. When the
 * sequence completes, or when EventExit is called, the shop panel is hidden and this object scales
 * down and destroys itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class InAppEventAni : MonoBehaviour
{
    public Image humanAniImg;
    public Sprite[] humanAniSprSet = new Sprite[3];
    public GameObject aniObj;
    public GameObject Get40CoinObj;
    public GameObject Get120CoinObj;
    public GameObject Get350CoinObj;
    public RectTransform targetPos;
    int plusCoin;
    Sequence mySequence;

    void Start()
    {
        StartInAppEvent();
    }

    public void StartInAppEvent()
    {
        StartCoroutine(InAppEventStart());
    }

    /// <summary>
    /// The fade and the first wait take 0.5 s, then sprites 0, 1, 0, 1 and 2 follow at 0.3 s steps,
    /// so the flight starts 1.7 s after launch. humanAniSprSet needs at least three sprites.
    /// </summary>
    IEnumerator InAppEventStart()
    {
        //fadeIn 0.5
        humanAniImg.DOFade(1, 0.5f);

        if (aniObj == Get40CoinObj)
        {
            plusCoin = DataBase.addCoin1;
        }
        else if (aniObj == Get120CoinObj)
        {
            plusCoin = DataBase.addCoin2;
        }
        else if (aniObj == Get350CoinObj)
        {
            plusCoin = DataBase.addCoin3;
        }

        yield return new WaitForSeconds(0.5f);
        humanAniImg.sprite = humanAniSprSet[0];
        yield return new WaitForSeconds(0.3f);
        humanAniImg.sprite = humanAniSprSet[1];
        yield return new WaitForSeconds(0.3f);
        humanAniImg.sprite = humanAniSprSet[0];
        yield return new WaitForSeconds(0.3f);
        humanAniImg.sprite = humanAniSprSet[1];
        yield return new WaitForSeconds(0.3f);
        humanAniImg.sprite = humanAniSprSet[2];

        // Needs DataBase.coinView to be registered already; CoinView registers one frame after its
        // Start.
        targetPos = Singleton<DataBase>.GetInstance.coinView.coinPos;

        RectTransform myPos = aniObj.GetComponent<RectTransform>();

        mySequence = DOTween.Sequence();

        // Timeline: from 0 to 1 s move to anchored (0,0) and scale to 2, from 1 to 1.5 s hold
        // there, from 1.5 to 2.5 s move to coinPos in world space with separate X and Y eases and
        // shrink to 0. The inserts at 1.5 s line up with the appended Y move.
        mySequence.Append(myPos.DOAnchorPos(Vector2.zero, 1f).SetEase(Ease.OutQuad));
        mySequence.Insert(0,myPos.DOScale(2, 1f).SetEase(Ease.OutQuad));

        mySequence.Append(myPos.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.Linear));
        mySequence.Append(myPos.DOMoveY(targetPos.position.y, 1f).SetEase(Ease.OutBack));
        mySequence.Insert(1.5f,myPos.DOMoveX(targetPos.position.x, 1f).SetEase(Ease.OutSine));

        mySequence.Insert(1.5f, myPos.DOScale(new Vector2(0, 0), 1f));

        // Sound and shop hiding happen only when the sequence finishes; the object is destroyed
        // after its own 0.5 s shrink.
        mySequence.OnComplete(() =>
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_GetCoin1);
            Singleton<DataBase>.GetInstance.coinView.inAppShop.SetActive(false);

            RectTransform dest = this.gameObject.GetComponent<RectTransform>();
            dest.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(this.gameObject);
            });
        });
    }

    //for event onclick IEvent
    public void EventExit()
    {
        // Stops the frame coroutine and kills a sequence that has already started.
        StopAllCoroutines();
        mySequence.Kill();

        // Same closing as on completion, but without the coin sound.
        Singleton<DataBase>.GetInstance.coinView.inAppShop.SetActive(false);
        
        RectTransform dest = this.gameObject.GetComponent<RectTransform>();
        dest.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }

}
