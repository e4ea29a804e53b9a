// Stand-in for FMOD Studio's Unity integration (FMODUnity.RuntimeManager, FMOD.Studio.EventInstance, FMOD.Studio.Bus),
// a sound device: nothing plays; each started event is recorded (path, volume) in
// RuntimeManager.played for tests and logged as "FMOD start <path> volume <v>". While the master bus
// "bus:/" is muted a started event is not recorded and its log line says it is muted.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<(string path, float volume)> played = new List<(string path, float volume)>();

        internal static bool masterMuted;   // "bus:/", the bus every event plays through

        static RuntimeManager() { Engine.Resetting += () => { played.Clear(); masterMuted = false; }; }

        public static FMOD.Studio.EventInstance CreateInstance(string path) { return new FMOD.Studio.EventInstance(path); }
        public static FMOD.Studio.Bus GetBus(string path) { return new FMOD.Studio.Bus(path); }

        internal static void Started(string path, float volume)
        {
            if (masterMuted) { Debug.Log("FMOD start " + path + " muted"); return; }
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
        public void release() { }   // nothing is held: a started event is only recorded
    }

    public struct Bus
    {
        readonly string path;

        internal Bus(string path) { this.path = path; }

        public void setMute(bool mute) { if (path == "bus:/") FMODUnity.RuntimeManager.masterMuted = mute; }
    }
}
