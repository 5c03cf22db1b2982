/*
 * Plays OnClip through Group at Volume when the toggle turns on and OffClip when it turns off; a
 * clip left unset plays nothing for that state.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.Audio;

namespace cydarel.Interface.Toggles
{
	public class PlaySoundToggle : ToggleAction
	{
		[InspectorCategory("Setup")]
		public AudioClip OnClip;
		[InspectorCategory("Setup")]
		public AudioClip OffClip;
		[InspectorCategory("Setup")]
		public AudioMixerGroup Group;
		[InspectorCategory("Setup")]
		public float Volume = 1;

		protected override void OnToggle(bool value)
		{
			if (value && OnClip != null)
			{
				Sounds.SoundPlayer.Play(OnClip, Group, Volume);
			}
			else if (!value && OffClip != null)
			{
				Sounds.SoundPlayer.Play(OffClip, Group, Volume);
			}
		}
	}
}
