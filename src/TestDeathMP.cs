using UnityEngine;

/// <summary>
/// Pressing Y deals 264 damage with ability id 21 to this object's PlayerStatus.
/// </summary>
public class TestDeathMP : MonoBehaviour {

	void Update () {

		if (Input.GetKeyDown("y")) {
			Debug.Log("TestDeath: pressed 'Y' key");
			gameObject.GetComponent<PlayerStatus>().DoDamage(264f, 21);
		}
	}
}
