using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the game lists (LocalVerticalScrollRect, OnlineVerticalScrollRect): rows made from
/// elementPrefab under panel, stacked downward from panelCenter by the subclass.
/// </summary>
public class VerticalScrollRect : MonoBehaviour
{
	public RectTransform elementPrefab;
	public RectTransform panel;
	public RectTransform panelCenter;

	[HideInInspector]
	public List<RectTransform> panelElements = new List<RectTransform>();

	protected int elementsLength;
	protected float[] elementsDistance = new float[0];
	protected float[] elementsDistanceReposition = new float[0];

	// Rebuilds the rows from the subclass's list.
	public virtual void UpdateScrollList()
	{
	}

	// Removes every row.
	public void ResetScrollRect()
	{
		foreach (RectTransform element in panelElements)
			if (element != null)
				Destroy(element.gameObject);
		panelElements.Clear();
		elementsLength = 0;
		elementsDistance = new float[0];
		elementsDistanceReposition = new float[0];
	}
}
