/*
 * Sets the title id that the PlayFab SDK uses, when OnAwake is called.
 */
using UnityEngine;
using PlayFab;

public class PlayFabService {

	private string _PlayFabId;
	
    void OnAwake()
    {
        PlayFabSettings.TitleId = "PLAYFAB_TITLE_ID";
    }
}
