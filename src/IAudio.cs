/*
 * Base audio service whose methods all do nothing; subclasses override them to play or stop
 * sounds.
 */
using UnityEngine;

public class IAudio {
	
	public virtual void PlaySound(string soundId) {}

    public virtual void PlaySound(string soundId, float volume) {}

    public virtual void StopAllSounds() {}
}
