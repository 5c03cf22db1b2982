using UnityEngine;
using UnityEngine.Audio;

namespace cydarel.Sounds
{
	/// <summary>
	/// Plays a clip once on a temporary source that is destroyed when the clip ends.
	/// </summary>
	public static class SoundPlayer
	{
		public static AudioSource Play(AudioClip clip, AudioMixerGroup group, float volume)
		{
			var go = new GameObject("Sound " + clip.name);
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.outputAudioMixerGroup = group;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
			return source;
		}
	}
}
