/*
 * Audio service whose methods do nothing; Locator falls back to it when no real service is
 * supplied.
 */
using UnityEngine;

public class NullAudio : IAudio {

    public override void PlaySound(string soundId)
    {
    }

    public override void PlaySound(string soundId, float volume)
    {
    }

    public override void StopAllSounds()
	{
    }
}
