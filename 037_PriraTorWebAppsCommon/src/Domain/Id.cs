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

    // Two ids of one type are equal when their Guids are (the forms domain compares campaign ids).
    public static bool operator ==(Id<T> left, Id<T> right) => left._value == right._value;

    public static bool operator !=(Id<T> left, Id<T> right) => left._value != right._value;

    public override bool Equals(object obj) => obj is Id<T> other && other._value == _value;

    public override int GetHashCode() => _value.GetHashCode();
}
