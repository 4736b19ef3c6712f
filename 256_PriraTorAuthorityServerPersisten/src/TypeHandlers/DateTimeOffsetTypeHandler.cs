/*
 * Dapper handler that writes DateTimeOffset values unchanged. It reads only strings, parsed by
 * Convert.ToDateTime and then converted to DateTimeOffset; any other value gives
 * DateTimeOffset.MinValue.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.TypeHandlers;

public class DateTimeOffsetTypeHandler : SqlMapper.TypeHandler<DateTimeOffset>
{
    public override DateTimeOffset Parse(object value)
    {
        if (value is string str) {
            return Convert.ToDateTime(str);
        }

        return DateTimeOffset.MinValue;
    }

    public override void SetValue(IDbDataParameter parameter, DateTimeOffset value)
    {
        parameter.Value = value;
    }
}
