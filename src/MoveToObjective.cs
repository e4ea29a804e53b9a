/*
 * Tells the tutorial manager when a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class MoveToObjective : MonoBehaviour {

	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            TutorialManager.instance.ReachedMoveToObjective();
        }
    }
}
