/*
 * Top-level game object that keeps itself alive across scene loads. It holds a network manager, a
 * current state drawn from the GameState enum, and a version string.
 */
using UnityEngine;
using Photon;
using PlayFab;

public class Game : UnityEngine.MonoBehaviour {

    private enum GameState
    {
        Login,
        Start,
        Menu,
        Connecting,
        Lobby,
        Round,
        Tutorial,
        ScoreScreen,
    };

    private FFNetworkManager _networkManager;
    private GameState _curentGameState;
	public string _currentGameVersion = "0.13";
    
	void Awake () {
		// Without this, loading another scene would destroy this component along with the scene it
		// started in.
		DontDestroyOnLoad(this);
    }
}
