/*
 * Button handlers that scroll a Scrollbar by one item step, animated over ten fixed updates.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]

public class StoreItemsScroll : MonoBehaviour{
	public Scrollbar Target;
	public GameObject GridHorizontal;
	public Button TheOtherButton;
	private float Step = 0.0905f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void Increment(){
		int count = GridHorizontal.transform.childCount;
		// Step is 1/(childCount - 4); 14 children give 0.1. With exactly 4 children the step is
		// infinite, so the clamp below sends the value straight to the end.
		Step = 1f / (count - 4);

		float startValue = Target.value;
		float endValue = Target.value + Step;

		// The clamp keeps the target inside the scrollbar range of 0 to 1.
		if (endValue > 1f) {
			endValue = 1f;
		}

		StartCoroutine(smoothScroll(startValue, endValue));
	}

	public void Decrement(){
		int count = GridHorizontal.transform.childCount;
		Step = 1f / (count - 4);

		float startValue = Target.value;
		float endValue = Target.value - Step;

		if (endValue < 0) {
			endValue = 0;
		}
		StartCoroutine(smoothScroll(startValue,endValue));
	}

	private System.Collections.IEnumerator smoothScroll(float startValue, float endValue){
		for (int i=0; i<10; i++){
			float lala = i/9f;
			// i/9 runs from 0 to 1 across the ten iterations, so the last one lands exactly on
			// endValue.
			Target.value = Mathf.Lerp(startValue, endValue, i/9f);
			yield return new WaitForFixedUpdate();
		}
	}
}
