// Stand-in for Photon PUN (classic): PhotonPlayer, a client in the room (the local one, or a remote one a host
// or test adds with PhotonNetwork.AddRemotePlayer), with its name and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name { get; set; }
	public Hashtable customProperties { get; } = new Hashtable();

	public PhotonPlayer(int actorID, string name)
	{
		ID = actorID; this.name = name;
	}

	// Merges the given keys into customProperties.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		foreach (var kv in propertiesToSet) customProperties[kv.Key] = kv.Value;
	}
}
