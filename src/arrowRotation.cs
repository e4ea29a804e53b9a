/*
 * Spins the object about its local Z axis at 1000 degrees per second.
 */
using UnityEngine;

public class arrowRotation : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {

        transform.Rotate(new Vector3(0, 0, 1000) * Time.deltaTime);
	}
}
