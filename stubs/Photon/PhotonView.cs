// Stand-in for Photon PUN (classic): PhotonView (view id, owner, instantiation data, observed components, RPCs run
// at once on this client when the target includes it) and the Photon.MonoBehaviour / Photon.PunBehaviour bases.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
	public int ownerId;                        // actor number of the owner; 0 for scene views (the master controls them)
	public object[] instantiationData;
	public List<Component> ObservedComponents = new List<Component>();   // their OnPhotonSerializeView runs while others are in the room
	public bool instantiated;                  // made by PhotonNetwork.Instantiate/InstantiateSceneObject

	public bool isSceneView { get { return ownerId == 0; } }
	public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }
	// Mine when I own it, or when its owner is not in the room (a scene view) and I am the master.
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (owner == null && PhotonNetwork.isMasterClient); } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		Send(methodName, target == PhotonTargets.All || target == PhotonTargets.AllBuffered, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		Send(methodName, targetPlayer == PhotonNetwork.player, parameters);
	}

	void Send(string methodName, bool local, object[] parameters)
	{
		if (!PhotonNetwork.connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
		if (!PhotonNetwork.inRoom) Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
		if (!local) return;   // no other client is here to run it
		parameters = parameters ?? new object[0];
		var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
			{
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = parameters;
				if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
				{
					args = new object[ps.Length];
					parameters.CopyTo(args, 0);
					args[ps.Length - 1] = info;
				}
				if (ps.Length != args.Length) { Debug.LogError("PhotonView on " + name + " has no method \"" + methodName + "\" that takes " + parameters.Length + " argument(s)"); continue; }
				PhotonNetwork.Call(mb, m, args);
			}
		if (!found) Debug.LogError("PhotonView on " + name + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property!");
	}

	static readonly Dictionary<string, List<MethodInfo>> rpcCache = new Dictionary<string, List<MethodInfo>>();

	// [PunRPC] methods of that name as PUN finds them: the type's instance methods, public or not, which leave out a base's private ones.
	static List<MethodInfo> RpcMethods(Type type, string name)
	{
		string key = type.FullName + ":" + name;
		List<MethodInfo> list;
		if (rpcCache.TryGetValue(key, out list)) return list;
		list = new List<MethodInfo>();
		foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (m.Name == name && m.IsDefined(typeof(PunRPC), true)) list.Add(m);
		return rpcCache[key] = list;
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		[NonSerialized] PhotonView pvCache;
		public PhotonView photonView
		{
			get { if (pvCache == null) pvCache = GetComponent<PhotonView>(); return pvCache; }
		}
	}

	// Base with the PUN callbacks src overrides; PhotonNetwork sends them by name to every MonoBehaviour.
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
	}
}
