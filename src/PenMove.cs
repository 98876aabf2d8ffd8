/*
 * Drags penObj with the pointer while keeping the grab offset, clamped inside the screen box
 * spanned by minPos and maxPos; at drag end it snaps the pen to the last entry in
 * gameManager.dragList.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PenMove : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler, IEventSystemHandler
{
    public GameManager gameManager;
    public GameObject penObj;
    public Transform minPos;
    public Transform maxPos;

    private Vector2 offSet = Vector3.zero;
    private Vector2 beforePos = Vector3.zero;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Pointer position minus this object's position, in the same units as
            // Input.mousePosition; the mobile branch uses the first touch.
            offSet = Input.mousePosition - gameObject.transform.position;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            offSet = Input.GetTouch(0).position - (Vector2)gameObject.transform.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 touchPos = Vector2.zero;

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            touchPos = Input.mousePosition;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            touchPos = Input.GetTouch(0).position;
        }

        // Adding the pen-to-this gap and removing offSet puts this object back at its grab offset
        // under the pointer. Example: pressed at (110,100) on an object at (100,100), offSet is
        // (10,0); with the pointer at (210,100), this object's target is (200,100) and the pen
        // sits the same gap away.
        Vector2 touchAddPos = touchPos + ((Vector2)penObj.transform.position - (Vector2)gameObject.transform.position) - offSet;

        Vector3 minPosView = Camera.main.WorldToScreenPoint(minPos.position);
        Vector3 maxPosView = Camera.main.WorldToScreenPoint(maxPos.position);
        // x and y are clamped separately, so at an edge the pen keeps sliding along it.
        if (touchAddPos.x <= minPosView.x)
        {
            touchAddPos = new Vector2(minPosView.x, touchAddPos.y);
        }
        else if (touchAddPos.x >= maxPosView.x)
        {
            touchAddPos = new Vector2(maxPosView.x, touchAddPos.y);
        }

        if (touchAddPos.y <= minPosView.y)
        {
            touchAddPos = new Vector2(touchAddPos.x, minPosView.y);
        }
        else if (touchAddPos.y >= maxPosView.y)
        {
            touchAddPos = new Vector2(touchAddPos.x, maxPosView.y);
        }

        penObj.transform.position = touchAddPos;
        beforePos = penObj.transform.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // With no drag list there is nothing to snap to, and offSet is left as it was.
        if (gameManager.dragList == null)
        {
            return;
        }

        Vector2 lastObjWorldPos = gameManager.dragList[gameManager.dragList.Count - 1].transform.position;
        Vector2 lastObjViewPos = Camera.main.WorldToScreenPoint(lastObjWorldPos);

        penObj.transform.position = lastObjViewPos;
        offSet = Vector3.zero;
    }
}
