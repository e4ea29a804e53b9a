using UnityEngine;
using System.Collections;

/// <summary>
/// The tutorial's hints. TutorialManager sets the step; the step's hint is shown and the others
/// hidden. Alternative texts and the "no tapping" messages replace or join the hint.
/// </summary>
public class TutorialGUI : MonoBehaviour {

	public enum GUIState {
		Movement,
		BasicAbility,
		SecondCheckpoint,
		SpecialAbility,
		PowerupPickup,
		Powerup,
		ThirdCheckpoint,
		SlowLoris,
		End
	}

	private static TutorialGUI _instance;

	public static TutorialGUI instance {
		get { return _instance; }
	}

	public GameObject[] stateHints;        // one per GUIState, in enum order
	public GameObject[] altTexts;          // SetAltText(n) shows altTexts[n - 1] instead of the hint
	public GameObject[] noTappingMessages; // ShowNoTappingMessage(n) shows noTappingMessages[n - 1] for a while
	public float noTappingTime = 2f;

	public GUIState currentState;
	public int animatorState;

	public bool powerupPickedup;
	public bool specialAbilitySelected;
	public bool powerupSelected;

	private int _messageCount;

	void Awake() {
		_instance = this;
		HideAll(altTexts);
		HideAll(noTappingMessages);
		HideAll(stateHints);
	}

	public void SetGUIState(GUIState state) {
		currentState = state;
		HideAll(altTexts);
		HideAll(noTappingMessages);
		HideAll(stateHints);
		Show(stateHints, (int)state, true);
	}

	public void SetAltText(int textId) {
		Show(stateHints, (int)currentState, false);
		Show(altTexts, textId - 1, true);
	}

	public void ShowNoTappingMessage(int messageId) {
		HideAll(noTappingMessages);
		Show(noTappingMessages, messageId - 1, true);
		StartCoroutine(HideNoTappingMessage(messageId, ++_messageCount));
	}

	IEnumerator HideNoTappingMessage(int messageId, int messageNumber) {
		for (int i = (int)(noTappingTime / Time.fixedDeltaTime); i > 0; i--)
			yield return new WaitForFixedUpdate();
		if (messageNumber == _messageCount) // a later message keeps its own time
			Show(noTappingMessages, messageId - 1, false);
	}

	// Called from the hint animation's events (TutorialAnimatorState).
	public void SetAnimatorState(int state) {
		animatorState = state;
	}

	static void Show(GameObject[] objects, int index, bool show) {
		objects[index].SetActive(show);
	}

	static void HideAll(GameObject[] objects) {
		foreach (GameObject obj in objects)
			obj.SetActive(false);
	}
}
