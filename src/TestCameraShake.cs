using UnityEngine;

/// <summary>
/// Debug-only MonoBehaviour: each key press fires one camera effect through
/// CameraController.instance, which must exist in the scene or the call throws.
/// </summary>
public class TestCameraShake : MonoBehaviour {

	public Transform playerObject;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update()
    {

        if (Input.GetKeyDown("r"))//test getting hit effect
        {
            Debug.Log("Getting hit effect;  TestCameraShake Script: pressed 'R' key");
            // Zero vector passed as the direction argument; only shakePosDirVec carries a
            // direction here.
            Vector3 shakeDirDirVec = new Vector3(0, 0, 0);
            Vector3 shakePosDirVec = new Vector3(1, 0, 1);
            CameraController.instance.ShakeCamera(0.4f, 0.4f, 0.2f, shakeDirDirVec, shakePosDirVec);
        }
        if (Input.GetKeyDown("t"))//test hit enemy effect
        {
            Debug.Log("Hit enemy effect;  TestCameraShake Script: pressed 'T' key");
            CameraController.instance.ShakeCamera(0.3f, 0.45f);
        }
        if (Input.GetKeyDown("z"))//test shoot effect
        {
            Debug.Log("Shoot effect;  TestCameraShake Script: pressed 'Z' key");
            // Uses playerObject's rotation so the shake follows the player's facing; playerObject
            // must be assigned in the Inspector.
            CameraController.instance.ShakeCamera(0.2f, 0.0f, 0.15f, playerObject.rotation);
        }
        if (Input.GetKeyDown("u"))//test raise camera
        {
            Debug.Log("Pull camera effect;  TestCameraShake Script: pressed 'u' key");
            CameraController.instance.RaiseCamera(0.25f, 0.15f);
        }


	}
}
