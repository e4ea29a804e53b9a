/*
 * Keeps inspector-filled arrays of weapon and hat prefabs, each with an enabled flag. The getters
 * build a new list on every call with the entries that pass the filter. A static accessor finds
 * the scene's single instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetsList : MonoBehaviour {

	private static AssetsList _instance;
    /// <summary>
    /// The first read searches the scene and caches the result; if no AssetsList exists it returns
    /// null and searches again on the next read.
    /// </summary>
    public static AssetsList instance {
        get {
            if (_instance == null) 
                _instance = FindObjectOfType(typeof(AssetsList)) as AssetsList;

            return _instance;
        }
    }

    private AssetsList() { }

	[System.Serializable]
	public struct Weapons {
		public bool enabled;
		public GameObject weapon;
	}

	[System.Serializable]
	public struct Hats {
		public bool enabled;
		public GameObject hat;
	}

	public Weapons[] weapons;
	public Hats[] hats;

	/// <summary>
	/// An entry is returned only when its flag is set and its object carries an Asset component, so
	/// flagged objects without one are dropped.
	/// </summary>
	public List<GameObject> getWeapons(){
		List<GameObject> availableWeapons = new List<GameObject>();
		for (int n=0;n<weapons.Length;n++) {
			if (weapons[n].enabled == true && weapons[n].weapon.GetComponent<Asset>() != null) {
				availableWeapons.Add(weapons[n].weapon);
			}
		}
		return availableWeapons;
	}

	public List<GameObject> getHats(){
		List<GameObject> availableHats = new List<GameObject>();
		for (int n=0;n<hats.Length;n++) {
			if (hats[n].enabled == true && hats[n].hat.GetComponent<Asset>() != null) {
				availableHats.Add(hats[n].hat);
			}
		}
		return availableHats;
	}

	/// <summary>
	/// Collects enabled weapon entries only, with no Asset component check, so it can return
	/// objects that getWeapons would leave out.
	/// </summary>
	public List<GameObject> getAssets(){
		List<GameObject> availableWeapons = new List<GameObject>();
		for (int n=0;n<weapons.Length;n++) {
			if (weapons[n].enabled == true) {
				availableWeapons.Add(weapons[n].weapon);
			}
		}
		return availableWeapons;
	}

}
