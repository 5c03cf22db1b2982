/*
 * Persists player data in PlayerPrefs as strings produced by FullInspector's FullSerializer. Keys
 * are prefixed with the inspector-set Version and a dot, so Version 2 with key username becomes
 * 2.username. The static accessors go through Instance, which is set in Awake, so a live instance
 * must exist before first use. The typed properties wrap Get and Set with fixed keys and defaults.
 */
using System.Collections.Generic;
using FullInspector;
using FullSerializer;
using UnityEngine;

namespace Crossing.Services
{
	public class LocalStore : BaseBehavior
	{
		static LocalStore Instance;

		protected override void Awake()
		{
			base.Awake();
			Instance = this;
		}

		public string Version;

		public static string Username
		{
			get { return Get<string>("username", string.Empty); }
			set { Set<string>("username", value); }
		}

		public static string Password
		{
			get { return Get<string>("password", string.Empty); }
			set { Set<string>("password", value); }
		}

		public static string DisplayName
		{
			get { return Get<string>("displayName", string.Empty); }
			set { Set<string>("displayName", value); }
		}

		public static List<string> Inventory
		{
			// Returns a deserialized list; changes to it are not stored until the list is assigned
			// back.
			get { return Get<List<string>>("inventory", new List<string>()); }
			set { Set<List<string>>("inventory", value); }
		}

		public static void Set<T>(string key, T value)
		{
			var serializedValue = SerializationHelpers.SerializeToContent<FullInspector.FullSerializerSerializer>(typeof(T), value);
			PlayerPrefs.SetString(Instance.Version + "." + key, serializedValue);
		}

		public static T Get<T>(string key, T defaultValue)
		{
			// A missing key returns the default unchanged, and nothing is written.
			if(!PlayerPrefs.HasKey(Instance.Version + "." + key))
				return defaultValue;

			var serializedValue = PlayerPrefs.GetString(Instance.Version + "." + key);
			return (T)SerializationHelpers.DeserializeFromContent<FullInspector.FullSerializerSerializer>(typeof(T), serializedValue);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		[InspectorButton]
		public static void Clear()
		{
			// Deletes every PlayerPrefs key, not only those under the current Version.
			PlayerPrefs.DeleteAll();
		}
		void OnDestroy()
		{
			if(Instance == this)
				Instance = null;
		}
	}
}
