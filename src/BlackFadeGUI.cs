using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Dark overlay that fades in when enabled and, once the fade is done, sends a click back to the
/// chosen menu.
/// </summary>
public class BlackFadeGUI : MonoBehaviour, IPointerClickHandler
{
	public enum returnToWhatMenu
	{
		Main,
		Play
	}

	//If we are in the terms and services (or privacy policy) scene and we come back, we need to know how to deal with it
	public bool specialCase_TermsAndPrivacy = false;

	public bool enableClickToDisable = true;

	public returnToWhatMenu whatMenu = returnToWhatMenu.Main;

	private Image image; //The image to fade
	private float maxAlpha; //The highest alpha value to reach
	private Color defaultColor; //The old color of the image
	private bool fading = false; //Check if we are done flading

	void Awake ()
	{
		image = GetComponent<Image>(); //Get the image
		// The colour set in the editor gives the tint and, through its alpha, the highest opacity
		// the fade reaches.
		defaultColor = image.color; //Get the default color
		maxAlpha = image.color.a; //This is the highest alpha the image will be
	}

	void OnEnable ()
	{
		FadeIn (); //Start the fade in coroutines
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// Clicks during a fade are ignored, so a menu change cannot start halfway through a fade.
		if (!fading && EventSystem.current.IsPointerOverGameObject ()) { //If we are clicking this button
			// The terms and privacy case is checked first and overrides whatMenu.
			if (specialCase_TermsAndPrivacy) { //If we are in the terms and privacy scene
				MenuGUI.instance.ReturnToSettings (); //We return to the settings
			} else if (whatMenu == returnToWhatMenu.Main) { //If we want to get back to the main menu
				MenuGUI.instance.ReturnMainMenuButton (); //Go back to the main menu
			} else if (whatMenu == returnToWhatMenu.Play) { //else if we want to get back to the play menu
				MenuGUI.instance.ReturnPlayMenuButton (); //Go back to the play menu
			}
		}
	}

	public void FadeIn ()
	{
		fading = true;
		// The duration counts fixed-update steps, not seconds.
		StartCoroutine (FadeIn (12f)); //Fade in
	}

	public void FadeOut ()
	{
		fading = true;
		StartCoroutine (FadeOut (12f)); //Fade out
	}

	IEnumerator FadeIn (float duration)
	{
		// With 12 steps the alpha rises as 0/12 to 11/12 of maxAlpha, so it never quite reaches
		// the full value.
		for (int i = 0; i < duration; i++) {
			image.color = new Color (defaultColor.r, defaultColor.g, defaultColor.b, ((i / duration) * maxAlpha));
			yield return new WaitForFixedUpdate ();
		}
		fading = false;
	}

	IEnumerator FadeOut (float duration)
	{
		for (int i = 0; i < duration; i++) {
			image.color = new Color (defaultColor.r, defaultColor.g, defaultColor.b, (maxAlpha - (i / duration * maxAlpha)));
			yield return new WaitForFixedUpdate ();
		}
		fading = false;
		// Turns the object off after fading out, and turning it on again starts a new fade in.
		gameObject.SetActive (false);
	}
}
