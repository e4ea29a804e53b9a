/*
 * Scrolls a horizontal row of UI cards in an endless loop and snaps to the card nearest a center
 * marker. Each LateUpdate measures every element's horizontal offset from panelCenter. Elements
 * past a screen-scaled threshold wrap to the other end of the row; the rest get their child image
 * shifted, scaled and tinted by that offset. It then picks the nearest element and eases the panel
 * toward it, unless a drag (StartDrag/EndDrag) or a button move is active. Button moves run a
 * coroutine that shifts the panel in ten fixed steps and then clears moveByButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InfiniteScrollRect : MonoBehaviour
{
	public RectTransform panel;
	public RectTransform[] panelElements;
	public RectTransform panelCenter;
	private RectTransform[] cardImages;

	private float[] elementsDistance;
	private float[] elementsDistanceReposition;
	private bool isDragging = false;
	private int elementWidth;
	public bool isResizing = false;

	private int closestElementId;
	private int elementsLength;

	private float posX;
	private float screenRatio;
	private float swicthPosX;

	private bool moveByButton = false;

	void Start()
	{
		elementsLength = panelElements.Length;
		elementsDistance = new float[elementsLength];
		elementsDistanceReposition = new float[elementsLength];
		// Spacing is taken from the first two elements, so at least two are needed and wrapping
		// assumes even spacing; elements at x=0 and x=300 give 300.
		elementWidth = (int)Mathf.Abs(panelElements[1].anchoredPosition.x - panelElements[0].anchoredPosition.x);

		cardImages = new RectTransform[panelElements.Length];
		// Thresholds are written for a 734-pixel-wide reference; on a 1468-pixel screen the ratio
		// is 2 and the wrap threshold becomes 800.
		screenRatio = Screen.width / 734.0f;
		swicthPosX = 400 * screenRatio;

		int i = 0;
		foreach(RectTransform rt in panelElements)
		{
			// The first child of each element is the image that later gets offset and tinted.
			cardImages[i] = (RectTransform)rt.transform.GetChild(0);
			i++;
		}
	}

	void LateUpdate()
	{
		for (int i = 0; i < panelElements.Length; i++)
		{
			elementsDistanceReposition[i] = panelCenter.position.x - panelElements[i].position.x;
			elementsDistance[i] = Mathf.Abs(elementsDistanceReposition[i]);

			// if too far to the left, move to end of line (right)
			if (elementsDistanceReposition[i] > swicthPosX)
			{
				float curX = panelElements[i].anchoredPosition.x;
				float curY = panelElements[i].anchoredPosition.y;

				// Shifts the element by the whole row length so it reappears at the far end; with
				// 5 elements 300 apart that is +1500.
				Vector2 newAnchoredPos = new Vector2(curX + (elementsLength * elementWidth), curY);
				panelElements[i].anchoredPosition = newAnchoredPos;
			}

			// if too far to the right, move to end of line (left)
			else if (elementsDistanceReposition[i] < -swicthPosX)
			{
				float curX = panelElements[i].anchoredPosition.x;
				float curY = panelElements[i].anchoredPosition.y;

				Vector2 newAnchoredPos = new Vector2(curX - (elementsLength * elementWidth), curY);
				panelElements[i].anchoredPosition = newAnchoredPos;
			}
			
			// else in boundaries
			else
			{
				// The child moves by half the offset, converted back to reference pixels, which
				// gives a parallax shift.
				cardImages[i].transform.localPosition = new Vector3(
						elementsDistanceReposition[i] * 0.5f / screenRatio, 
						cardImages[i].transform.localPosition.y, 
						cardImages[i].transform.localPosition.z);

				// Scale falls off with the square of the offset; at 200 reference pixels it is 1 -
				// 40000 * 0.00001 = 0.6.
				panelElements[i].transform.localScale = new Vector2(
					1 - (elementsDistanceReposition[i] * elementsDistanceReposition[i] * 0.00001f / (screenRatio * screenRatio)),
					1 - (elementsDistanceReposition[i] * elementsDistanceReposition[i] * 0.00001f / (screenRatio * screenRatio))
				);

				// Brightness drops with distance; at the center it is 1.1, and at 350 reference
				// pixels it is 1.1 - 0.5 = 0.6.
				float colorVal = 1.1f - (Mathf.Abs(elementsDistanceReposition[i]) / 700 / screenRatio);
				cardImages[i].GetComponent<Image>().color = new Color(colorVal, colorVal, colorVal, colorVal + 0.3f);
				// The second assignment replaces the first, so the card keeps the warmer tint with
				// red +0.2 and green +0.1.
				cardImages[i].GetComponent<Image>().color = new Color(colorVal + 0.2f, colorVal + 0.1f, colorVal, colorVal + 0.3f);


				// Beyond 165 reference pixels on either side, alpha drops by a further 0.01 per
				// pixel, so cards fade out before they wrap.
				if (elementsDistanceReposition[i] < -165f * screenRatio) {
					float alphaVal = (colorVal + 0.3f) + ((elementsDistanceReposition[i] + 165f*screenRatio)*0.01f);
					cardImages[i].GetComponent<Image>().color = new Color(colorVal + 0.2f, colorVal + 0.1f, colorVal, 
							alphaVal);
				} else if (elementsDistanceReposition[i] > 165f * screenRatio) {
					float alphaVal = (colorVal + 0.3f) - ((elementsDistanceReposition[i] - 165f*screenRatio)*0.01f);
					cardImages[i].GetComponent<Image>().color = new Color(colorVal + 0.2f, colorVal + 0.1f, colorVal, 
							alphaVal);
				}
			}
		}

		// Uses the distances measured this frame, including those of elements just wrapped, which
		// were measured before their move.
		float minDistance = float.MaxValue;
		closestElementId = -1;

		for (int i = 0; i < panelElements.Length; i++)
		{
			if (elementsDistance[i] < minDistance)
			{
				minDistance = elementsDistance[i];
				closestElementId = i;
			}
		}

		if (!isDragging && !moveByButton)
		{
			// Moving the panel to the negative of the element's anchored x brings that element to
			// the panel origin. The index is valid whenever at least one element exists.
			LerpToElement(-panelElements[closestElementId].anchoredPosition.x);
		}
	}

	void LerpToElement(float positionX)
	{
		// A lerp factor of deltaTime * 20 closes about a third of the remaining gap per frame at
		// 60 fps, so the approach eases out.
		float newX = Mathf.Lerp(panel.anchoredPosition.x, positionX, Time.deltaTime * 20f);
		Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPosition;
	}

	IEnumerator lerpToPosition(float posX){
		
		float newX = panel.anchoredPosition.x;
		
		for (int i=0; i<10; i++){
			// Ten equal steps of posX/10, one per fixed update, add up to the full posX shift.
			newX += posX/10;
			Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
			panel.anchoredPosition = newPosition;
			yield return new WaitForFixedUpdate();
		}
		moveByButton = false;
	}

	public void StartDrag()
	{
		isDragging = true;
	}

	public void EndDrag()
	{
		isDragging = false;
	}

	public void MoveToRightElement()
	{
		moveByButton = true;
		// Shifts the panel 400 units left, a fixed distance that is not scaled by screenRatio;
		// MoveToLeftElement mirrors this.
		StartCoroutine(lerpToPosition(-400f));
	}

	public void MoveToLeftElement()
	{
		moveByButton = true;
		StartCoroutine(lerpToPosition(400f));
	}

	/// <summary>
	/// Index into panelElements of the element nearest panelCenter, as of the last LateUpdate.
	/// </summary>
	public int GetSelectedElementId()
	{
		return closestElementId;
	}
}
