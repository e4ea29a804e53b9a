/*
 * An empty component whose Start method does nothing.
 */
using UnityEngine;

public class TestFactory : MonoBehaviour {
	
	void Start () {
	
	}
}
