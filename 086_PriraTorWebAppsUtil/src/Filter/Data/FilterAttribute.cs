/*
 * Record pairing a filter name with a value; printing it yields the value alone.
 */
using PriraTor.WebApps.Util.Attributes;

namespace PriraTor.WebApps.Util.Filter.Data;

public record FilterAttribute(string Name, string Value) : IFilterAttribute
{
    /// <summary>
    /// Always null.
    /// </summary>
    public string? DisplayName => null;
    public override string ToString() => Value;
}
