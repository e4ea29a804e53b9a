/*
 * Pressing Z advances an integer state and passes it to TutorialManager.SetTestingTutorialState;
 * the first two steps log which tutorial stage they enter.
 */
using UnityEngine;
 
public class TestTutorial : MonoBehaviour {

	private int state;

	public enum TutorialState {
		Start = 0,
		Movement = 1,
		BasicAbility = 2,
		SpecialAbility = 3,
		Powerup = 4,
		End = 5
	}

	void Start() {
		Debug.Log("Tutorial Tester Script - Press 'Z' key to advance through tutorial");
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Z)) {
			// Each press adds 10, giving 10, 20, 30 and so on with no upper bound.
			if (state == 0) {
				Debug.Log ("Tutorial - Movement");
				state = 10;
			} else if (state == 10) {
				Debug.Log ("Tutorial - Basic Attack");
				state = 20;
			} else {
				state += 10;
			}	
			TutorialManager.instance.SetTestingTutorialState(state);
		}
	}
}
