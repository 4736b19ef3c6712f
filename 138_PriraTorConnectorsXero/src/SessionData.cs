/*
 * Holds one CacheManager per tenant id, shared by every Session with the same key.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Connectors.Common.Cache;

namespace PriraTor.Connectors.Xero;

public class SessionData
{
    public Dictionary<Guid, CacheManager> Cache { get; } = new();
}
