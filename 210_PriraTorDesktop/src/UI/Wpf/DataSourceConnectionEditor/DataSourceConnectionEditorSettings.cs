/*
 * Holds the editor's working state: connector id, profile reference, action id and the connection
 * and action settings containers. DeepClone copies the object memberwise, then gives the clone its
 * own copies of the reference and both containers.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

internal class DataSourceConnectionEditorSettings : IDeepCloneable<DataSourceConnectionEditorSettings>
{
    public string ConnectorId { get; set; } = string.Empty;
    public ConnectionProfileReference ConnectionProfileReference { get; set; } = null!;

    public string ConnectorActionId { get; set; } = string.Empty;

    public ConnectorSettings ConnectionSettings { get; set; } = null!;
    public ConnectorSettings ActionSettings { get; set; } = null!;


    public DataSourceConnectionEditorSettings DeepClone()
    {
        var payload = (DataSourceConnectionEditorSettings)MemberwiseClone();

        // Null-conditional copies keep a null member null in the clone instead of throwing.
        payload.ConnectionProfileReference = ConnectionProfileReference?.DeepClone()!;

        payload.ConnectionSettings = ConnectionSettings?.Clone()!;
        payload.ActionSettings = ActionSettings?.Clone()!;

        return payload;
    }
}
