/*
 * Spins the object about the world Y axis at 260 degrees per second.
 */
using UnityEngine;

public class StunEffectRotation : MonoBehaviour {
    Vector3 rot;
    void Start() {
        rot = transform.eulerAngles;
    }
	void Update () {
        rot.y += Time.deltaTime*260;
        transform.eulerAngles = rot;
    }
}
