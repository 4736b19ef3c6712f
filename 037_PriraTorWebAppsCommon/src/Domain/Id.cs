namespace PriraTor.WebApps.Common.Domain;

/// <summary>
/// Typed wrapper over a Guid; T only keeps ids of different types apart at compile time.
/// </summary>
public struct Id<T> :  IId
{
    private readonly Guid _value;

    public override string ToString()
    {
        return _value.ToString();
    }

    /// <summary>
    /// Constructor taking a Guid
    /// </summary>
    /// <param name="value"></param>
    public Id(Guid value)
    {
        _value = value;
    }

    /// <summary>
    /// Convenience function for creating a new Id
    /// (as if there is any other kind)
    /// </summary>
    /// <returns></returns>
    public static Id<T> New()
    {
        // Converted to Id<T> through the implicit operator below.
        return Guid.NewGuid();
    }

    public static implicit operator Guid(Id<T> id)
    {
        return id._value;
    }

    /// <summary>
    /// Both implicit conversions let Id&lt;T&gt; and Guid be used interchangeably at call sites.
    /// </summary>
    public static implicit operator Id<T>(Guid value)
    {
        return new Id<T>(value);
    }
}
