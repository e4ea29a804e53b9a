/*
 * Wraps another IAudio and writes each call, with its sound id and volume, to the Unity console
 * before passing the same call on unchanged. This lets logging be added in front of any audio
 * service without its callers changing.
 */
using UnityEngine;

public class DebugAudioDecorator : IAudio {
    /// <summary>
    /// Must be non-null when any method is called, since every method forwards to it without a
    /// check.
    /// </summary>
    private IAudio _wrappedAudio;

    public DebugAudioDecorator(IAudio wrappedAudio)
    {
        _wrappedAudio = wrappedAudio;
    }

    public override void PlaySound(string soundId)
    {
        Debug.Log("Play sound: " + soundId);
        _wrappedAudio.PlaySound(soundId);
    }

    public override void PlaySound(string soundId, float volume)
    {
        Debug.Log("Play sound: " + soundId + ", vol: " + volume);
        _wrappedAudio.PlaySound(soundId, volume);
    }
    
    public override void StopAllSounds()
    {
        Debug.Log("Stop all sounds");
        _wrappedAudio.StopAllSounds();
    }
}
