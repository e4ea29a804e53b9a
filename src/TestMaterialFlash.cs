/*
 * Debug keys for hit feedback. C flashes this renderer's material through the HitFlash coroutine.
 * X also triggers a screen flash and a camera shake, and spawns a damage text from pool 0 above
 * the player.
 */
using UnityEngine;
using System.Collections;

public class TestMaterialFlash : MonoBehaviour {

	private Renderer rend;
	public Transform player;

	void Start () {
		rend = GetComponent<Renderer>();
	}
	
	void Update () {
		if (Input.GetKeyDown("c")) {
			Debug.Log("TestMaterialFlash Script: pressed 'C' key");
			
			// The coroutine rewrites brightness from its first frame, so this value of 10 is
			// replaced almost at once.
			rend.material.SetFloat("_Outline", 1);
			rend.material.SetFloat("_Brightness", 10);

			StartCoroutine( HitFlash(13f, 0.3f) );
		}

		if (Input.GetKeyDown("x")) {
			Debug.Log("TestMaterialFlash Script: pressed 'X' key");
			FlashEffectGUI.Instance.Activate(0.13f, 0.23f);

			Vector3 rotationRange = new Vector3(0, 0, 0);
			Vector3 verticalRange = new Vector3(1, 0, 1);
			CameraController.instance.ShakeCamera(0.26f, 0.42f, 0.15f, rotationRange, verticalRange);

			GameObject dmgTxt = SpawnSystem.GetNextObject(0, true);
			dmgTxt.GetComponent<DamageText>().InitText(64, 
					new Color(77f/255f, 222f/255f, 1), 
					new Vector3 (player.position.x, player.position.y + 1.2f, player.position.z - 0.3f));

			rend.material.SetFloat("_Outline", 1);
			rend.material.SetFloat("_Brightness", 10);
			
			StartCoroutine( HitFlash(13f, 0.3f) );
		}
	}

	/// <summary>
	/// Takes intensity before duration; with 13 and 0.3, brightness starts near 1 + 0.3 * 13 = 4.9
	/// and falls to 1 over 0.3 seconds.
	/// </summary>
	public IEnumerator HitFlash(float intensity, float duration) {
		float timer = 0;
		float currentAmount = 0;
		float tmp = 0;
		
		// Repeated presses start overlapping coroutines that all write the same material.
		while (timer < duration) {
			timer += Time.deltaTime;
			currentAmount = 1 - ((timer - duration) * intensity);
			tmp = (timer / duration) + 0.3f;
			rend.material.SetColor("_Color", new Color (1, tmp, tmp, 1));
			rend.material.SetFloat("_Brightness", currentAmount);
			yield return null;
		}
		// Restores white colour and normal brightness once the flash ends.
		rend.material.SetColor("_Color", new Color(1,1,1,1));
		rend.material.SetFloat("_Brightness", 1);

		yield break;
	}
}
