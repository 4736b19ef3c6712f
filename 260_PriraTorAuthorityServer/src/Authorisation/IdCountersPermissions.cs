/*
 * Permission name strings for reading, incrementing and modifying Id counters; incrementing is
 * granted separately.
 */
namespace PriraTor.AuthorityServer.Authorisation;

public static class IdCountersPermissions
{
    public const string Read = "IdCounters.Read";
    public const string Increment = "IdCounters.Increment";
    public const string Modify = "IdCounters.Modify";
}
