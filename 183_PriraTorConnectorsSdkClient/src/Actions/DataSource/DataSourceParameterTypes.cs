/*
 * Lists the kinds a data source parameter can take, with fixed values zero to four.
 */
using System.Data.Common;
using PriraTor.Connectors.Sdk.Core;


namespace PriraTor.Connectors.Sdk.Client.Actions.DataSource
{
    public enum DataSourceParameterTypes
    {
        Text = 0,
        VarChar = 1,
        Integer = 2,
        String = 3,
        DateAndTime = 4,
    }
}
