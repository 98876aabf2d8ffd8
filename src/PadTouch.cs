/*
 * Fill-mode button: a press sets tileFillMode on gameManager and the UI in any controller mode. In
 * PAD mode it also ends the current touch, runs UsePadDrag if a pad drag is on, and keeps
 * padClickOn true until release, when PadModeSelect runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PadTouch : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    public GameManager gameManager;
    public GameUImanager gameUIManager;

    public bool tileFillMode = true;

    public void OnPointerDown(PointerEventData eventData)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        gameManager.ChangeFillMode(tileFillMode);
        gameUIManager.tileFillImgChange(tileFillMode);
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameManager.TouchEnd();
            if (gameManager.padDragOn)
            {
                gameManager.UsePadDrag();
            }
            gameManager.padClickOn = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (gameManager.controllerType == GameManager.CONTROLLERTYPE.PAD)
        {
            gameUIManager.PadModeSelect();
            gameManager.padClickOn = false;
        }
    }
}
