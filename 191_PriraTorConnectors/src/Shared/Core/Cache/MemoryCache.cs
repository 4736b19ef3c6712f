namespace PriraTor.Connectors.Shared.Core.Cache
{
	/// <summary>
	/// Wrapper around caching List of items of type be <typeparamref name="T"/> for a certain CacheLifetime duration.<br/>
	/// This class is THREAD UNSAFE you should externally lock when checking status and updating status.
	/// </summary>
	/// <typeparam name="T">The type of the items to cache</typeparam>
	internal class MemoryCache<T> : ICacheProvider<T>
	{
		private IReadOnlyList<T>? _cachedItems = Array.Empty<T>();

		public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

		/// <summary>
		/// Setting Items, even to the same list, restarts the lifetime and clears Invalidated.
		/// </summary>
		public IReadOnlyList<T>? Items
		{
			get => _cachedItems;
			set
			{
				_cachedItems = value;
				LastUpdated = DateTime.Now;
				Invalidated = false;
			}
		}

		public DateTime? LastUpdated { get; private set; }

		public bool HasExpired
		{
			get
			{
				// Never set means expired, so a new cache reads as stale until first filled.
				if (!LastUpdated.HasValue)
				{
					return true;
				}

				var now = DateTime.Now;
				var age = now.Subtract(LastUpdated.Value);

				// Uses local time, so a clock change can shorten or stretch the 20-minute default.
				return (age > CacheLifetime);
			}
		}

		public bool Invalidated { get; private set; }

		public void Invalidate()
		{
			Invalidated = true;
		}

		private bool _isDisposed = false;
		public void Dispose()
		{
			if (!_isDisposed)
			{
				_cachedItems = null;
				_isDisposed = true;
			}
		}
	}
}
