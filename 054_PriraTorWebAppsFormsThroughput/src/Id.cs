using PriraTor.WebApps.Common;
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Throughput;

/// <summary>
/// Typed wrapper around a Guid. The type parameter only tags the id, so Id&lt;Pool&gt; and
/// Id&lt;QuotaEntry&gt; are distinct types. They convert to and from Guid only by explicit cast.
/// </summary>
public struct Id<T> : IId
{
    private readonly Guid _value;

    /// <summary>
    /// Returns the wrapped Guid's default string form.
    /// </summary>
    public override string ToString()
    {
        return _value.ToString();
    }

    public Id(Guid value)
    {
        _value = value;
    }

    public Guid Value => _value;

    public static explicit operator Guid(Id<T> id)
    {
        return id._value;
    }
    
    public static explicit operator Id<T>(Guid value)
    {
        return new Id<T>(value);
    }
}
