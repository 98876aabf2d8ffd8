/*
 * Plays a short heart-loss effect and then destroys its own object: it rises, fades, swaps frames
 * twice and is gone after about 1.05 seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class LostHeartAni : MonoBehaviour
{
    public Sprite[] mysprSet;
    public SpriteRenderer myImg;

    public Transform gameBoard;

    private void Start()
    {
        StartCoroutine(HeartAniStart());
    }

    /// <summary>
    /// The two frame waits let the board settle before the tween starts.
    /// </summary>
    private IEnumerator HeartAniStart()
    {
        yield return null;
        yield return null;
        float moveSize = 0f;

        if (!Singleton<DataBase>.GetInstance.curStageData.bigMap)
        {
            // The rise shrinks as the board grows: 0.1*5/width, so width 10 gives 0.05; big maps
            // use curStageData.size instead.
            moveSize = 0.1f * (5f / Singleton<DataBase>.GetInstance.curStageData.width);
        }
        else
        {
            moveSize = 0.1f * (5f / Singleton<DataBase>.GetInstance.curStageData.size);
        }

        gameObject.transform.DOLocalMoveY(moveSize, 0.8f).SetRelative(true);
        myImg.DOColor(new Color(1f, 1f, 1f, 0f), 0.6f).SetDelay(0.4f);
        // Moved up to its grandparent and 5 units nearer in z; SetParent keeps the world position
        // by default.
        gameObject.transform.SetParent(gameObject.transform.parent.parent);
        gameObject.transform.position += new Vector3(0f, 0f, -5f);
        yield return new WaitForSeconds(0.4f);
        myImg.sprite = mysprSet[0];
        yield return new WaitForSeconds(0.2f);
        myImg.sprite = mysprSet[1];
        yield return new WaitForSeconds(0.45f);

        // Reached after both the 0.8 s move and the 0.4 + 0.6 s fade have ended.
        Destroy(gameObject);
    }
}
