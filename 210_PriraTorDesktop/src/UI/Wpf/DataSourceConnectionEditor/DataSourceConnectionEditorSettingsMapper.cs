/*
 * Converts between stored DataSourceConnectionSettings and the editor's settings in both
 * directions, copying all five fields. A null profile reference or settings container becomes a
 * new empty instance, so the presenter always gets non-null containers; non-null objects are
 * shared by reference, not copied.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

internal static class DataSourceConnectionEditorSettingsMapper
{
    public static DataSourceConnectionEditorSettings Map(DataSourceConnectionSettings source) => new()
    {
        ConnectorId = source.ConnectorId,
        ConnectionProfileReference = source.ConnectionProfileReference ?? new ConnectionProfileReference(),
        ConnectorActionId = source.ConnectorActionId,
        ConnectionSettings = source.ConnectionSettings ?? new(),
        ActionSettings = source.ActionSettings ?? new()
    };

    public static DataSourceConnectionSettings Map(DataSourceConnectionEditorSettings source) => new()
    {
        ConnectorId = source.ConnectorId,
        ConnectionProfileReference = source.ConnectionProfileReference ?? new ConnectionProfileReference(),
        ConnectorActionId = source.ConnectorActionId,
        ConnectionSettings = source.ConnectionSettings ?? new(),
        ActionSettings = source.ActionSettings ?? new()
    };

}
