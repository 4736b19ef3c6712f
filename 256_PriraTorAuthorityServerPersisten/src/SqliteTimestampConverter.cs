/*
 * Stores byte-array timestamps as UTF-8 text and reads them back. Null maps to null, and an empty
 * stored string reads back as null, which SqliteTimestampComparer treats as equal to an empty
 * array.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PriraTor.AuthorityServer.Persistence.Sqlite;

public class SqliteTimestampConverter : ValueConverter<byte[], string>
{
    static Expression<Func<byte[], string>> TimestampToString = 
        value => value == null ? null : Encoding.UTF8.GetString(value, 0, value.Length);

    static Expression<Func<string, byte[]>> TimestampFromString =
        value => string.IsNullOrEmpty(value) ? null : Encoding.UTF8.GetBytes(value);

    public SqliteTimestampConverter() : base(TimestampToString, TimestampFromString) { }
}
