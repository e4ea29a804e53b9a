using UnityEngine;

/// <summary>
/// Basic structure required to add a game to the mode
/// </summary>
public class IGame : MonoBehaviour {
	
}
