/*
 * Holds the data for one equippable weapon, hat or armor item: which character class may use it, a
 * default local position, rotation and uniform scale, and a second set of these named for the
 * store.
 */
using UnityEngine;

public class Asset : MonoBehaviour {

	[Header("Basic info")]
	public string name;
	public assetType type;
	public characterRestriction character;
	public Vector3 defaultRotation;
	public Vector3 storeRotation;

	[Header("Default transform values")]
	public Vector3 defaultPosition = new Vector3(0f,0f,0f);
	public float defaultScale = 1f;
	
	[Header("Store transform values")]
	public Vector3 storePosition = new Vector3(0f,0f,0f);
	public float storeScale = 130f;

	public enum assetType{
		weapon,
		hat,
		armor
	}

	public enum characterRestriction{
		_Archer,
		_Mage,
		_Rogue,
		_Warrior
	}

	public string getAssetType() {
		return type.ToString();
	}

	/// <summary>
	/// The enum names include their leading underscore, so this returns strings such as "_Mage".
	/// </summary>
	public string getAssetCharacterRestriction() {
		return character.ToString();
	}

	/// <summary>
	/// Returns the declaration index: _Archer is 0, _Mage 1, _Rogue 2 and _Warrior 3.
	/// </summary>
	public int getAssetCharacterRestrictionNumber() {
		return (int)character;
	}
}
