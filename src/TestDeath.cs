using UnityEngine;

/// <summary>
/// Logs a debug message each time the Y key is pressed.
/// </summary>
public class TestDeath : MonoBehaviour {

	public GameObject player;

	void Start () {
	}
	
	void Update () {

		if (Input.GetKeyDown("y")) {
			Debug.Log("TestDeath: pressed 'Y' key");
		}
		
	}


}
