/*
 * Debug keys for damage text testing. J, I, K, L and U set hitDirection to fixed offsets, H cycles
 * the static effectType from 1 to 5, and G logs a message.
 */
using UnityEngine;
 
public class TestDamageText : MonoBehaviour {

	public static int effectType = 4;
	private int maxEffects = 5;

	public Transform playerObject;
	public GameObject damageTextPrefab;
	private Vector3 hitDirection;

	public GameObject testItem;

	void Start() {
		hitDirection = Vector3.zero;
	}

	void Update() {
		if (Input.GetKeyDown("g")) {
			Debug.Log("TestDamageText Script: pressed 'G' key");

			// The offset is added to the player's position.
			Vector3 spawnPosition = playerObject.transform.position + hitDirection;
		}

		if (Input.GetKeyDown("j")) {
			hitDirection = new Vector3(-2, 0, 0);
		}
		if (Input.GetKeyDown("i")) {
			hitDirection = new Vector3(0, 0, 2);
		}
		if (Input.GetKeyDown("k")) {
			hitDirection = new Vector3(0, 0, -2);
		}
		if (Input.GetKeyDown("l")) {
			hitDirection = new Vector3(2, 0, 0);
		}
		if (Input.GetKeyDown("u")) {
			hitDirection = new Vector3(-1, 0, 1);
		}

		if (Input.GetKeyDown("h")) {
			Debug.Log("TestDamageText Script: pressed 'H' key");
			// Starting from 4, H gives 5, then wraps to 1, then 2.
			TestDamageText.effectType++;
			if (TestDamageText.effectType > maxEffects) {
				TestDamageText.effectType = 1;
			}
		}
	}
}
