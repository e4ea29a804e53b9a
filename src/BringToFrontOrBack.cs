/*
 * Declares a UI component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BringToFrontOrBack : MonoBehaviour {
}
