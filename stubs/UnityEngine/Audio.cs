// Stand-in for the Unity engine: audio. Nothing is heard; a source plays for its clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float playingUntil = -1f;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Playing from Play until the clip's length has passed in real time, or forever when looping.</summary>
        public bool isPlaying { get { return playingUntil >= 0f && (loop || Time.realtimeSinceStartup < playingUntil); } }

        public void Play()
        {
            if (clip != null) playingUntil = Time.realtimeSinceStartup + clip.length;
        }

        public void Stop() { playingUntil = -1f; }

        /// <summary>A one-shot over whatever this source plays: nothing is heard, and it leaves isPlaying as it was.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps its exposed parameters; mixes nothing.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
