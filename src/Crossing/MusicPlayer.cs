/*
 * Keeps one music player alive across scene loads and starts the optional starting song. Whenever
 * the source stops, it plays the next playlist clip, in order or at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Crossing
{
	public class MusicPlayer : FullInspector.BaseBehavior
	{
		public static MusicPlayer Instance;

		[FullInspector.InspectorCategory("Setup")]
		public AudioClip StartingSong;
		[FullInspector.InspectorCategory("Setup")]
		public bool Shuffle;
		[FullInspector.InspectorCategory("Setup")]
		public List<AudioClip> Playlist = new List<AudioClip>();

		AudioSource source;

		protected override void Awake()
		{
			base.Awake();
			// A later copy destroys itself, so only the first instance keeps playing.
			if(Instance)
			{
				Destroy(this.gameObject);
				return;
			}

			DontDestroyOnLoad(this.gameObject);

			Instance = this;
			this.source = GetComponent<AudioSource>();
		}

		void Start()
		{
			if(StartingSong)
			{
				source.clip = StartingSong;
				source.Play();
			}
		}

		void Update()
		{
			if(!source.isPlaying && Playlist.Count > 0)
			{
				// IndexOf gives -1 for a clip that is not in the list, such as the starting song,
				// so playback continues at index 0.
				var index = Playlist.IndexOf(source.clip);
				var nextIndex = (index + 1) % Playlist.Count;
				if(Shuffle)
				{
					nextIndex = Random.Range(0, Playlist.Count);
					// Rerolls until the pick differs from the current clip; with only one clip,
					// repeating it is allowed.
					while(nextIndex == index && Playlist.Count > 1)
						nextIndex = Random.Range(0, Playlist.Count);
				}

				source.clip = Playlist[nextIndex];
				source.Play();
			}
		}
	}
}
