/*
 * Passes an int state on to the TutorialGUI singleton's SetAnimatorState.
 */
using UnityEngine;

public class TutorialAnimatorState : MonoBehaviour {

    public void AnimatorState(int state)
    {
        TutorialGUI.instance.SetAnimatorState(state);
    }
}
