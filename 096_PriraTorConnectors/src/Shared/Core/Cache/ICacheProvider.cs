using System.Collections.Generic;
using System;

namespace PriraTor.Connectors.Shared.Core.Cache
{
	/// <summary>
	/// Service for providing and managing the lifetime of a cache.
	/// </summary>
	internal interface ICacheProvider
	{
		#region Properties

		/// <summary>
		/// Gets or sets the lifetime of the cache containers, used to detect if the cash has expired or requires updating.
		/// This time period does not determine when the connector will query for new cotnents, only when the cache is
		/// considered out of date.
		/// </summary>
		/// <value>
		/// The cache lifetime.
		/// </value>
		TimeSpan CacheLifetime { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Invalidates the cache and will force the cache to be updated.
		/// </summary>
		void Invalidate();

		/// <summary>
		/// Manually frees the memory used by the cache contents.
		/// </summary>
		void Dispose();

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the cache wither has expired or has been invalidated. This does not take in account
		/// the last time a cache update was attempted.
		/// </summary>
		/// <value>
		/// <c>true</c> if the cache has expired; otherwise, <c>false</c>.
		/// </value>
		bool HasExpired { get; }

		/// <summary>
		/// Gets a value indicating whether the cache is invalidated and is requieing update.
		/// </summary>
		/// <value>
		/// <c>true</c> if invalidated; otherwise, <c>false</c>.
		/// </value>
		bool Invalidated { get; }

		/// <summary>
		/// Gets the last time the cache is updated.
		/// </summary>
		/// <value>
		/// The last updated.
		/// </value>
		DateTime? LastUpdated { get; }

		#endregion
	}

	/// <summary>
	/// Typed cache whose Items holds the cached list. CacheLifetime only decides when the cache
	/// counts as expired and does not reload it. Callers check HasExpired, which also covers
	/// invalidation, before trusting Items.
	/// </summary>
	internal interface ICacheProvider<T> : ICacheProvider
	{
		#region Properties

		/// <summary>
		/// Gets or sets the cached container items.
		/// </summary>
		/// <value>
		/// The containers.
		/// </value>
		IReadOnlyList<T> Items { get; set; }

		#endregion
	}
}
