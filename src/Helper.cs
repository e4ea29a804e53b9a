/*
 * Static helpers that fetch a component lazily into a caller's cache, and that read or write a
 * Photon player's custom properties, falling back to a ref variable when offline.
 */
using UnityEngine;
using System.Collections;

public class Helper
{
	public static T GetCachedComponent<T>( GameObject gameObject, ref T cachedComponent ) where T : MonoBehaviour
	{
		if( cachedComponent == null )
		{
			cachedComponent = gameObject.GetComponent<T>();
		}
		
		return cachedComponent;
	}
	
	public static T GetCustomProperty<T>(PhotonView view, string property, T offlineValue, T defaultValue)
	{
		if (PhotonNetwork.offlineMode) {
			return offlineValue;
		}
		if (view != null && view.owner != null && view.owner.customProperties.ContainsKey(property)) {
			// Throws InvalidCastException if the stored value is not a T.
			return (T) view.owner.customProperties[property]; 
		}
		return defaultValue;
	}

	public static void SetCustomProperty<T>(PhotonView view, string property, ref T offlineVariable, T value)
	{
		if (PhotonNetwork.offlineMode) {
			offlineVariable = value;
		} else {
			var playerProps = new ExitGames.Client.Photon.Hashtable();
			playerProps.Add(property, value);
			// When online, view and view.owner must be non-null, and offlineVariable is left
			// untouched.
			view.owner.SetCustomProperties(playerProps);
		}
	}
}
