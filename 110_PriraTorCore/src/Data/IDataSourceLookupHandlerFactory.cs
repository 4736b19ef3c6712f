/*
 * Builds a lookup handler from the data source connection settings it is given.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Data;

namespace PriraTor.Core.Data;

public interface IDataSourceLookupHandlerFactory
{
    IDataSourceLookupHandler Create(DataSourceConnectionSettings connection_settings);
}
