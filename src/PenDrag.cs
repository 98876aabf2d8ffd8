/*
 * Forwards each pointer press on this object to gameManager.UsePenDrag, with no checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PenDrag : MonoBehaviour, IEventSystemHandler, IPointerDownHandler
{
    public GameManager gameManager;

    public void OnPointerDown(PointerEventData eventData)
    {
        gameManager.UsePenDrag();
    }
}
