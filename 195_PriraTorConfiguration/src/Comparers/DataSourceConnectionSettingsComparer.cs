/*
 * Compares two data source connection settings property by property. The ids use null-as-empty
 * string equality, the nested profile reference uses the reference comparer, and both settings
 * maps use null-as-empty dictionary comparison whose values are also compared null-as-empty.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Comparers;

public class DataSourceConnectionSettingsComparer : ModelComparer<DataSourceConnectionSettings>
{
    private static DataSourceConnectionSettingsComparer _default;

    private DataSourceConnectionSettingsComparer(ILogger logger) : base(logger)
    {
        IncludeProperty(p => p.ConnectorId, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
        // Building this comparer also creates the shared reference comparer if it does not exist
        // yet, so both keep the logger given on first use.
        IncludeProperty(p => p.ConnectionProfileReference, ConnectionProfileReferenceComparer.Default(logger).AreEqual);
        IncludeProperty(p => p.ConnectorActionId, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
        IncludeProperty(p => p.ConnectionSettings, (x, y) => ValueComparers.DictionariesAreEqualTreatingNullAsEmpty(x, y, ValueComparers.StringsAreEqualTreatingNullAsEmpty));
        IncludeProperty(p => p.ActionSettings, (x, y) => ValueComparers.DictionariesAreEqualTreatingNullAsEmpty(x, y, ValueComparers.StringsAreEqualTreatingNullAsEmpty));
    }
    public static DataSourceConnectionSettingsComparer Default(ILogger logger)
    {
        return _default ??= new DataSourceConnectionSettingsComparer(logger);
    }
}
