/*
 * Wraps a setting string in its own type. It converts implicitly to string and explicitly from it,
 * and it compares equal by text to another SecretSetting or to a plain string.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Configuration.Models;

public class SecretSetting
{
    /// <summary>
    /// Value is init-only, so no holder can alter this one shared Empty instance.
    /// </summary>
    public static readonly SecretSetting Empty = new(string.Empty);

    [SetsRequiredMembers]
    public SecretSetting(string value)
    {
        Value = value;
    }

    public required string Value { get; init; }

    /// <summary>
    /// Reads Value from the argument, so converting a null SecretSetting throws
    /// NullReferenceException.
    /// </summary>
    public static implicit operator string(SecretSetting secret)
    {
        return secret.Value;
    }

    public static explicit operator SecretSetting(string value)
    {
        return new SecretSetting(value);
    }

    public override string ToString()
    {
        return Value;
    }

    public static bool operator ==(SecretSetting s1, SecretSetting s2)
    {
        if (s1 is null)
        {
            return s2 is null;
        }

        return s1.Equals(s2);
    }

    public static bool operator !=(SecretSetting s1, SecretSetting s2)
    {
        return !(s1 == s2);
    }

    public override bool Equals(object obj)
    {
        if (obj is SecretSetting secret)
        {
            return Value == secret.Value;
        }

        if (obj is string value)
        {
            return Value == value;
        }

        // Any other argument, including null, gives false here, because a SecretSetting would
        // already have matched above.
        return ReferenceEquals(this, obj);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }
}
