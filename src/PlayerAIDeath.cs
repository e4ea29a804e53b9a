using UnityEngine;
using System.Collections;

public class PlayerAIDeath : PlayerDeath
{
    /// <summary>
    /// Runs the death sequence. isDead is set first so movement, rotation and the enemy scorers
    /// ignore this bot at once.
    /// </summary>
    protected override IEnumerator Death()
    {
        // Set player state to dead
        _playerStatus.isDead = true;

        // Clear the dying players ablities
        _playerAbilities.ResetState();
        _playerVisuals.HideHealthbar();

        // Play their death animation
        _playerAnimations.DoDeathAnimation();
        _playerVisuals.DeathParticleEffect();

        // Wait for death animation and any other processes to continue with the respawn 
        for (int i = 0; i < 128; ++i)
            yield return new WaitForFixedUpdate();

        // Wait a little longer to allow all visuals to finish
        for (int i = 0; i < 32; ++i)
            yield return new WaitForFixedUpdate();

        // Renderers are hidden only after the wait, so the death animation and particles stay
        // visible.
        Renderer[] _renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < _renderers.Length; ++i)
            _renderers[i].enabled = false;
    }

    protected override IEnumerator Respawn(Vector3 respawnPos)
    {
        // The bot is moved while still hidden, then waits 32 fixed steps before it reappears.
        gameObject.transform.position = respawnPos;

        // Spawn the player in the desired position
        for (int i = 0; i < 32; ++i)
            yield return new WaitForFixedUpdate();

        _playerVisuals.RespawnParticleEffect();

        Renderer[] _renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < _renderers.Length; ++i)
            _renderers[i].enabled = true;

        // Waits 96 steps after reappearing before health is reset, then 64 more before the bot is
        // back in play.
        for (int i = 0; i < 96; ++i)
            yield return new WaitForFixedUpdate();

        // Reset player health/energy
        if (PhotonNetwork.isMasterClient)
            _playerStatus.Respawn();

        for (int i = 0; i < 64; ++i)
            yield return new WaitForFixedUpdate();

        _playerVisuals.ShowHealthbar();

        // Player not dead anymore, we are ready for combat!
        _playerStatus.isDead = false;
    }
}
