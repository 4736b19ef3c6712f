using System;

namespace PriraTor.Connectors.Xero;

/// <summary>
///     An immutable grouping of a Tenant with an authenticated user account.
/// </summary>
internal record SessionKey(Guid TenantId, Guid UserId);
