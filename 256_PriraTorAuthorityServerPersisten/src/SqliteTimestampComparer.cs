/*
 * Tells EF Core how to compare, hash and snapshot byte-array row versions, treating a null array
 * and an empty array as the same timestamp.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace PriraTor.AuthorityServer.Persistence.Sqlite;

public class SqliteTimestampComparer : ValueComparer<byte[]>
{
    public byte[] RowVersion { get; set; }

    public SqliteTimestampComparer() : base(
        (t1, t2) => TimestampsAreEqual(t1, t2),
        t => GetTimestampHashCode(t),
        t => SnapShotTimestamp(t))
    { }

    static private bool TimestampsAreEqual(byte[] left, byte[] right)
    {
        if (null == left && null == right) {
            return true;
        }
        if (null == left) {
            return (0 == right.Length);
        }
        if (null == right) {
            return (0 == left.Length);
        }
        return left.SequenceEqual(right);
    }

    static private int GetTimestampHashCode(byte[] timestamp)
    {
        // A null array and an empty array both add no bytes and so get the same hash, which
        // matches how TimestampsAreEqual treats them.
        var code = new HashCode();
        if (timestamp != null)
        {
            foreach (var item in timestamp)
            {
                code.Add(item);
            }
        }
        return code.ToHashCode();
    }

    /// <summary>
    /// Returns a new array, so later changes to the tracked array cannot alter the snapshot EF Core
    /// compares against.
    /// </summary>
    static private byte[] SnapShotTimestamp(byte[] timestamp)
    {
        if (timestamp == null) {
            return null;
        }
        return timestamp.ToArray();
    }
}
