/*
 * Logs to the console mouse presses and hovers over this object's collider, plus left-button down
 * and up events during a hover.
 */
using UnityEngine;

public class TutorialOnClick : MonoBehaviour {
	
	private void OnMouseDown () {  
		Debug.Log ("down down donw");  
	}  
	
	private void OnMouseOver()
	{ 
		Debug.Log("over");
		if( Input.GetMouseButtonDown(0)) {
			Debug.Log("down");
		}
		if(Input.GetMouseButtonUp(0)) {
			Debug.Log("Up");
		}
	}

}
