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

	// Kept up to date by the subclasses.
	protected int elementsLength;
	protected float[] elementsDistance;
	protected float[] elementsDistanceReposition;

	// Rebuilds the rows from the subclass's list.
	public virtual void UpdateScrollList()
	{
	}

	// Removes every row.
	public void ResetScrollRect()
	{
		foreach (RectTransform element in panelElements)
			Destroy(element.gameObject);
		panelElements.Clear();
	}
}
