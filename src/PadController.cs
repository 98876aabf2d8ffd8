/*
 * Turns pointer events on one direction button into gameManager.StartPadMove and StopPadMove calls
 * while controllerType is PAD, and shows the pressed or released sprite for dir.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PadController : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler, IPointerDownHandler
{
    public Image myImage;
    public GameManager gameManager;
    public GameManager.DIRECTION dir;

    public Sprite[] touchOnSprSet;
    public Sprite[] touchOffSprSet;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.StartPadMove(dir);
            // Both sprite arrays are indexed by dir - 1, so DIRECTION value 1 uses entry 0.
            myImage.sprite = touchOnSprSet[(int)(dir - 1)];
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // In the Windows editor, entering with the left button held starts a move, so dragging
        // onto a button acts like pressing it.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD && Input.GetMouseButton(0))
            {
                gameManager.StartPadMove(dir);
                myImage.sprite = touchOnSprSet[(int)(dir - 1)];
            }
            else
            {
                myImage.sprite = touchOffSprSet[(int)(dir - 1)];
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // On iOS and Android, entering with any touch down stops the current move before
            // starting this one, so sliding a finger between buttons changes direction; on other
            // platforms entering does nothing.
            if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD && Input.touchCount > 0)
            {
                gameManager.StopPadMove();
                myImage.sprite = touchOffSprSet[(int)(dir - 1)];
                gameManager.StartPadMove(dir);
                myImage.sprite = touchOnSprSet[(int)(dir - 1)];
            }
            else
            {
                myImage.sprite = touchOffSprSet[(int)(dir - 1)];
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            // Leaving a button and releasing it both stop movement in PAD mode.
            gameManager.StopPadMove();
            myImage.sprite = touchOffSprSet[(int)(dir - 1)];
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.StopPadMove();
            myImage.sprite = touchOffSprSet[(int)(dir - 1)];
        }
    }
}
