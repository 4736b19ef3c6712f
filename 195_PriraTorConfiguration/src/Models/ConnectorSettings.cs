using PriraTor.Collections;
using System.Collections.Generic;

namespace PriraTor.Configuration.Models;

/// <summary>
/// This class represents connection related settings for a connector such as host, port, database name, etc. The keys
/// and values are defined by the specific connector as is what populates this class.
/// </summary>
public class ConnectorSettings : InvariantCaseInsensitiveDictionary<string>
{
    /// <summary>
    /// Keys are compared case-insensitively using the invariant culture, as the base type's name
    /// indicates.
    /// </summary>
    public ConnectorSettings()
    {
    }

    public ConnectorSettings(int capacity) : base(capacity)
    {
    }

    public ConnectorSettings(Dictionary<string, string> dictionary)
        : base(dictionary)
    {
    }

    /// <summary>
    /// This copies the entries into a new dictionary. The string values are immutable, so the
    /// result is fully independent of the original.
    /// </summary>
    public ConnectorSettings Clone() => new(this);
}
