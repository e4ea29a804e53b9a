/*
 * Attaches hat and weapon objects to a character's head and hand transforms and places them using
 * each object's Asset default position, rotation and scale. Attaching clears the previous item
 * from that slot first. Every attached object is also recorded in a list that getAllAssets copies
 * out. If enabled, Start attaches copies of the configured defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetsOnCharacter : MonoBehaviour {

	public Transform head;
	public Transform weaponHand;
	
	private Transform hat;
	private Transform weapon;

	/// <summary>
	/// Nothing removes entries, so objects later hidden by removeHat or removeWeapon stay in this
	/// list.
	/// </summary>
	private List<GameObject> assets = new List<GameObject>();

	public bool setDefaultOnStart;
	public Transform defaultHatAsset;
	public Transform defaultWeaponAsset;

	void Start () {
		if (setDefaultOnStart == true) {
			setDefaultAssets();
		}
	}

	/// <summary>
	/// Requires an Asset component on the object. SetParent keeps the world pose, so the local
	/// position, rotation and scale are set afterwards from the Asset defaults.
	/// </summary>
	public void addHat(Transform hat) {
		// Runs before reparenting, so the incoming hat is not yet a child and is not hidden.
		removeHat();

		hat.SetParent(head);
		float scl = hat.GetComponent<Asset>().defaultScale;
		hat.transform.localPosition = hat.GetComponent<Asset>().defaultPosition;
		hat.transform.localRotation = Quaternion.Euler( hat.GetComponent<Asset>().defaultRotation );
		hat.transform.localScale = new Vector3(scl,scl,scl);

		this.hat = hat;
		assets.Add(this.hat.gameObject);
	}

	public void addWeapon(Transform weapon) {
		removeWeapon();
		
		weapon.SetParent(weaponHand);
		float scl = weapon.GetComponent<Asset>().defaultScale;
		weapon.transform.localPosition = weapon.GetComponent<Asset>().defaultPosition;
		weapon.transform.localRotation = Quaternion.Euler( weapon.GetComponent<Asset>().defaultRotation );
		weapon.transform.localScale = new Vector3(scl,scl,scl);
		
		this.weapon = weapon;
		assets.Add(weapon.gameObject);
	}

	public void removeHat() {
		// Deactivates rather than destroys each child tagged "Asset"; untagged children are left
		// alone.
		foreach(Transform child in head) {
			if(child.tag == "Asset"){
				child.gameObject.SetActive(false);
				hat = null;
			}
		}
	}

	public void removeWeapon() {
		foreach(Transform child in weaponHand) {
			if(child.tag == "Asset"){
				child.gameObject.SetActive(false);
				weapon = null;
			}
		}
	}

	/// <summary>
	/// Each default is copied at the world origin with no rotation before being attached, so the
	/// prefab itself is never reparented.
	/// </summary>
	public void setDefaultAssets() {
		if (defaultHatAsset != null) {
			Transform newAsset = (Transform)Instantiate(defaultHatAsset, Vector3.zero, Quaternion.identity);
			addHat(newAsset);
		}
		if (defaultWeaponAsset != null) {
			Transform newAsset = (Transform)Instantiate(defaultWeaponAsset, Vector3.zero, Quaternion.identity);
			addWeapon(newAsset);
		}
	}

	public GameObject[] getAllAssets () {
		return assets.ToArray();
	}
}
