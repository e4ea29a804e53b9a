using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short full-screen flash whose alpha follows half of a sine wave over the duration.
/// </summary>
public class BlackOutEffectGUI : MonoBehaviour {
	private static BlackOutEffectGUI _instance;

	public static BlackOutEffectGUI Instance{ //easy access to the blackout script (you can do [Class].Instance without that class having an initialized object)
		get{
			// The object starts inactive so the new component gets a flash image before its Awake
			// runs; Awake sets _instance, so the getter returns the new component.
			if (_instance == null) {
				GameObject obj = new GameObject ("BlackOutEffectGUI");
				obj.SetActive (false);
				obj.AddComponent<BlackOutEffectGUI> ().flashImage = new GameObject ("FlashImage", typeof(RawImage));
				obj.SetActive (true);
			}
			return _instance; //Return the instance, whichever that is now
		}
	}

	public GameObject flashImage;
	Color color;

	private float startAlpha; //local scale version of start alpha
	private float defaultAlpha = 0.5f; //default alpha when the scale asset was made.

	private float defaultFlashDecrease = 0.025f;
	public float flashDecrease;

	private float deafultDuration = 0.3f;

	public float alpha;
	
	private float timer = 0.0f;
	private float duration;

	private static RawImage rawimage;



	/// <summary>
	/// Starts a flash with the default length of 0.3 seconds.
	/// </summary>
	public void Activate(){ //this can be called without anything happening. so call it when the weapon is swung, thats all
		Activate (deafultDuration);
	}

	public void Activate( float duration ){
		this.duration = duration;
		alpha = 0.0f;
		timer = 0.0f;
		flashImage.gameObject.SetActive (true);
		enabled = true;
	}

	/// <summary>
	/// Reports true from the first frame after Activate until the timer is reset.
	/// </summary>
	public bool isActivated(){
		if (timer > 0.0f) {
			return true;
		} else {
			return false;
		}
	}

	void OnEnabled(){
		rawimage = flashImage.gameObject.GetComponent<RawImage>(); //gets the raw image
		rawimage.color = new Color (0.0f, 0.0f, 0.0f, 0.0f); //sets it self to a blank render
		rawimage.enabled = true; //enables it

		startAlpha = defaultAlpha; //sets the alpha to the local version
		flashDecrease = defaultFlashDecrease; //sets the decrese to the local float
		alpha = startAlpha; //sets alpha variable

		color = new Color (1.0f, 1.0f, 1.0f, 1.0f); //init the color

		Activate ();
	}

	/// <summary>
	/// flashImage must be assigned before Awake runs, or the lookup here fails.
	/// </summary>
	void Awake(){	//init all varaibles. we dont want to use start, because for some reason OnEnable gets called before start.

		_instance = this;

		rawimage = flashImage.gameObject.GetComponent<RawImage>(); //gets the raw image
		rawimage.enabled = true; //enables it

		startAlpha = defaultAlpha; //sets the alpha to the local version
		flashDecrease = defaultFlashDecrease; //sets the decrese to the local float
		alpha = startAlpha; //sets alpha variable

		color = new Color (1.0f, 1.0f, 1.0f, 1.0f); //init the color
	}

	void Update () {
		timer += Time.deltaTime;
		// Peaks at 1.3 halfway through the duration and is zero once timer is at least duration.
		alpha = timer < duration ? Mathf.Sin (timer / duration * Mathf.PI) * 1.3f : 0f;

		if (alpha <= 0f) {
			flashImage.gameObject.SetActive (false);
			// Turns this component off along with the image, so Update stops until the next
			// Activate enables it again.
			enabled = false;
		} else {
			color.a = alpha;
			rawimage.color = color;
		}
	}
}
