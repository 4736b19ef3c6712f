using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// A user-editable connector setting whose check-box state is stored in Value as one of two
/// configured strings.
/// </summary>
internal class ConnectorSetting : ISetting
{
    /// <summary>
    /// Gets a value indicating the type of Browse button to display for the setting.
    /// </summary>
    public ConnectorBrowseButtons BrowseButtonType { get; init; }

    /// <summary>
    /// Gets a value indicating the user category that the setting is displayed under.
    /// </summary>
    public required string Category { get; set; }

    /// <summary>
    /// Gets the string representation when the <see cref="Checked"/> is <see langword="true"/>.
    /// </summary>
    public required string CheckedValue { get; set; }

    /// <summary>
    /// Gets a collection of items that will be shown in the a combo-box drop down list
    /// when <see cref="SettingEditor"/> is <see cref="ConnectorSettingEditors.LookupComboBox"/>.
    /// </summary>
    public IEnumerable<string> LookupValues { get; set; } = Array.Empty<string>();

    /// <summary>
    /// Gets the default value.
    /// </summary>
    public required string DefaultValue { get; set; }

    /// <summary>
    /// Gets the name that will be displayed next to the settings value editor.
    /// </summary>
    public required string DisplayName { get; set; }

    /// <summary>
    /// Gets a value indicating whether the value is an encrypted text value, or a literal encrypted value.
    /// </summary>
    public ConnectorEditModes EditMode { get; init; }

    /// <summary>
    /// Indicates whether the setting controls are enabled or inactive.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Specifies the unique identifier for the setting.
    /// </summary>
    public required string Id { get; init; }

    /// <summary>
    /// Gets the <see cref="ISetting"/> that this one is dependent upon.
    /// </summary>
    public required string ParentId { get; set; }

    /// <summary>
    /// Specifies the editor to display next to this user setting.
    /// </summary>
    public ConnectorSettingEditors SettingEditor { get; init; }

    /// <summary>
    /// Gets a value indicating the type of validation to perform against text values.
    /// </summary>
    public ConnectorTextBoxValidations TextBoxValidation { get; init; }

    /// <summary>
    /// Gets the hover text that will be displayed next to the default settings control.
    /// </summary>
    public required string Tooltip { get; set; }

    /// <summary>
    /// Gets the string representation when the <see cref="Checked"/> is <see langword="false"/>.
    /// </summary>
    public required string UncheckedValue { get; set; }

    /// <summary>
    /// Gets the uncompressed string value.
    /// </summary>
    public required string Value { get; set; }

    /// <summary>
    /// Indicates whether the setting controls are visible
    /// </summary>
    public bool Visible { get; set; }

    /// <summary>
    /// Provides an easy way to configure and get a Boolean value from a check-box indicating if the setting has a value, or not.
    /// </summary>
    public bool Checked
    {
        // Checked is true only when Value equals CheckedValue exactly, with case taken into
        // account; any other value, including the default, reads as unchecked.
        get { return Value == CheckedValue; }
        // Setting Checked overwrites Value, so the earlier text is lost whichever way it is set.
        set { Value = value ? CheckedValue : UncheckedValue; }
    }
}
