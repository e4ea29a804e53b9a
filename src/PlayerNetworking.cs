/*
 * Declares an empty PUN RPC that accepts a byte mask and ignores it.
 */
using UnityEngine;

public class PlayerNetworking : MonoBehaviour {

	
	[PunRPC]
	public void RpcMaskSync(byte mask) 
	{
	}
}
