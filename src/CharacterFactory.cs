using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// One saved placement of an item on a character: local position, Euler rotation in degrees and
/// local scale under a bone path. Scale defaults to zero, so a record must set it or the item is
/// placed with zero size.
/// </summary>
[Serializable]
public class AssetData
{
	public int characterID = 0;
	public int assetID = 0;
	public float posX = 0;
	public float posY = 0;
	public float posZ = 0;
	public float rotX = 0;
	public float rotY = 0;
	public float rotZ = 0;
	public float scaX = 0;
	public float scaY = 0;
	public float scaZ = 0;

	/// <summary>
	/// Helmet placement reads only hatPath and weapon placement reads only weaponPath; each is a
	/// path passed to Transform.Find under the character root.
	/// </summary>
	public string hatPath = null;
	public string weaponPath = null;
}

public class CharacterFactory : MonoBehaviour {
	public enum CharactersList
	{
		All,
		Lemur,
		SlowLoris,
		RedPanda,
		Meerkat,
		Echidnas,
		Leopard,
		PolarBear
	}
	
	[System.Serializable]
	public struct CharacterStruct{
		
		public int characterID;
		public string characterName;
		public GameObject characterObject;
		public GameObject animatorOnlyObject;
		public string rendererPath;
		/// <summary>
		/// Two materials per skin: body at skinId*2 and eyes at skinId*2+1. For example, skin 2
		/// uses entries 4 and 5, so the array length must be twice the skin count.
		/// </summary>
		public Material[] skins;
		public Sprite[] icons;
	}
	
	[System.Serializable]
	public struct HelmetStruct{
		public int assetID;
		public string helmetName;
		public GameObject helmeObject;
		public CharactersList selectedCharacter;
		public Sprite icon;
	}
	
	[System.Serializable]
	public struct WeaponStruct{
		public int assetID;
		public string weaponName;
		public GameObject weaponObject;
		public CharactersList selectedCharacter;
		public Sprite icon;
	}

