namespace cydarel.Promises
{
	/// <summary>
	/// The side that settles a promise. Only the first Resolve or Reject counts.
	/// </summary>
	public class Deferred
	{
		public Deferred() : this(new Promise())
		{
		}

		protected Deferred(Promise promise)
		{
			Promise = promise;
		}

		public Promise Promise { get; private set; }

		public void Resolve(object value = null)
		{
			Promise.Settle(PromiseState.Resolved, value, null);
		}

		public void Reject(object error)
		{
			Promise.Settle(PromiseState.Rejected, null, error);
		}
	}

	public class Deferred<T> : Deferred
	{
		public Deferred() : base(new Promise<T>())
		{
		}

		public new Promise<T> Promise
		{
			get { return (Promise<T>)base.Promise; }
		}

		public void Resolve(T value)
		{
			base.Resolve(value);
		}
	}
}
