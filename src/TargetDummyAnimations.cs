/*
 * Visual and tutorial hooks for a target dummy. It offers a death animation trigger and dirt
 * particles from SpawnSystem pool 1 placed just below the dummy. It also runs a timed hit flash on
 * one mesh material, and a destroy routine that reports the objective to TutorialManager.
 */
using UnityEngine;
using System.Collections;

public class TargetDummyAnimations : MonoBehaviour {

	private GameObject player;

	// Renderer components (for flash material effect)
	private Renderer _dummyMainRenderer;

	// Component for triggering animations on the dummy
	public Animator _animator;

	private void Awake() {
		// Takes the first MeshRenderer found on this object or its children; it throws if there is
		// none.
		_dummyMainRenderer = gameObject.GetComponentsInChildren<MeshRenderer>()[0];
	}

	public void PlayDeathAnimation() {
		_animator.SetTrigger("destroy");
	}

	public void ShowDirtParticles() {
		GameObject dp = SpawnSystem.GetNextObject(1, true);
		dp.transform.position = new Vector3(transform.position.x, transform.position.y - 0.3f, transform.position.z);
	}

	public void HitFlashEffect(float duration, float intensity) {
		StartCoroutine(HitFlashRoutine(duration, intensity));
	}

	private IEnumerator HitFlashRoutine(float duration, float intensity) {

		float timer = 0;
		float currentAmount = 0;
		float tmp = 0;
		
		// Set material effects
		if (_dummyMainRenderer.material != null) {
			while (timer < duration) {
				timer += Time.deltaTime;
				// Brightness starts near 1 + duration * intensity and falls to 1 as timer reaches
				// duration; with both set to 1 it is 1.5 after 0.5 seconds.
				currentAmount = 1 - ((timer - duration) * intensity);	
				// Green and blue rise from about 0.3, so the flash starts red and fades toward
				// white.
				tmp = (timer / duration) + 0.3f;
				_dummyMainRenderer.material.SetColor("_Color", new Color (1, tmp, tmp, 1));
				_dummyMainRenderer.material.SetFloat("_Brightness", currentAmount);
				yield return null;
			}
			// Restores white colour and normal brightness once the flash ends.
			_dummyMainRenderer.material.SetColor("_Color", new Color(1,1,1,1));
			_dummyMainRenderer.material.SetFloat("_Brightness", 1);
		}
		
		yield break;
	}

	public void DestroyDummy() {
		// Started by name, so the string must match the coroutine method's name.
		StartCoroutine("DestroyDummyEnum");
	}

	private IEnumerator DestroyDummyEnum() {
		Debug.Log("DESTRRRR!");
		TutorialManager.instance.DestroyedTargetDummyObjective();
		yield break;
	}
}