	/// <summary>
	/// Lets the formatter resolve only AssetData; any other type name throws, which LoadAssetsData
	/// treats as the end of the data.
	/// </summary>
	private sealed class AssetDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(AssetData).FullName) {
				return typeof(AssetData);
			}
			throw new SerializationException("Unexpected type in assets data: " + typeName);
		}
	}
	
	private static CharacterFactory _instance;
	
	[Header("Characters list")]
	public CharacterStruct[] characters;
	[Header("Hats list")]
	public HelmetStruct[] helmets;
	[Header("Weapons list")]
	public WeaponStruct[] weapons;
	
	[Space(10)]
	[Header("These are used only in podium scene.")]
	public GameObject[] characterWrappers;
	public GameObject[] animatorObjects;
	public GameObject animationWrapper;
	private GameObject helmet;
	private GameObject weapon;

	[HideInInspector]
	public int selectedCharacter = 0;
	[HideInInspector]
	public int selectedWeapon = 0;
	[HideInInspector]
	public int selectedHat = 0;
	[HideInInspector]
	public int characterID = 1;
	[HideInInspector]
	public int weaponID = 0;
	[HideInInspector]
	public int hatID = 0;
	[HideInInspector]
	public GameObject hatAsset = null;
	[HideInInspector]
	public GameObject weaponAsset = null;

	/// <summary>
	/// Null until the first item placement triggers LoadAssetsData.
	/// </summary>
	public List<AssetData> dataList;
	[HideInInspector]
	public string _assetsDataFileName = "assets.bin";
	[HideInInspector]
	public string hatPath = string.Empty;
	[HideInInspector]
	public string weaponPath = string.Empty;

	private CharacterFactory() {
	}
	
	// Singleton instance initialization - Lazy access implementation
	public static CharacterFactory instance {
		get{
			if (_instance == null){
				_instance = FindObjectOfType(typeof(CharacterFactory)) as CharacterFactory;
			}
			return _instance;
		}
	}

	/// <summary>
	///     This method creates a character and applies all received properties.
	///     In order to change properties to an existing character, use UpdateCharacter method.
	/// </summary>
	/// <param name="characterId">The character identifier.</param>
	/// <param name="skinId">The skin identifier.</param>
	/// <param name="helmetId">The helmet identifier.</param>
	/// <param name="weaponId">The weapon identifier.</param>
	/// <param name="powerupIds">The powerup identifiers.</param>
	/// <param name="position">The position.</param>
	/// <param name="orientation">The orientation.</param>
	/// <param name="isAnimationOnlyCharacter">Is animation only character.</param>
	/// <returns></returns>
	public GameObject CreateCharacter(int characterId, int skinId, int helmetId, int weaponId, int[] powerupIds, Vector3 position, Quaternion orientation, bool isAnimationOnlyCharacter)
	{
		GameObject character;

		if (isAnimationOnlyCharacter)
		{
			// characterId is used as an index into characters, not matched against the characterID
			// field.
			character = (GameObject)Instantiate(characters[characterId].animatorOnlyObject, position, orientation);
		}
		else
		{
			character = (GameObject)Instantiate(characters[characterId].characterObject, position, orientation);
		}

		return UpdateCharacter(character, characterId, skinId, helmetId, weaponId, powerupIds, position, orientation);
	}

	/// <summary>
	///     This method updates all properties passed to a existing character.
	/// </summary>
	/// <param name="character">The character.</param>
	/// <param name="characterId">The character identifier.</param>
	/// <param name="skinId">The skin identifier.</param>
	/// <param name="helmetId">The helmet identifier.</param>
	/// <param name="weaponId">The weapon identifier.</param>
	/// <param name="powerups">The powerups.</param>
	/// <param name="position">The position.</param>
	/// <param name="orientation">The orientation.</param>
	/// <returns></returns>
	public GameObject UpdateCharacter(GameObject character, int characterId, int skinId, int helmetId, int weaponId, int[] powerups, Vector3 position, Quaternion orientation)
	{
		character.transform.Find(characters[characterId].rendererPath).GetComponent<SkinnedMeshRenderer>().material = characters[characterId].skins[skinId*2];
		character.transform.Find(characters[characterId].rendererPath + "_eyes").GetComponent<SkinnedMeshRenderer>().material = characters[characterId].skins[skinId * 2 + 1];

		// Skins are always applied; the saved placements are read only when an item id is above 0.
		if(helmetId > 0 || weaponId > 0){
			//load path from data file
			if(dataList == null){
				// Loaded only when null. An empty list from a failed load is not retried here,
				// unlike the Change methods, which also reload on empty.
				LoadAssetsData();
			}

			// The weapon check runs first, so a record whose assetID equals both weaponId and
			// helmetId places only a weapon. An id of 0 still matches records and items whose
			// assetID is 0.
			for(int i = 0; i < dataList.Count; i ++){
				if(dataList[i].characterID == characterId && dataList[i].assetID == weaponId){

					//iterate weapons
					for(int j = 0; j < weapons.Length; j ++){
						if(weapons[j].assetID == weaponId){
							//create weapon
							var pos = new Vector3(dataList[i].posX,dataList[i].posY,dataList[i].posZ);
							var rot = new Vector3(dataList[i].rotX,dataList[i].rotY,dataList[i].rotZ);
							var sca = new Vector3(dataList[i].scaX,dataList[i].scaY,dataList[i].scaZ);
							var w = (GameObject)Instantiate(weapons[j].weaponObject);
							// Setting parent keeps the world pose, so the local values below must
							// be applied afterwards to get the stored placement.
							w.transform.parent = character.transform.Find(dataList[i].weaponPath);
							w.transform.localPosition = pos;
							w.transform.localRotation = Quaternion.Euler(rot);
							w.transform.localScale = sca;
							break;
						}
					}
				}else if(dataList[i].characterID == characterId && dataList[i].assetID == helmetId){
					//iterate hats

					for(int j = 0; j < helmets.Length; j ++){
						if(helmets[j].assetID == helmetId){
							//create hat

							var pos = new Vector3(dataList[i].posX,dataList[i].posY,dataList[i].posZ);
							var rot = new Vector3(dataList[i].rotX,dataList[i].rotY,dataList[i].rotZ);
							var sca = new Vector3(dataList[i].scaX,dataList[i].scaY,dataList[i].scaZ);
							var h = (GameObject)Instantiate(helmets[j].helmeObject);
							h.transform.parent = character.transform.Find(dataList[i].hatPath);
							h.transform.localPosition = pos;
							h.transform.localRotation = Quaternion.Euler(rot);
							h.transform.localScale = sca;
							break;
						}
					}
				}
			}
		}
		return character;
	}

	/// <summary>
	///     This method updates the weapon of a given character with the received characterID
	/// </summary>
	/// <param name="assetId">The asset identifier.</param>
	/// <param name="character">The character.</param>
	/// <param name="characterID">The character identifier.</param>
	/// <returns></returns>
	public bool ChangeWeapon(int assetId, GameObject character, int characterID){
		if(dataList == null || dataList.Count == 0){
			LoadAssetsData();
		}
		// Returns false and changes nothing unless the weapon exists in weapons and has a record
		// for this characterID.
		for(int j = 0; j < weapons.Length; j ++){
			if(weapons[j].assetID == assetId){
				//create weapon
				for(int i = 0; i < dataList.Count; i ++){
					if(dataList[i].assetID == assetId && dataList[i].characterID == characterID){
						var pos = new Vector3(dataList[i].posX,dataList[i].posY,dataList[i].posZ);
						var rot = new Vector3(dataList[i].rotX,dataList[i].rotY,dataList[i].rotZ);
						var sca = new Vector3(dataList[i].scaX,dataList[i].scaY,dataList[i].scaZ);

						var dPath = dataList[i].weaponPath;
						
						// Clears children with a MeshRenderer under the bone so only the new
						// weapon remains. Children without one are kept. Destroy is deferred to
						// the end of the frame.
						foreach (Transform child in character.transform.Find(dPath).transform) {
							if (child.GetComponent<MeshRenderer>() != null) {
								Destroy(child.gameObject);
							}
						}

						var w = (GameObject)Instantiate(weapons[j].weaponObject);
						w.transform.parent = character.transform.Find(dPath);
						w.transform.localPosition = pos;
						w.transform.localRotation = Quaternion.Euler(rot);
						w.transform.localScale = sca;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	///     This method updates the helmet of a given character with the received characterID
	/// </summary>
	/// <param name="assetId">The asset identifier.</param>
	/// <param name="character">The character.</param>
	/// <param name="characterID">The character identifier.</param>
	/// <returns></returns>
	public bool ChangeHelmet(int assetId, GameObject character, int characterID){
		if(dataList == null || dataList.Count == 0){
			LoadAssetsData();
		}

		// Removing uses the hatPath of the record for helmets[0], so that entry and its record for
		// this character must exist to know which bone to clear.
		if(assetId == 0){
			//remove hat
			for(int i = 0; i < dataList.Count; i ++){
				if(dataList[i].assetID == helmets[0].assetID && dataList[i].characterID == characterID){
					var dPath = dataList[i].hatPath;
					foreach (Transform child in character.transform.Find(dPath).transform) {
						if (child.GetComponent<MeshRenderer>() != null) {
							Destroy(child.gameObject);
						}
					}
					break;
				}
			}
		}else{
			//change hat
			for(int j = 0; j < helmets.Length; j ++){
				if(helmets[j].assetID == assetId){
					for(int i = 0; i < dataList.Count; i ++){
						if(dataList[i].assetID == assetId && dataList[i].characterID == characterID){
							var pos = new Vector3(dataList[i].posX,dataList[i].posY,dataList[i].posZ);
							var rot = new Vector3(dataList[i].rotX,dataList[i].rotY,dataList[i].rotZ);
							var sca = new Vector3(dataList[i].scaX,dataList[i].scaY,dataList[i].scaZ);

							var dPath = dataList[i].hatPath;
							
							foreach (Transform child in character.transform.Find(dPath).transform) {
								if (child.GetComponent<MeshRenderer>() != null) {
									Destroy(child.gameObject);
								}
							}
							
							var h = (GameObject)Instantiate(helmets[j].helmeObject);
							h.transform.parent = character.transform.Find(dataList[i].hatPath);
							h.transform.localPosition = pos;
							h.transform.localRotation = Quaternion.Euler(rot);
							h.transform.localScale = sca;
							return true;
						}
					}
				}
			}
		}
		// Also returned after a hat is removed, so false does not mean nothing happened.
		return false;
	}

	/// <summary>
	///     This method updates the skin of a given character with the received characterID
	/// </summary>
	/// <param name="skinId">The skin identifier.</param>
	/// <param name="character">The character.</param>
	/// <param name="characterID">The character identifier.</param>
	/// <returns></returns>
	public bool ChangeSkin(int skinId, GameObject character, int characterID){
		if(dataList == null || dataList.Count == 0){
			LoadAssetsData();
		}

		// Matches on the characterID field, whereas UpdateCharacter indexes characters by
		// position.
		for(int k = 0; k < characters.Length; k ++){
			if(characters[k].characterID == characterID){
				character.transform.Find(characters[k].rendererPath).GetComponent<SkinnedMeshRenderer>().material = characters[k].skins[skinId*2];
				character.transform.Find(characters[k].rendererPath + "_eyes").GetComponent<SkinnedMeshRenderer>().material = characters[k].skins[skinId * 2 + 1];
				return true;
			}
		}
		return false;
	}

	/// <summary>
	///     This method removes an eventual hat from a character object
	/// </summary>
	/// <param name="character">The character.</param>
	public void RemoveHelmet(GameObject character){}

	/// <summary>
	///     This method returns an array of all characters available in the game.
	/// </summary>
	/// <returns></returns>
	public CharacterStruct[] getAllCharacters()
	{
		return characters;
	}

	/// <summary>
	///     This method gets the character object from a given character number.
	/// </summary>
	/// <param name="i">The i.</param>
	/// <returns></returns>
	public GameObject getCharacterObject(int i)
	{
		return characters[i].characterObject;
	}

	/// <summary>
	///     This method returns an array of all characters in their respective standard positions.
	///     This characters are the ones used in podium, lobby and minigames
	/// </summary>
	/// <returns></returns>
	public GameObject[] getAllCharactersNonPlayable()
	{
		return getAllCharactersNonPlayable(Vector3.zero);
	}

	/// <summary>
	///     This method returns an array of all characters in any non playable position.
	///     This characters are the ones used in podium, lobby and minigames
	/// </summary>
	/// <param name="rotation">The rotation.</param>
	/// <returns></returns>
	public GameObject[] getAllCharactersNonPlayable(Vector3 rotation)
	{
		// One instance per entry, each at the origin with the given rotation and no items.
		// animatorObjects must be at least as long as characters.
		GameObject[] c = new GameObject[characters.Length];
		for(int i = 0; i < characters.Length; i++){
			c[i] = CreateCharacterNonPlayable(i, string.Empty, string.Empty, Vector3.zero, rotation);
		}
		return c;
	}

	/// <summary>
	///     This method gets an array with all hats available.
	/// </summary>
	/// <returns></returns>
	public HelmetStruct[] getHelmetsAll()
	{
		return helmets;
	}

	/// <summary>
	///     This method gets an array with all weapons available
	/// </summary>
	/// <returns></returns>
	public WeaponStruct[] getWeaponsAll()
	{
		return weapons;
	}

	private void LoadAssetsData()
	{
		try{
			// Creates an empty file on first run so the FileMode.Open below finds one. If this
			// fails it is only logged, and the open then throws.
			if(File.Exists(Application.persistentDataPath+"/"+_assetsDataFileName) == false){
				File.WriteAllText(Application.persistentDataPath+"/"+_assetsDataFileName, string.Empty);
			}
		}catch(Exception e){
			Debug.Log(e);
		}

		IFormatter formatter = new BinaryFormatter();
		formatter.Binder = new AssetDataBinder();
		
		Stream stream = new FileStream(Application.persistentDataPath+"/"+_assetsDataFileName, 
			FileMode.Open, 
			FileAccess.Read, 
			FileShare.Read);
		dataList = new List<AssetData>();
		// Records are read back to back until the end of the stream. The first one that fails to
		// deserialize stops the read and keeps those before it; an empty file gives an empty list.
		while (stream.Position != stream.Length) {
			try{
				dataList.Add((AssetData)formatter.Deserialize(stream));
			}catch(Exception){
				break;
			}
		}
		stream.Close();
	}

	/// <summary>
	///     This method creates a character for podium scene
	/// </summary>
	/// <param name="characterNumber">The character number.</param>
	/// <param name="helmetName">Name of the helmet.</param>
	/// <param name="weaponName">Name of the weapon.</param>
	/// <param name="position">The position.</param>
	/// <param name="rotation">The rotation.</param>
	/// <returns></returns>
	public GameObject CreateCharacterNonPlayablePodium(int characterNumber, string helmetName, string weaponName, Vector3 position, Vector3 rotation){
		// Items are matched by name, first match wins, and attached to fixed bone paths at scale
		// 1. They are left inactive, so they stay hidden until something enables them.
		var character = (GameObject)Instantiate(characters[characterNumber].characterObject, new Vector3(0,0,0), Quaternion.Euler(0,0,0));
		for (int i = 0; i < helmets.Length; i++) {
			if (helmets[i].helmetName == helmetName) {
				var h = (GameObject)Instantiate(helmets[i].helmeObject);
				h.transform.parent = character.transform.Find("rig/DEF-root/DEF-spine1/DEF-spine2/DEF-spine3/DEF-neck/DEF-head");
				h.transform.localScale = new Vector3(1,1,1);
				h.gameObject.SetActive (false);
				break;
			}
		}
		for (int i = 0; i < weapons.Length; i++) {
			if (weapons[i].weaponName == weaponName) {
				var w = (GameObject)Instantiate(weapons[i].weaponObject);
				w.transform.parent = character.transform.Find("rig/DEF-root/DEF-spine1/DEF-spine2/DEF-spine3/DEF-shoulder.L/DEF-upper_arm.L/DEF-forearm.L/DEF-hand.L/DEF-weapon.L");
				w.transform.localScale = new Vector3(1,1,1);
				w.gameObject.SetActive (false);
				break;
			}
		}

		return character;
	}

	/// <summary>
	///     This method creates a playable character in its standard position and with the standard items
	/// </summary>
	/// <param name="characterNumber">The character number.</param>
	/// <returns></returns>
	public GameObject CreateCharacterNonPlayable(int characterNumber){
		return CreateCharacterNonPlayable(characterNumber, string.Empty, string.Empty, Vector3.zero, Vector3.zero);
	}

	/// <summary>
	///     This method creates a playable character in any position with custom items
	/// </summary>
	/// <param name="characterNumber">The character number.</param>
	/// <param name="helmetName">Name of the helmet.</param>
	/// <param name="weaponName">Name of the weapon.</param>
	/// <param name="position">The position.</param>
	/// <param name="rotation">The rotation.</param>
	/// <returns></returns>
	public GameObject CreateCharacterNonPlayable(int characterNumber, string helmetName, string weaponName, Vector3 position, Vector3 rotation){
		// Zeros are passed because placement goes to the animator wrapper below, not the
		// character.
		var character = CreateCharacterNonPlayablePodium(characterNumber, helmetName, weaponName, Vector3.zero, Vector3.zero);
		character.name = characters[characterNumber].characterName;

		// The character is parented under this wrapper, so the wrapper is what gets returned.
		var animatorObj = (GameObject)Instantiate(animatorObjects[characterNumber], position, Quaternion.Euler(rotation));
		character.transform.parent = animatorObj.transform;
		var anim = animatorObj.GetComponent<Animator>();
		// The off/on toggle runs after parenting, so the Animator is re-enabled with the character
		// already in its hierarchy before idle is forced.
		animatorObj.SetActive (false);
		animatorObj.SetActive (true);
		anim.SetBool ("isIdle", true);
		anim.Play ("idle01", 0);
		return animatorObj;
	}

	/// <summary>
	///     This method creates a character for podium scene
	/// </summary>
	/// <param name="characterNumber">The character number.</param>
	/// <param name="helmetName">Name of the helmet.</param>
	/// <param name="weaponName">Name of the weapon.</param>
	/// <returns></returns>
	public GameObject CreateCharacterForPodium(int characterNumber, string helmetName, string weaponName){
		return CreateCharacterNonPlayable(characterNumber, helmetName, weaponName, Vector3.zero, Vector3.zero);
	}
}
