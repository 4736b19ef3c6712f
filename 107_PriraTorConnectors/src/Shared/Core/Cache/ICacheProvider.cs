/*
 * Cache contract covering lifetime, expiry and invalidation state and last update time, with a
 * typed Items list in the generic form.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

internal interface ICacheProvider
{
  TimeSpan CacheLifetime { get; set; }

  void Invalidate();
  void Dispose();
  bool HasExpired { get; }
  bool Invalidated { get; }
  DateTime? LastUpdated { get; }
}

internal interface ICacheProvider<T> : ICacheProvider
{
  IReadOnlyList<T> Items { get; set; }
}
