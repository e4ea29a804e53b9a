/*
 * Plays sounds through FMOD Studio. Each call creates and starts a new event instance for the
 * given id, and the one-argument form plays at volume 1.0.
 */
using UnityEngine;
using FMODUnity;

public class FMODAudio : IAudio {

    public override void PlaySound(string soundId)
    {
        PlaySound(soundId, 1.0f);
    }

    public override void PlaySound(string soundId, float volume)
    {
        // A separate instance is made per call, so overlapping calls for one id play at the same
        // time.
        FMOD.Studio.EventInstance eventInstance = RuntimeManager.CreateInstance(soundId);
        eventInstance.setVolume(volume);
        eventInstance.start();
    }

    public override void StopAllSounds()
    {
    }
}
