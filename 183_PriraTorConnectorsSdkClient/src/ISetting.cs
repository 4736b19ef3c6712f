/*
 * A connector setting as the host shows it: its editor, validation, browse button, edit mode,
 * parent, category and check box values. Only Enabled and Visible can be set.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface ISetting : ISettingBase
    {
        string ParentId { get; }
        ConnectorSettingEditors SettingEditor { get; }
        ConnectorTextBoxValidations TextBoxValidation { get; }
        ConnectorBrowseButtons BrowseButtonType { get; }
        string Category { get; }
        ConnectorEditModes EditMode { get; }
        string CheckedValue { get; }
        string UncheckedValue { get; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }
}
