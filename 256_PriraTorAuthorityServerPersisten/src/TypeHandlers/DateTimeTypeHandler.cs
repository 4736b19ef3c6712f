/*
 * Dapper handler that writes DateTime values unchanged. It reads them back only from strings,
 * parsed by Convert.ToDateTime; a value of any other type gives DateTime.MinValue.
 */
using System;
using System.Data;
using Dapper;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.TypeHandlers;

public class DateTimeTypeHandler : SqlMapper.TypeHandler<DateTime>
{
    public override DateTime Parse(object value)
    {
        if (value is string str) {
            return Convert.ToDateTime(str);
        }

        return DateTime.MinValue;
    }

    public override void SetValue(IDbDataParameter parameter, DateTime value)
    {
        parameter.Value = value;
    }
}
