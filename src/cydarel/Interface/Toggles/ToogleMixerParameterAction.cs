/*
 * Drives an audio mixer parameter from a toggle, optionally keeping the state in PlayerPrefs.
 * Awake restores any saved state into the toggle and then applies it once, so the mixer matches
 * before any user change; every later change sets the parameter and, when persistent, saves the
 * value.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.Audio;

namespace cydarel.Interface.Toggles
{
	public class ToogleMixerParameterAction : ToggleAction
	{
		[InspectorCategory("Persistance")]
		public bool Persistent;
		[InspectorCategory("Persistance")]
		public string PlayerPrefsKey;

		[InspectorCategory("Setup")]
		public AudioMixer Mixer;
		[InspectorCategory("Setup")]
		public string ParameterName;
		[InspectorCategory("Setup")]
		public float ParameterEnabledValue;
		[InspectorCategory("Setup")]
		public float ParameterDisabledValue;

		protected override void Awake()
		{
			base.Awake();

			if (Toggle == null)
			{
				return;
			}

			if (Persistent && PlayerPrefsKey != string.Empty)
			{
				// Stored as an int; the current isOn is the default, so a missing key keeps the
				// inspector value, and any positive value reads as on.
				var initial = PlayerPrefs.GetInt(PlayerPrefsKey, Toggle.isOn ? 1 : 0) > 0;
				Toggle.isOn = initial;
			}

			// Setting isOn fires OnToggle only when the value changes, so this call makes sure the
			// mixer is set either way.
			OnToggle(Toggle.isOn);
		}

		protected override void OnToggle(bool value)
		{
			if (Mixer != null && ParameterName != string.Empty)
			{
				// Toggle.isOn already holds the new value during the callback, so it matches
				// value.
				Mixer.SetFloat(ParameterName, Toggle.isOn ? ParameterEnabledValue : ParameterDisabledValue);
			}

			if (Persistent && PlayerPrefsKey != string.Empty)
			{
				PlayerPrefs.SetInt(PlayerPrefsKey, value ? 1 : 0);
			}
		}
	}
}
