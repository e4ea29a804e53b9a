/*
 * Switches Photon to offline mode and creates a hidden one-player room. Once the room exists, it
 * network-instantiates the _Lemur prefab at the origin with an instantiation data array.
 */
using UnityEngine;

public class TestLALALA : Photon.PunBehaviour {

	void Start() {
		PhotonNetwork.offlineMode = true;
		RoomOptions opt = new RoomOptions () { 
			maxPlayers = 1,
			isVisible = false
		};
		// A null room name lets Photon assign one.
		PhotonNetwork.CreateRoom(null, opt, null);
	}

	public override void OnCreatedRoom() {
		// team, class, skin, helmet and weapon, as GameManager sends them
		int characterClass = (int) GameData.CHARACTER_CLASS.LEMUR;
		// Team is 0; skin, helmet and weapon come from PlayerPrefs keys that include the class
		// number, and missing keys read as 0.
		object[] objData = new object[] { 0, characterClass, PlayerPrefs.GetInt("playerSelectedSkin_" + characterClass), PlayerPrefs.GetInt("playerSelectedHelmet_" + characterClass), PlayerPrefs.GetInt("playerSelectedWeapon_" + characterClass) };
		PhotonNetwork.Instantiate("_Lemur", Vector3.zero, Quaternion.identity, 0, objData);
	}
	
}
