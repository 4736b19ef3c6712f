using System;

namespace PriraTor.Connectors.Xero.Library.Model;

/// <summary>One connection of the signed-in user (the identity service's connections list): a tenant and its kind.</summary>
public class Tenant
{
    public Guid Id { get; set; }

    public Guid TenantId { get; set; }

    public string TenantType { get; set; }

    public string TenantName { get; set; }
}
