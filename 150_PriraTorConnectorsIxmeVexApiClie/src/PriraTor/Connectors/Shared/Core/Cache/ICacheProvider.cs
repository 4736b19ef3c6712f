/*
 * A cache contract. The base interface exposes the lifetime, expiry and invalidation state, and
 * the last update time; the generic interface adds the cached items. Dispose is a plain member,
 * not IDisposable, so it must be called explicitly.
 */
namespace PriraTor.Connectors.Shared.Core.Cache {
	#nullable enable
	using System;
	using System.Collections.Generic;
	
	internal interface ICacheProvider {
		
		System.TimeSpan CacheLifetime { get; set; }
		
		bool HasExpired {
			get;
		}
		
		bool Invalidated {
			get;
		}
		
		System.Nullable<System.DateTime> LastUpdated {
			get;
		}
		
		void Invalidate();
		
		void Dispose();
	}

	internal interface ICacheProvider<T> : ICacheProvider {
		
		System.Collections.Generic.IReadOnlyList<T> Items { get; set; }
	}
}
