/*
 * Holds the list of user-defined values, which starts empty rather than null. Each value has a
 * Guid id, external and internal keys, a display name, a default value, and flags marking it as
 * synced or public.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserDefinedValues;

public class UserDefinedValueConfiguration
{
    public List<UserDefinedValue> UserDefinedValues { get; set; } = new List<UserDefinedValue>();
}

public class UserDefinedValue
{
    public Guid Id { get; set; }
    public string ExternalKey { get; set; }
    public string InternalKey { get; set; }
    public string DisplayName { get; set; }
    public bool SyncValue { get; set; }
    public bool Public { get; set; }
    public string DefaultValue { get; set; }
}
