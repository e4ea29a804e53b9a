using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Menu reveal: buttons (or given panels) grow from nothing to full size over a short time.
/// </summary>
public class MenuButtonAnimation : MonoBehaviour {

	public float animationTime = 0.2f; // seconds to full size

	public void HideButtons() {
		foreach (GameObject obj in Buttons())
			obj.transform.localScale = Vector3.zero;
	}

	// Reveals the buttons under this canvas.
	public void AnimateButtons() {
		AnimateSpecific(Buttons());
	}

	public void AnimateSpecific(GameObject[] animatedObjects) {
		StartCoroutine(Grow(animatedObjects));
	}

	IEnumerator Grow(GameObject[] animatedObjects) {
		int frames = Mathf.Max(1, (int)(animationTime / Time.fixedDeltaTime));
		for (int i = 0; i <= frames; i++) {
			SetScale(animatedObjects, i / (float)frames);
			yield return new WaitForFixedUpdate();
		}
	}

	GameObject[] Buttons() {
		Button[] buttons = GetComponentsInChildren<Button>(true);
		GameObject[] objects = new GameObject[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
			objects[i] = buttons[i].gameObject;
		return objects;
	}

	static void SetScale(GameObject[] objects, float scale) {
		foreach (GameObject obj in objects)
			obj.transform.localScale = Vector3.one * scale;
	}
}
