/*
 * Holds one static audio service shared by all callers. Initialize and a null argument to provide
 * both reset it to a shared NullAudio instance.
 */
using UnityEngine;

public class Locator {

    private static IAudio _audioService;

    private static NullAudio _nullAudioService = new NullAudio();

    public static void Initialize()
    {
        _audioService = _nullAudioService;
    }

    public static void provide(IAudio audioService)
    {
        if(audioService == null)
        {
            _audioService = _nullAudioService;
        }
        else
        {
            _audioService = audioService;
        }
    }

    /// <summary>
    /// Returns null if neither Initialize nor provide has run yet.
    /// </summary>
    public IAudio getAudio()
    {
        return _audioService;
    }
}
