using UnityEngine;

/// <summary>
/// Basic structure required to add round types for different games modes
/// </summary>
public class IRound {
	
}
