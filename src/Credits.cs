/*
 * Scrolls this object upward at 20 units per second in local space. It restarts from local y zero
 * each time it is enabled.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	void OnEnable(){ //resets y position
		transform.localPosition = new Vector3 (transform.localPosition.x, 0, transform.localPosition.z);
	}

	void Update () {
		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y + (Time.deltaTime * 20f), transform.localPosition.z);
	}
}
