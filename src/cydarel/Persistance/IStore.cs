/*
 * Declares a keyed store of typed values. Its Initialize, Save and Load return promises, and it
 * has state flags for those three operations.
 */
using cydarel.Promises;

namespace cydarel.Persistance
{
	/// <summary>
	/// A key-value store of typed values.
	/// </summary>
	public interface IStore
	{
		string Prefix { get; set; }
		Promise Initialize();
		Promise Save();
		Promise Load();
		bool Initializing { get; }
		bool Initialized { get; }
		bool Saving { get; }
		bool Loading { get; }
		bool Set<T>(string key, T value);
		T Get<T>(string key, T defaultValue);
		bool Contains(string key);
		void Delete(string key);
		void Clear();
	}
}
