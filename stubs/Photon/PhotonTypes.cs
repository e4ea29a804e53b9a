// Stand-in for Photon PUN (classic): the small value types, enums and attributes (PunRPC, PhotonMessageInfo,
// PhotonStream, RoomOptions, TypedLobby, Room, enums) and ExitGames.Client.Photon.Hashtable.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	// PUN's Hashtable: a Dictionary whose indexer gives null for a missing key.
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, none = 4 }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum DisconnectCause
{
	DisconnectByServerUserLimit = 1042, ExceptionOnConnect = 1023, DisconnectByServerTimeout = 1041, DisconnectByServerLogic = 1043,
	Exception = 1026, InvalidAuthentication = 32767, MaxCcuReached = 32757, InvalidRegion = 32756, SecurityExceptionOnConnect = 1022,
	DisconnectByClientTimeout = 1040, InternalReceiveException = 1039, AuthenticationTicketExpired = 32753
}

public class RoomOptions
{
	public byte maxPlayers;
	public bool isVisible = true;
	public bool isOpen = true;
}

public class TypedLobby
{
	public string name;
}

public class Room
{
	public string name;
	public int maxPlayers;
	public bool open = true, visible = true;
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
	public int playerCount { get { return PhotonNetwork.room == this ? PhotonNetwork.playerList.Length : 0; } }
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;   // PhotonNetwork.time when sent
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView photonView)
	{
		this.sender = sender; this.timestamp = timestamp; this.photonView = photonView;
	}
}

// The values one copy writes in OnPhotonSerializeView; another copy reads them in the same order:
// new PhotonStream(false, writer.ToArray()).
public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int next;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting { get { return write; } }
	public bool isReading { get { return !write; } }
	public int Count { get { return data.Count; } }
	public object[] ToArray() { return data.ToArray(); }

	public void SendNext(object obj)
	{
		if (write) data.Add(obj);
		else Debug.LogError("Error: you cannot write/send to this stream that you are reading!");
	}

	public object ReceiveNext()
	{
		if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return data[next++];
	}

	// Writes the value, or reads the next one into it; reading past the end leaves it unchanged.
	public void Serialize<T>(ref T value)
	{
		if (write) data.Add(value);
		else if (next < data.Count) value = (T)data[next++];
	}
}
