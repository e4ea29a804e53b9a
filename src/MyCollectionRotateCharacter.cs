/*
 * Spins characterContainer about its vertical axis as the pointer drags: each drag event adds the
 * change in pointer x, in pixels, to the container's yaw as degrees, so moving from x 100 to 110
 * turns it by -10.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyCollectionRotateCharacter : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    public Transform characterContainer;

    private float _x;
    private float _deltaX;

    public void OnBeginDrag (PointerEventData eventData)
    {
        _x = eventData.position.x;
    }

    public void OnDrag (PointerEventData eventData)
    {
        // An x of exactly 0 counts as unset, so that event only records the position and turns
        // nothing.
        if (_x != 0) {
            _deltaX = _x - eventData.position.x;
            _x = eventData.position.x;
        }
        else
        {
            _x = eventData.position.x;
            _deltaX = 0;
        }
        characterContainer.localRotation = Quaternion.Euler(0, characterContainer.localRotation.eulerAngles.y + _deltaX, 0);
    }
}
