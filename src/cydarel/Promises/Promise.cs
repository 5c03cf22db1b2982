using System;
using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Promises
{
	public enum PromiseState
	{
		Pending,
		Resolved,
		Rejected
	}

	/// <summary>
	/// A result that arrives later. A Deferred settles it once, with a value or an error; the
	/// callbacks added with Then, Fail and Finally run when it settles, or at once if it already
	/// has, and each returns a new promise to chain on. An exception in a callback is logged and
	/// rejects the promise it returned.
	/// </summary>
	public class Promise
	{
		readonly List<Action> callbacks = new List<Action>();

		public PromiseState State { get; private set; }
		public object Value { get; private set; }
		public object Error { get; private set; }

		internal void Settle(PromiseState state, object value, object error)
		{
			if (State != PromiseState.Pending)
			{
				return;
			}
			State = state;
			Value = value;
			Error = error;
			foreach (var callback in callbacks.ToArray())
			{
				callback();
			}
			callbacks.Clear();
		}

		void OnSettled(Action callback)
		{
			if (State == PromiseState.Pending)
			{
				callbacks.Add(callback);
			}
			else
			{
				callback();
			}
		}

		/// <summary>
		/// Runs next once this settles; the returned promise follows the promise next returns, or
		/// this one when it returns null.
		/// </summary>
		protected Promise Continue(Func<Promise> next)
		{
			var deferred = new Deferred();
			OnSettled(() =>
			{
				Promise result;
				try
				{
					result = next() ?? this;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					deferred.Reject(e);
					return;
				}
				result.OnSettled(() => deferred.Promise.Settle(result.State, result.Value, result.Error));
			});
			return deferred.Promise;
		}

		public Promise Then(Action onResolved)
		{
			return Continue(() =>
			{
				if (State == PromiseState.Resolved)
				{
					onResolved();
				}
				return null;
			});
		}

		public Promise Then(Func<object, Promise> onResolved)
		{
			return Continue(() => State == PromiseState.Resolved ? onResolved(Value) : null);
		}

		public Promise Fail(Action<object> onRejected)
		{
			return Continue(() =>
			{
				if (State == PromiseState.Rejected)
				{
					onRejected(Error);
				}
				return null;
			});
		}

		public Promise Finally(Action onSettled)
		{
			return Continue(() =>
			{
				onSettled();
				return null;
			});
		}

		/// <summary>
		/// Gets the value when resolved, the error when rejected.
		/// </summary>
		public Promise Finally(Action<object> onSettled)
		{
			return Continue(() =>
			{
				onSettled(State == PromiseState.Resolved ? Value : Error);
				return null;
			});
		}

		/// <summary>
		/// Resolves with the values of all the promises, in order, once every one has resolved;
		/// rejects with the first error.
		/// </summary>
		public static Promise All(params Promise[] promises)
		{
			var deferred = new Deferred();
			var values = new object[promises.Length];
			var left = promises.Length;
			if (left == 0)
			{
				deferred.Resolve(values);
			}
			for (int i = 0; i < promises.Length; i++)
			{
				var index = i;
				var promise = promises[i];
				promise.OnSettled(() =>
				{
					if (promise.State == PromiseState.Rejected)
					{
						deferred.Reject(promise.Error);
						return;
					}
					values[index] = promise.Value;
					if (--left == 0)
					{
						deferred.Resolve(values);
					}
				});
			}
			return deferred.Promise;
		}

		public static Promise Reject(object error)
		{
			var deferred = new Deferred();
			deferred.Reject(error);
			return deferred.Promise;
		}
	}

	public class Promise<T> : Promise
	{
		public new T Value
		{
			get { return base.Value is T ? (T)base.Value : default(T); }
		}

		public Promise Then(Action<T> onResolved)
		{
			return Continue(() =>
			{
				if (State == PromiseState.Resolved)
				{
					onResolved(Value);
				}
				return null;
			});
		}

		public Promise Then(Func<T, Promise> onResolved)
		{
			return Continue(() => State == PromiseState.Resolved ? onResolved(Value) : null);
		}
	}
}
