/*
 * Charges coins from PlayerPrefs to unlock a normal stage or a big-map area. The digit shown on
 * the button is the cost taken from DataBase. On a successful unlock, a normal stage is saved to
 * the cloud and entered through stageBtn. A big-map area instead fades this button and its
 * children to transparent and stops them from taking clicks. If there are too few coins, only the
 * click sound plays.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class UnLockBtn : MonoBehaviour
{
	public RectTransform coinObj;
    public Image numImg;
	public Sprite[] num;
    public string key;
    public int coinNum;
    public bool bigMapObj = false;

	public StageBtn stageBtn;

    IEnumerator Start()
    {
		// This yields once, for a single frame; it does not keep waiting until the instance
		// exists.
		if (Singleton<DataBase>.GetInstance == null)
		{
			yield return null;
		}

        if (!bigMapObj)
            numImg.sprite = num[DataBase.normalMapUnlockCoin];
        else
            numImg.sprite = num[DataBase.bigMapUnlockCoin];
	}

    public void OnClick()
    {
		Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

		int requireCoinNum;

		if (!bigMapObj)
			requireCoinNum = DataBase.normalMapUnlockCoin;
		else
			requireCoinNum = DataBase.bigMapUnlockCoin;

		// For example, with 5 coins and a cost of 3 the result is 2 and the unlock goes ahead;
		// with 2 coins it is -1 and nothing is written.
		int myCoin = PlayerPrefs.GetInt("Coin") - requireCoinNum;


		if (myCoin >= 0)
        {

            string unlockKey = key + "_Unlock";
            PlayerPrefs.SetInt(unlockKey, 1);

            PlayerPrefs.SetInt("Coin", myCoin);
            PlayerPrefs.Save();
            // Jumps 30 units and lands back at its current position, in one hop over 0.5s.
            coinObj.DOJumpAnchorPos(coinObj.anchoredPosition, 30, 1, 0.5f);

			if (!bigMapObj)
			{
				
				StartCoroutine(StartGame());
			}
			else
			{
				// Every child must carry an Image, or GetComponent returns null here.
				for (int i = 0; i < gameObject.transform.childCount; i++)
				{
					gameObject.transform.GetChild(i).GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1.5f);
					gameObject.transform.GetChild(i).GetComponent<Image>().raycastTarget = false;
				}

				gameObject.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 1.5f);
				gameObject.GetComponent<Image>().raycastTarget = false;
			}
		}
	}

	IEnumerator StartGame()
	{
		// The delay lets the 0.5s coin jump finish before the cloud save and the scene change.
		yield return new WaitForSeconds(0.5f);
		Singleton<GPGSMng>.GetInstance.SaveToCloud();
		if (stageBtn != null)
		{
			stageBtn.UnlockStage();
		}
	}
}
