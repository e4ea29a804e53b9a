// Stand-in for Photon PUN (classic): PhotonPlayer, a client in the room (the local one, or a remote one a host
// or test adds with PhotonNetwork.AddRemotePlayer), with its name and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	public Hashtable customProperties { get; internal set; }
	string nameField;

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		this.isLocal = isLocal; ID = actorID; nameField = name; customProperties = new Hashtable();
	}

	public string name
	{
		get { return nameField; }
		set
		{
			if (!isLocal) { UnityEngine.Debug.LogError("Error: Cannot change the name of a remote player!"); return; }
			nameField = value;
		}
	}

	public bool isMasterClient { get { return PhotonNetwork.masterClient == this; } }

	// Merges string keys into customProperties; a null value removes its key.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		foreach (var kv in propertiesToSet)
		{
			if (!(kv.Key is string)) continue;
			if (kv.Value == null) customProperties.Remove(kv.Key);
			else customProperties[kv.Key] = kv.Value;
		}
	}

	public override string ToString() { return string.Format("#{0:00} '{1}'", ID, name); }
}
