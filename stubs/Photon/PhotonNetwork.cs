// Stand-in for Photon PUN (classic): PhotonNetwork, one local client that is its own master, on a server that holds
// only the rooms this client makes. Online replies arrive on a later frame (Engine.Post); offline ones at once.
// Callbacks go by name to every MonoBehaviour that defines them. A host or test can have remote players join/leave.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class NetworkingPeer
{
	public CloudRegionCode CloudRegion { get; internal set; }
}

public static class PhotonNetwork
{
	// ConnectUsingSettings picks the best region by ping; with no network to ping, this default.
	public const CloudRegionCode settingsRegion = CloudRegionCode.eu;
	public static bool automaticallySyncScene, autoJoinLobby;   // no other client here follows the master's scene
	public static int sendRate, sendRateOnSerialize;
	public static NetworkingPeer networkingPeer { get; private set; }
	public static PhotonPlayer player { get; private set; }

	static bool offline, busy;
	static ConnectionState state;
	static Room onlineRoom, offlineRoom;
	static List<PhotonPlayer> remotes;
	static int gen, lastActor;
	static double nextSerialize;

	static PhotonNetwork()
	{
		Reset();
		Engine.Resetting += Reset;
		Engine.FrameEnd += SerializeViews;
	}

	static void Reset()
	{
		gen++; offline = busy = false; state = ConnectionState.Disconnected; onlineRoom = offlineRoom = null;
		sendRate = 20; sendRateOnSerialize = 10; automaticallySyncScene = false; autoJoinLobby = true;
		networkingPeer = new NetworkingPeer(); player = new PhotonPlayer(-1, ""); remotes = new List<PhotonPlayer>();
		lastActor = 0; nextSerialize = 0;
	}

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			if (state == ConnectionState.Connecting) Disconnect();
			offline = value; offlineRoom = null; player.ID = -1;
			if (value) Send("OnConnectedToMaster");
		}
	}

	public static bool connected { get { return offline || state == ConnectionState.Connected; } }
	public static ConnectionState connectionState { get { return offline ? ConnectionState.Connected : state; } }
	public static Room room { get { return offline ? offlineRoom : onlineRoom; } }
	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return offline || onlineRoom != null; } }   // the room's creator, and nobody else can take over
	public static PhotonPlayer masterClient { get { return isMasterClient ? player : null; } }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static double time { get { return Math.Round((double)Time.realtimeSinceStartup, 3); } }
	public static int GetPing() { return 0; }   // no network, no round trip

	public static PhotonPlayer[] playerList
	{
		get { var list = new List<PhotonPlayer> { player }; list.AddRange(remotes); return list.ToArray(); }
	}

	internal static PhotonPlayer FindPlayer(int id)
	{
		return id == player.ID ? player : remotes.Find(p => p.ID == id);
	}

	// ---- connection ----
	public static bool ConnectUsingSettings(string gameVersion) { return Connect(settingsRegion, "ConnectUsingSettings()"); }
	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion) { return Connect(region, "ConnectToRegion()"); }

	static bool Connect(CloudRegionCode region, string call)
	{
		if (state != ConnectionState.Disconnected) { Debug.LogWarning(call + " failed. Can only connect while in state 'Disconnected'. Current state: " + state); return false; }
		if (offline) { offlineMode = false; Debug.LogWarning(call + " disabled the offline mode. No longer offline."); }
		state = ConnectionState.Connecting;
		networkingPeer.CloudRegion = region;
		Later(() => { state = ConnectionState.Connected; Send("OnConnectedToPhoton"); ToMaster(); });
		return true;
	}

	// PUN classic: with autoJoinLobby the client joins the lobby instead of calling OnConnectedToMaster.
	static void ToMaster() { Send(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster"); }

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false; offlineRoom = null; player.ID = -1; state = ConnectionState.Disconnected;
			Send("OnDisconnectedFromPhoton");
			return;
		}
		if (state != ConnectionState.Connected && state != ConnectionState.Connecting)
		{
			if (state == ConnectionState.Disconnected) Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + state);
			return;
		}
		state = ConnectionState.Disconnecting; gen++; busy = false;
		Later(() =>
		{
			state = ConnectionState.Disconnected;
			if (onlineRoom != null) LeftRoom(true, false);
			Send("OnDisconnectedFromPhoton");
		});
	}

	// ---- rooms ----
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby = null)
	{
		roomOptions = roomOptions ?? new RoomOptions();
		if (offline) return EnterOfflineRoom(roomOptions, "CreateRoom");
		if (!OnMaster("CreateRoom")) return false;
		busy = true;
		Later(() =>
		{
			busy = false;
			onlineRoom = new Room { maxPlayers = roomOptions.maxPlayers };
			Joined();
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (offline) return EnterOfflineRoom(new RoomOptions(), "JoinRandomRoom");
		if (!OnMaster("JoinRandomRoom")) return false;
		busy = true;
		// The server holds only rooms this client made, and it is in none of them now: no match.
		Later(() => { busy = false; Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" }); });
		return true;
	}

	public static bool LeaveRoom()
	{
		if (offline) { if (offlineRoom != null) LeftRoom(false); return true; }
		if (onlineRoom == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state); return false; }
		Later(() => { LeftRoom(true); ToMaster(); });
		return true;
	}

	static bool OnMaster(string call)
	{
		if (state == ConnectionState.Connected && onlineRoom == null && !busy) return true;
		Debug.LogError(call + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	static bool EnterOfflineRoom(RoomOptions options, string call)
	{
		if (offlineRoom != null) { Debug.LogError(call + " failed. In offline mode you still have to leave a room to enter another."); return false; }
		offlineRoom = new Room { maxPlayers = options.maxPlayers };
		Joined();
		return true;
	}

	static void Joined()
	{
		lastActor = player.ID = 1;
		Send("OnCreatedRoom");
		Send("OnJoinedRoom");
	}

	// Leaving cleans up: remote players go, objects instantiated in the room are destroyed. A disconnect
	// answers with OnDisconnectedFromPhoton alone; only LeaveRoom gives OnLeftRoom.
	static void LeftRoom(bool online, bool notify = true)
	{
		if (online) onlineRoom = null; else offlineRoom = null;
		remotes.Clear(); player.ID = -1;
		foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>()) if (v.instantiated) Object.Destroy(v.gameObject);
		if (notify) Send("OnLeftRoom");
	}

	public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }
	public static void LoadLevel(int levelNumber) { SceneManager.LoadScene(levelNumber); }

	// ---- remote players (host/test-facing) ----
	// A remote player joins the online room (gets the next actor number); null when the server would refuse.
	public static PhotonPlayer AddRemotePlayer(string name, Hashtable props)
	{
		Room r = onlineRoom;
		if (offline || r == null || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers))
		{
			Debug.LogWarning("Remote player " + name + " can't join: no online room with space.");
			return null;
		}
		var p = new PhotonPlayer(++lastActor, name);
		p.SetCustomProperties(props);
		remotes.Add(p);
		Send("OnPhotonPlayerConnected", p);
		return p;
	}

	// A remote player leaves: its instantiated objects are destroyed; this client stays master.
	public static void RemoveRemotePlayer(PhotonPlayer p)
	{
		if (!remotes.Remove(p)) return;
		foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>()) if (v.instantiated && v.ownerId == p.ID) Object.Destroy(v.gameObject);
		Send("OnPhotonPlayerDisconnected", p);
	}

	// ---- network objects ----
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return CanInstantiate(prefabName) ? Spawn(prefabName, position, rotation, data, player, player.ID) : null;
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!CanInstantiate(prefabName)) return null;
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		return Spawn(prefabName, position, rotation, data, player, 0);
	}

	// Host/test-facing: the copy that a remote player's Instantiate makes on this client (owned by that player).
	public static GameObject InstantiateRemote(PhotonPlayer sender, string prefabName, Vector3 position, Quaternion rotation, object[] data)
	{
		return Spawn(prefabName, position, rotation, data, sender, sender.ID);
	}

	static bool CanInstantiate(string prefabName)
	{
		if (connected && inRoom) return true;
		Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionState: " + connectionState);
		return false;
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, PhotonPlayer sender, int owner)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		PhotonView[] views = prefab == null ? null : prefab.GetComponentsInChildren<PhotonView>(true);
		if (views == null || views.Length == 0)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder and has a PhotonView.");
			return null;
		}
		// As in PUN, the prefab's views carry the setup while it is copied, so the copy's Awake sees owner and data.
		Setup(views, owner, data, true);
		GameObject go;
		try { go = (GameObject)Object.Instantiate(prefab, position, rotation); }
		finally { Setup(views, 0, null, false); }
		Setup(go.GetComponentsInChildren<PhotonView>(true), owner, data, true);
		var info = new PhotonMessageInfo(sender, time, null);
		foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>()) Engine.Message(mb, "OnPhotonInstantiate", info);
		return go;
	}

	static void Setup(PhotonView[] views, int owner, object[] data, bool instantiated)
	{
		foreach (PhotonView v in views) { v.ownerId = owner; v.instantiationData = data; v.instantiated = instantiated; }
	}

	public static void Destroy(GameObject targetGo)
	{
		PhotonView v = targetGo == null ? null : targetGo.GetComponent<PhotonView>();
		if (v == null) Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
		else if (!v.instantiated) Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + targetGo.name);
		else if (!v.isMine && !isMasterClient) Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + targetGo.name);
		else Object.Destroy(targetGo);
	}

	// ---- serialization: while others are in the room, every 1/sendRateOnSerialize s at frame end;
	// no remote copy lives here to receive what is written ----
	static void SerializeViews()
	{
		if (room == null || remotes.Count == 0 || time < nextSerialize) return;
		nextSerialize = time + 1.0 / sendRateOnSerialize;
		foreach (PhotonView v in Object.FindObjectsOfType<PhotonView>())
		{
			if (!v.isMine || v.ObservedComponents == null || v.ObservedComponents.Count == 0) continue;
			var stream = new PhotonStream(true, null);
			var info = new PhotonMessageInfo(player, time, v);
			foreach (Component c in v.ObservedComponents)
				if (c != null && c.GetType().GetMethod("OnPhotonSerializeView") is MethodInfo m) Call(c, m, new object[] { stream, info });
		}
	}

	// ---- messages ----
	static void Later(Action a)
	{
		int g = gen;
		Engine.Post(() => { if (g == gen) a(); });
	}

	// A PUN callback to every MonoBehaviour that defines it.
	static void Send(string name, object arg = null)
	{
		foreach (UnityEngine.MonoBehaviour mb in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>()) Engine.Message(mb, name, arg);
	}

	// Runs a Photon message as Unity would: an exception is logged and the caller goes on.
	internal static void Call(object target, MethodInfo m, object[] args)
	{
		try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		catch (Exception e) { Debug.LogException(e); }
	}
}
