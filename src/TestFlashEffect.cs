/*
 * Pressing V logs and activates FlashEffectGUI with 0.2 and 0.3.
 */
using UnityEngine;

public class TestFlashEffect : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
		if (Input.GetKeyDown("v")) {
			Debug.Log("TestFlashEffect Script: pressed 'V' key");
			FlashEffectGUI.Instance.Activate(0.2f, 0.3f);
		}
	}
}
