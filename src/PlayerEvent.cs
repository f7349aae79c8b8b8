/*
 * Turns drags on this UI panel into steering: the drag start point is kept, and each drag step
 * sends the vector from it to the current point to GameManager.RotatePlayerCar.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    private Vector3 startPoint;

	public void OnPointerDown(PointerEventData eventData)
   {
   }
 
   public void OnPointerUp(PointerEventData eventData)
   {
   }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPoint = PositionWithEventData(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The vector is measured from the drag start, not from the last step, so it gives the
        // direction of the whole gesture.
        var d = PositionWithEventData(eventData) - startPoint;
        GameManager.Instance.RotatePlayerCar(d);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

	public Vector3 PositionWithEventData(PointerEventData eventData)
	{
		RectTransform parentT = null;
		if (eventData.pointerEnter != null && eventData.pointerEnter.transform as RectTransform != null)
		{
			parentT = eventData.pointerEnter.transform as RectTransform;
		}
		else
		{
			// Off any UI rect the point is taken on this panel's plane, so the drag keeps its start.
			parentT = transform as RectTransform;
		}
		Vector3 p;
		//屏幕转局部坐标
		RectTransformUtility.ScreenPointToWorldPointInRectangle(parentT, eventData.position, eventData.pressEventCamera, out p);
		return p;
	}
}
