/*
 * Wraps a Guid as a device identifier, with implicit conversions to and from string and Guid;
 * equality and hashing use only the Guid. Strings are written in hyphenated "D" form, and
 * converting a string that is not a valid Guid throws.
 */
namespace PriraTor.WebApps.Capture.Devices;

public struct DeviceId : IEquatable<DeviceId>
{
    private readonly Guid _id;

    private DeviceId(Guid id) => _id = id;

    public static DeviceId New() => new (Guid.NewGuid());

    public static implicit operator string(DeviceId id) => id._id.ToString("D");
    
    public static implicit operator DeviceId(string id) => new (new Guid(id));
    
    public static implicit operator Guid(DeviceId id) => id._id;
    
    public static implicit operator DeviceId(Guid id) => new (id);
    
    public bool Equals(DeviceId other) => _id.Equals(other._id);
    
    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        return obj is DeviceId id && Equals(id);
    }

    public override int GetHashCode() => _id.GetHashCode();

    public override string ToString() => _id.ToString();
}
