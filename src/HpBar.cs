using UnityEngine;

public class HpBar : MonoBehaviour {

	// Update is called once per frame
	void LateUpdate () {
		// Keeps the bar level in world space whatever way the parent turns.
		transform.rotation = Quaternion.identity;
	}
}
