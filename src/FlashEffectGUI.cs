using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short full-screen white flash, as BlackOutEffectGUI: the alpha follows half a sine wave over the
/// duration, peaking at the intensity.
/// </summary>
public class FlashEffectGUI : MonoBehaviour {
	private static FlashEffectGUI _instance;

	public static FlashEffectGUI Instance {
		get {
			// As BlackOutEffectGUI: made on first use when the scene has none (then without an image).
			if (_instance == null) {
				GameObject obj = new GameObject("FlashEffectGUI");
				obj.AddComponent<FlashEffectGUI>();
			}
			return _instance;
		}
	}

	public GameObject flashImage; // full-screen RawImage

	private float timer;
	private float duration;
	private float intensity;
	private RawImage rawimage;

	void Awake() {
		_instance = this;
		if (flashImage != null) {
			rawimage = flashImage.GetComponent<RawImage>();
			flashImage.SetActive(false);
		}
		enabled = false;
	}

	public void Activate(float duration, float intensity) {
		this.duration = duration;
		this.intensity = intensity;
		timer = 0.0f;
		if (flashImage != null)
			flashImage.SetActive(true);
		enabled = true;
	}

	void Update() {
		timer += Time.deltaTime;
		float alpha = timer < duration ? Mathf.Sin(timer / duration * Mathf.PI) * intensity : 0f;

		if (alpha <= 0f) {
			if (flashImage != null)
				flashImage.SetActive(false);
			enabled = false;
		} else if (rawimage != null) {
			rawimage.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		}
	}
}
