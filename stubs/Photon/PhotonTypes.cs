// Stand-in for Photon PUN (classic): the small value types, enums and attributes (PunRPC, PhotonMessageInfo,
// PhotonStream, RoomOptions, TypedLobby, Room, enums) and ExitGames.Client.Photon.Hashtable.
using System;
using System.Collections.Generic;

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

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered }
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, none = 4 }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }
public enum DisconnectCause { }   // the failure callbacks take one; no failure happens here

public class RoomOptions
{
	public byte maxPlayers;
	public bool isVisible = true;
}

public class TypedLobby { }

public class Room
{
	public int maxPlayers;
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
	public object[] ToArray() { return data.ToArray(); }

	// Writes the value, or reads the next one into it; reading past the end leaves it unchanged.
	public void Serialize<T>(ref T value)
	{
		if (write) data.Add(value);
		else if (next < data.Count) value = (T)data[next++];
	}
}
