/*
 * Moves the camera through the waypoints in order on the fixed-update clock, then stops after the
 * last one.
 */
using UnityEngine;
using System.Collections;

public class FolowCammera : MonoBehaviour {

	// Use this for initialization

	public GameObject[] waypoints;
	public float speed; 
	private int currentWaypoint;
	void Start () {
		transform.position = waypoints[0].transform.position;
		currentWaypoint = 0;
		StartCoroutine(Folow());
		 
	}
	public IEnumerator Folow(){
		while(true){
			float journeyDistance = Vector3.Distance(transform.position,waypoints[currentWaypoint].transform.position);
			float distanceCovered = Time.fixedDeltaTime * speed;
			// Share of the remaining distance covered this step: speed 5 and fixedDeltaTime 0.02
			// give 0.1/2 = 0.05 at distance 2. The first step starts at distance zero, so waypoint
			// 0 is passed at once for any positive speed.
			float journeyFrac = distanceCovered/journeyDistance;
			transform.position = Vector3.Slerp(transform.position,waypoints[currentWaypoint].transform.position,journeyFrac);
			transform.rotation = Quaternion.Slerp(transform.rotation,waypoints[currentWaypoint].transform.rotation,journeyFrac);
			
			if(journeyFrac >= 1){
				currentWaypoint++;
			}
			if(currentWaypoint >= waypoints.Length){ 
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	

	}

}
