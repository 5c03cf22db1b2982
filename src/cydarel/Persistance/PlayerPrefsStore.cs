/*
 * Implements IStore on Unity PlayerPrefs: each value is serialized with FullSerializer to a string
 * under Prefix + key. Initialize and Load do nothing and return null promises, the status flags
 * are constants, and Save only flushes PlayerPrefs to disk.
 */
using FullInspector;
using cydarel.Promises;
using UnityEngine;

namespace cydarel.Persistance
{
	public class PlayerPrefsStore : IStore
	{
		public PlayerPrefsStore()
		{

		}

		/// <summary>
		/// A null Prefix concatenates as empty, leaving keys as given.
		/// </summary>
		public string Prefix
		{
			get; set;
		}

		public Promise Initialize()
		{
			return null;
		}

		public Promise Save()
		{
			PlayerPrefs.Save();
			return null;
		}

		public Promise Load()
		{
			return null;
		}

		public bool Initializing
		{
			get
			{
				return false;
			}
		}

		public bool Initialized
		{
			get
			{
				return true;
			}
		}

		public bool Saving
		{
			get
			{
				return false;
			}
		}

		public bool Loading
		{
			get
			{
				return false;
			}
		}

		public bool Set<T>(string key, T value)
		{
			var content = SerializationHelpers.SerializeToContent<FullSerializerSerializer>(typeof(T), value);
			PlayerPrefs.SetString(Prefix + key, content);
			return true;
		}

		/// <summary>
		/// A missing key returns defaultValue without deserializing; stored content is read back as
		/// the T given here.
		/// </summary>
		public T Get<T>(string key, T defaultValue)
		{
			if (!Contains(key))
			{
				return defaultValue;
			}
			var content = PlayerPrefs.GetString(Prefix + key);
			return (T)SerializationHelpers.DeserializeFromContent<FullSerializerSerializer>(typeof(T), content);
		}

		public bool Contains(string key)
		{
			return PlayerPrefs.HasKey(Prefix + key);
		}

		public void Delete(string key)
		{
			PlayerPrefs.DeleteKey(Prefix + key);
		}

		/// <summary>
		/// Deletes every PlayerPrefs key, not only those under Prefix, including values other
		/// components store directly.
		/// </summary>
		public void Clear()
		{
			PlayerPrefs.DeleteAll();
		}
	}
}
