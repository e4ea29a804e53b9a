/*
 * Turns a pointer release on this object into a click, so a toggle still fires when the press ends
 * as a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleSimulateClickOnDrag : MonoBehaviour, IPointerUpHandler
{
	public void OnPointerUp (PointerEventData eventData)
	{
		ExecuteEvents.Execute(this.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	}
}
