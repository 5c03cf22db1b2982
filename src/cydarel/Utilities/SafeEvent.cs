using System;
using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Utilities
{
	/// <summary>
	/// A list of listeners that Invoke calls in order. Invoke runs over a copy, so a listener may
	/// add or remove listeners, and an exception in one listener is logged without stopping the
	/// rest.
	/// </summary>
	public abstract class SafeEventBase<TListener> where TListener : Delegate
	{
		readonly List<TListener> listeners = new List<TListener>();

		/// <summary>
		/// With unique set, a listener that is already there is not added again.
		/// </summary>
		public void AddListener(TListener listener, bool unique = false)
		{
			if (unique && listeners.Contains(listener))
			{
				return;
			}
			listeners.Add(listener);
		}

		public void RemoveListener(TListener listener)
		{
			listeners.Remove(listener);
		}

		protected void Raise(Action<TListener> call)
		{
			foreach (var listener in listeners.ToArray())
			{
				try
				{
					call(listener);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}

	public class SafeEvent : SafeEventBase<Action>
	{
		public void Invoke()
		{
			Raise(l => l());
		}
	}

	public class SafeEvent<T> : SafeEventBase<Action<T>>
	{
		public void Invoke(T arg)
		{
			Raise(l => l(arg));
		}
	}

	public class SafeEvent<T1, T2> : SafeEventBase<Action<T1, T2>>
	{
		public void Invoke(T1 arg1, T2 arg2)
		{
			Raise(l => l(arg1, arg2));
		}
	}
}
