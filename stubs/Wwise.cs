// Stand-in for the Wwise audio engine and its Unity integration (AK.Wwise types, AkBank): not
// Wwise, only the members that the game's scripts and the example host call. No sound is played;
// it keeps the audio engine's state (banks, music state, switches, RTPCs, posted events) and
// prints a line for each posted event, state change, switch change and bank load or unload.
using System;
using System.Collections.Generic;
using AK.Wwise;
using UnityEngine;

namespace AK.Wwise
{
    /// <summary>
    /// A Wwise object as a scene assigns it: the name of its asset.
    /// </summary>
    [Serializable]
    public abstract class WwiseObject
    {
        public string name = "";
    }

    [Serializable]
    public class Event : WwiseObject
    {
        public void Post(GameObject target)
        {
            AudioEngine.posted.Add((name, target));
            AudioEngine.Print("post " + name + " on " + target.name);
        }
    }

    [Serializable]
    public class Switch : WwiseObject
    {
        public void SetValue(GameObject target)
        {
            if (AudioEngine.switches.GetValueOrDefault(target) != name)
            {
                AudioEngine.switches[target] = name;
                AudioEngine.Print("switch " + name + " on " + target.name);
            }
        }
    }

    [Serializable]
    public class State : WwiseObject
    {
        public void SetValue()
        {
            if (AudioEngine.music_state != name)
            {
                AudioEngine.music_state = name;
                AudioEngine.Print("state " + name);
            }
        }
    }

    /// <summary>
    /// A global RTPC holds what was last set, 0 before that.
    /// </summary>
    [Serializable]
    public class RTPC : WwiseObject
    {
        public float GetGlobalValue() => AudioEngine.rtpc_values.GetValueOrDefault(name);

        public void SetGlobalValue(float value)
        {
            AudioEngine.rtpc_values[name] = value;
        }
    }

    /// <summary>
    /// The audio engine's state.
    /// </summary>
    public static class AudioEngine
    {
        public static readonly List<string> loaded_banks = new List<string>();
        public static readonly List<(string name, GameObject target)> posted = new List<(string, GameObject)>();
        public static readonly Dictionary<GameObject, string> switches = new Dictionary<GameObject, string>();
        public static readonly Dictionary<string, float> rtpc_values = new Dictionary<string, float>();
        public static string music_state;

        internal static void Print(string line)
        {
            Console.WriteLine("[Wwise] " + line);
        }

        /// <summary>
        /// A fresh audio engine, with nothing loaded, set or posted.
        /// </summary>
        public static void Reset()
        {
            loaded_banks.Clear();
            posted.Clear();
            switches.Clear();
            rtpc_values.Clear();
            music_state = null;
        }
    }
}

/// <summary>
/// Loads and unloads its SoundBank.
/// </summary>
public class AkBank : MonoBehaviour
{
    public string bank_name = "Main";

    public void HandleEvent(GameObject source)
    {
        AudioEngine.loaded_banks.Add(bank_name);
        AudioEngine.Print("load bank " + bank_name);
    }

    public void UnloadBank(GameObject source)
    {
        AudioEngine.loaded_banks.Remove(bank_name);
        AudioEngine.Print("unload bank " + bank_name);
    }
}
