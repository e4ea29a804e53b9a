using UnityEngine;

public class TestLALALA : Photon.PunBehaviour {

	void Start() {
		// Offline mode lets CreateRoom succeed without a server, so OnCreatedRoom fires locally.
		PhotonNetwork.offlineMode = true;
		RoomOptions opt = new RoomOptions () { 
			maxPlayers = (byte)1,
			isVisible = false
		};
		PhotonNetwork.CreateRoom(null, opt, null);
	}

	public override void OnCreatedRoom() {
		PhotonNetwork.Instantiate("_Lemur", Vector3.zero, Quaternion.identity, 0);
	}
	
}
