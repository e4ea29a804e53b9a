// Stand-in for FMOD Studio's Unity integration (FMODUnity.RuntimeManager, FMOD.Studio.EventInstance),
// a sound device: nothing plays; each started event is recorded (path, volume) in
// RuntimeManager.played for tests and logged as "FMOD start <path> volume <v>".
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<(string path, float volume)> played = new List<(string path, float volume)>();

        static RuntimeManager() { Engine.Resetting += () => played.Clear(); }

        public static FMOD.Studio.EventInstance CreateInstance(string path) { return new FMOD.Studio.EventInstance(path); }

        internal static void Started(string path, float volume)
        {
            played.Add((path, volume));
            Debug.Log("FMOD start " + path + " volume " + volume.ToString(CultureInfo.InvariantCulture));
        }
    }
}

namespace FMOD.Studio
{
    public class EventInstance
    {
        readonly string path;
        float volume = 1f;

        internal EventInstance(string path) { this.path = path; }

        public void setVolume(float volume) { this.volume = volume; }
        public void start() { FMODUnity.RuntimeManager.Started(path, volume); }
    }
}
