/*
 * Dapper handler for bool: writes true as 1 and false as 0. When reading, only an int or long
 * equal to 1 is true; any other value or type reads as false.
 */
using System.Data;
using Dapper;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.TypeHandlers;

public class BooleanTypeHandler : SqlMapper.TypeHandler<bool>
{
    public override bool Parse(object value)
    {
        if (value is long) {
            long number = (long)value;
            return (number == 1);
        } else if (value is int) {
            int number = (int)value;
            return (number == 1);
        }
        return false;
    }

    public override void SetValue(IDbDataParameter parameter, bool value)
    {
        parameter.Value = (value ? 1 : 0);
    }
}
