/*
 * Manages the Photon connection for the menus and rooms. It connects to a saved region, or lets
 * the settings pick one, and then names the player and stores the region it got. It also handles
 * connect, disconnect and room events by switching menus, loading a level or setting MainManager's
 * reconnect flag. The first connect saves a region, so later Connect calls take the
 * ConnectToRegion branch.
 */
using System;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FFNetworkManager : PunBehaviour
{
    [HideInInspector] public bool isOnlineGame;
    [HideInInspector] public bool isHost; //True if master, false if client

    public void Start()
    {
        // Kept alive across scene loads so the Photon callbacks below still reach it after
        // LoadLevel or LoadScene.
        DontDestroyOnLoad(this);

        PhotonNetwork.sendRate = 21;
        PhotonNetwork.sendRateOnSerialize = 21;
        // With scene sync on, the other clients load whatever level the master client loads
        // through PhotonNetwork.LoadLevel, which OnJoinedRoom relies on.
        PhotonNetwork.automaticallySyncScene = true;
        PhotonNetwork.autoJoinLobby = false;
    }

    public void Connect()
    {
        // Any state but Disconnected, including one still connecting, counts as connected, so a
        // second attempt is not started.
        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            Debug.Log("Already connected");
            return;
        }

        try
        {
            Debug.Log("Connecting...");
            MenuGUI.instance.UpdateLoginStatusText("Connecting...");

            if (PlayerPrefs.HasKey("photonRegion"))
            {
                int region = PlayerPrefs.GetInt("photonRegion");
                // The stored int is cast back to the region enum it was saved from in
                // OnConnectedToPhoton.
                PhotonNetwork.ConnectToRegion((CloudRegionCode)region, "0.15");
            }
            else
            {
                PhotonNetwork.ConnectUsingSettings("0.15");
                MenuGUI.instance.UpdateLoginStatusText("Finding best region...");
            }
        }
        catch
        {
            // Exceptions from either connect call are only logged, and the status text is left as
            // it was.
            Debug.Log("Couldn't connect to the server");
        }
    }

    public void Disconnect()
    {
        if (!PhotonNetwork.connected)
        {
            return;
        }
        PhotonNetwork.Disconnect();
    }

    public override void OnConnectedToPhoton()
    {
        if (PlayerPrefs.HasKey("playerName"))
        {
            PhotonNetwork.playerName = PlayerPrefs.GetString("playerName");
        }
        else
        {
            // Fallback name with a suffix from the tick counter. The remainder stays below 1000 in
            // magnitude and is negative whenever TickCount is.
            PhotonNetwork.playerName = "FurFighter" + (Environment.TickCount % 1000);
        }

        if (!PlayerPrefs.HasKey("photonRegion"))
        {
            // Saved only when no region is stored yet, so the first successful connection fixes
            // the region used by later connects.
            PlayerPrefs.SetInt("photonRegion", (int)PhotonNetwork.networkingPeer.CloudRegion);
            PlayerPrefs.Save();
        }

        MenuGUI.instance.UpdateLoginStatusText("Connecting...");
        Debug.Log("connected to photon");
    }

    public override void OnConnectedToMaster()
    {
        //Called when connected to the master server
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            MenuGUI.instance.MainMenuButton();
        }
        Debug.Log("connected to master");
    }

    public override void OnJoinedRoom()
    {
        //Called when joined a room

        if (PhotonNetwork.isMasterClient)
        {

            if (MainManager.instance.isTutorial)
            {
                PhotonNetwork.LoadLevel("Tutorial");
            }
            else
            {
                // Only the master client picks the level. Int Random.Range excludes its upper
                // bound, so the build index is 1 or 2.
                int randomLevel = UnityEngine.Random.Range(1, 3);
                PhotonNetwork.LoadLevel(randomLevel);
            }
            
            
        }
    }

    void OnLevelWasLoaded(int level)
    {
    }

    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("on disconnected from photon");
        // A reconnect is requested on every disconnect unless isFirstTutorial is set. A failed
        // connect below always requests one.
        if (!MainManager.instance.isFirstTutorial)
        {
            MainManager.instance.tryReconnect = true;
        }

        //Called when disconnected from photon
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            MenuGUI.instance.LoginMenuButton();
        }
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.Log("on failed to conn to photon");
        MainManager.instance.tryReconnect = true;

        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            MenuGUI.instance.LoginMenuButton();
        }
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        if (isHost)
            return;
        Debug.Log("ConnectionFail " + cause);
    }

    public override void OnLeftRoom()
    {
        // Leaving a room always returns to the main menu scene.
        SceneManager.LoadScene("MainMenu");
    }
}
