/*
 * Logs a key hint at start; pressing U calls AddDmgBuff(4, 100) on this object's PlayerStatus.
 */
using UnityEngine;

public class TestEffects : MonoBehaviour {

	void Start() {
		Debug.Log("Test Effects Script - Press 'U' key to use Damage Buff");
	}

	void Update () {
	
		if (Input.GetKeyDown(KeyCode.U)) {
			GetComponent<PlayerStatus>().AddDmgBuff(4, 100);
		}
	}
}
