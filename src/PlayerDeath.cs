/*
 * Runs a networked death and respawn sequence for a player object. DoPlayerDeath broadcasts an RPC
 * that starts the Death coroutine on every client and schedules DoPlayerRespawn on the calling
 * client. DoPlayerRespawn then broadcasts a spawn position, so every client runs Respawn. Both
 * coroutines pace their steps by counting fixed updates, and PlayerMovement reads
 * _playerStatus.isDead to stop moving and turning. Camera and aimer changes run only on the owning
 * client, and health changes only on the master client.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (PhotonView))]
public class PlayerDeath : MonoBehaviour
{
    public Renderer rend;
    public Transform meshObject;

    protected PhotonView _photonView;
    protected PlayerStatus _playerStatus;
    protected PlayerAnimations _playerAnimations;
    private PlayerMovement _playerMovement;
    protected PlayerAbilities _playerAbilities;
    protected PlayerVisuals _playerVisuals;
    private PlayerController _playerController;

	void Awake ()
    {
        _playerStatus = gameObject.GetComponent<PlayerStatus>();
        _playerAnimations = gameObject.GetComponent<PlayerAnimations>();
        _playerMovement = gameObject.GetComponent<PlayerMovement>();
        _playerAbilities = gameObject.GetComponent<PlayerAbilities>();
        _playerVisuals = gameObject.GetComponent<PlayerVisuals>();
        _playerController = gameObject.GetComponent<PlayerController>();
        _photonView = gameObject.GetComponent<PhotonView>();
	}

    public void DoPlayerDeath()
    {
        _photonView.RPC("RpcDisablePlayer", PhotonTargets.All);

        // Only the client that called DoPlayerDeath schedules the respawn, so it alone picks the
        // spawn point; Invoke waits GameData.respawnTime seconds of scaled time.
        Invoke("DoPlayerRespawn", GameData.respawnTime);
    }

    [PunRPC]
    protected void RpcDisablePlayer()
    {
        StartCoroutine (Death ());
    }

    protected virtual IEnumerator Death()
    {
        _playerStatus.isDead = true;
        _playerAbilities.ResetState();
        _playerVisuals.HideHealthbar ();
        _playerAnimations.DoDeathAnimation ();
        _playerVisuals.DeathParticleEffect();

        // This test limits GUI changes to the local player's own object, so remote copies never
        // touch the shared AimerGUI.
        if (_photonView.isMine && !_photonView.isSceneView)
        {
            AimerGUI.instance.DeactivateAimers ();
        }
 
        // 128 fixed steps here and 32 below; at a 0.02 s fixed timestep that is 2.56 s before the
        // camera zooms out and 0.64 s more before every child renderer is hidden.
        for(int i = 0; i < 128; i++)
        {
            yield return new WaitForFixedUpdate ();
        }

        if (_photonView.isMine && !_photonView.isSceneView)
        {
            CameraController.instance.ZoomOutCamera ();
        }

        for(int i = 0; i < 32; i++)
        {
            yield return new WaitForFixedUpdate ();
        }

        foreach(Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = false;
        }
    }

    public void DoPlayerRespawn()
    {
        Vector3 respawnPos = GameManager.instance.GetNextSpawnPosition ();

        _photonView.RPC ("RpcEnablePlayer", PhotonTargets.All, respawnPos);
    }

    [PunRPC]
    protected void RpcEnablePlayer(Vector3 respawnPos)
    {
        StartCoroutine (Respawn (respawnPos));
    }

    protected virtual IEnumerator Respawn(Vector3 respawnPos)
    {
        gameObject.transform.position = respawnPos;

        for (int i = 0; i < 64; i++)
        {
            yield return new WaitForFixedUpdate ();
        }

        if (_photonView.isMine && !_photonView.isSceneView)
        {
            CameraController.instance.ZoomInCamera ();
        }

        _playerVisuals.RespawnParticleEffect ();
        foreach(Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = true;
        }

        for(int i = 0; i < 64; i++)
        {
            yield return new WaitForFixedUpdate ();
        }

        // These run only on the master client, so each happens once across all clients rather than
        // once per client.
        if (PhotonNetwork.isMasterClient)
        {
            _playerStatus.Respawn ();
        }

        if (PhotonNetwork.isMasterClient)
        {
            _playerStatus.AddShield (2.0f, 100);
        }

        _playerVisuals.ShowParticleDuration (2, 2.0f);
        _playerVisuals.ShowHealthbar ();

        if (_photonView.isMine && !_photonView.isSceneView)
        {
            AimerGUI.instance.ActivateAimers ();
        }

        
        for(int i = 0; i < 32; i++)
        {
            yield return new WaitForFixedUpdate ();
        }

        // isDead clears 160 fixed steps (64 + 64 + 32) after Respawn starts, so PlayerMovement
        // keeps the player still and unturned through the whole reappearance.
        _playerStatus.isDead = false;
    }
}
