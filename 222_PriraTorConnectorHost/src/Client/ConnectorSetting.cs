using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.ConnectorHost.Client;

/// <summary>
/// The <see cref="ConnectorSetting"/> class is a concrete implementation of <see cref="ISetting"/>
/// </summary>
internal sealed class ConnectorSetting : ISetting
{
    /// <summary>
    /// Gets or sets a value indicating whether the setting is checked or not
    /// </summary>
    public bool Checked
    {
        // Checked is derived from Value with ordinal comparison; a Value matching neither
        // CheckedValue nor UncheckedValue reads as unchecked.
        get => Value == CheckedValue;
        // Setting Checked overwrites Value, for example true stores CheckedValue.
        set => Value = value ? CheckedValue : UncheckedValue;
    }

    /// <summary>
    /// Gets or sets the default value of a setting
    /// </summary>
    public string DefaultValue { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the display name of the setting
    /// </summary>
    public string? DisplayName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the setting is read-only or editable
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Gets or sets a value indicating the type of ConnectorSettingEditor
    /// </summary>
    public required ConnectorSettingEditors SettingEditor { get; init; }

    /// <summary>
    /// Gets or sets a list of values to show in a combo box setting
    /// </summary>
    public IEnumerable<string> LookupValues { get; set; } = Array.Empty<string>();

    /// <summary>
    /// Gets the id of the parent setting
    /// </summary>
    public required string ParentId
    {
        get;
        init;
    } = string.Empty;

    /// <summary>
    /// Gets or sets the tooltip of the setting
    /// </summary>
    public string Tooltip { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the value of the setting
    /// </summary>
    public string Value { get; set; } = string.Empty;

    public required string Id
    {
        get;
        init;
    }

    /// <summary>
    /// Gets or sets the category of the setting
    /// </summary>
    public required string Category { get; init; }

    /// <summary>
    /// Gets or sets the checked value of the checkbox setting
    /// </summary>
    public required string CheckedValue { get; init; }

    /// <summary>
    /// Gets or sets the browse button style for a setting
    /// </summary>
    public required ConnectorBrowseButtons BrowseButtonType { get; init; }

    /// <summary>
    /// Gets or sets edit mode of the setting
    /// </summary>
    public required ConnectorEditModes EditMode { get; init; }

    /// <summary>
    /// Gets or sets the textbox validation for a setting
    /// </summary>
    public required ConnectorTextBoxValidations TextBoxValidation { get; init; }

    /// <summary>
    /// Gets or sets the unchecked value of a checkbox setting
    /// </summary>
    public required string UncheckedValue { get; init; }

    public bool Visible { get; set; }
}
