/*
 * Maps configured ODBC parameter types to the ADO.NET OdbcType and to the connector's data source
 * parameter type. Both methods cover String, DateAndTime and Integer, and throw ArgumentException
 * naming the value and its number for anything else.
 */
using System;
using System.Data.Odbc;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;

namespace PriraTor.Kfis.Data.Odbc;

public class OdbcParameterTypeConverter
{
    public static OdbcType ToOdbcType(OdbcParameterTypes parameter_type)
    {
        switch (parameter_type)
        {
            case OdbcParameterTypes.String: return OdbcType.Text;
            // Dates go to ODBC as VarChar, so they are sent as text rather than as a typed date.
            case OdbcParameterTypes.DateAndTime: return OdbcType.VarChar;
            case OdbcParameterTypes.Integer: return  OdbcType.Int;
        }

        throw new ArgumentException($"Parameter type of '{parameter_type}' ({(int)parameter_type}) has no conversion defined", nameof(parameter_type));
    }

    public static DataSourceParameterTypes ToDataSourceParameterType(OdbcParameterTypes parameter_type)
    {
	    switch (parameter_type)
	    {
		    case OdbcParameterTypes.String: return DataSourceParameterTypes.String;
		    case OdbcParameterTypes.DateAndTime: return DataSourceParameterTypes.DateAndTime;
		    case OdbcParameterTypes.Integer: return DataSourceParameterTypes.Integer;
	    }

	    throw new ArgumentException($"Parameter type of '{parameter_type}' ({(int)parameter_type}) has no conversion defined", nameof(parameter_type));
    }
}
