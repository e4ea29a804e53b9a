/*
 * Moves the object around an ellipse centered at (5.6, 0, 4.84), with radius 0.9 on x and 0.75 on
 * z, and turns it about y in step with the angle. Start clears Idle01 on the _MageAnimator object.
 */
using UnityEngine;

public class SlowLorisMovement : MonoBehaviour {

	private float timer;
	private float rotationFactor;
	private float multiply = 2f;
	
	void Start () {
		GameObject.Find("_MageAnimator").GetComponent<Animator>().SetBool("Idle01", false);
		rotationFactor = -57.30151f;
	}
	
	void Update () {
		// The angle advances 1.5 radians per second.
		timer += Time.deltaTime * 1.5f;

		transform.position = Position();
		transform.eulerAngles = new Vector3(0, timer * rotationFactor, 0);
	}

	private Vector3 Position() {
		float x = Mathf.Cos(timer) * 0.9f + 5.6f;
		float y = 0;
		float z = Mathf.Sin(timer) * 0.75f + 4.84f;

		return new Vector3(x, y, z);
	}
}
