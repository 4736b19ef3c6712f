using System;
using System.Data;
using System.Globalization;
using Dapper;

namespace PriraTor.Integrations.TokenServices.Persistence.Sqlite;

/// <summary>
/// SQLite Dapper parameter handler for <see cref="DateTimeOffset"/>. SQLite stores its dates as strings.
/// </summary>
public class DateTimeOffsetTypeHandler : SqlMapper.TypeHandler<DateTimeOffset>
{
    public override DateTimeOffset Parse(object value)
    {
        // Uses the invariant culture and round-trip kind so the offset written by SetValue is read
        // back unchanged; a null value becomes an empty string and fails to parse.
        return DateTimeOffset.Parse(value.ToString() ?? string.Empty, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }

    public override void SetValue(IDbDataParameter parameter, DateTimeOffset value)
    {
        // The "O" round-trip format keeps the full precision and offset, for example
        // 2000-01-02T03:04:05.0000000+01:00.
        parameter.Value = value.ToString("O", CultureInfo.InvariantCulture);
    }
}
