/*
 * Moves connector settings between the SDK's ISetting/ISettings model and the gRPC
 * ConnectorSetting contracts. Map sends full setting descriptions and MapToValue sends only
 * id/value pairs. MapTo rebuilds settings on an ISettings target through the add method that
 * matches each editor kind. ApplyState and ApplyValues then update settings that already exist by
 * id, so they only take effect after MapTo or some other step has added those ids to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public sealed class ConnectorSettingMapper
{
    public List<ConnectorSetting> Map(IEnumerable<ISetting> settings)
    {
        return settings.Select(Map).ToList();
    }

    /// <summary>
    /// Enum fields are cast by their numeric value, so both enum types must keep the same
    /// numbering. A null LookupValues becomes an empty array.
    /// </summary>
    public ConnectorSetting Map(ISetting setting)
    {
        return new ConnectorSetting
        {
            Id = setting.Id,
            DisplayName = setting.DisplayName,
            Value = setting.Value,
            LookupValues = setting.LookupValues?.ToArray() ?? System.Array.Empty<string>(),
            Tooltip = setting.Tooltip,
            ParentId = setting.ParentId,
            SettingEditor = (Contracts.ConnectorSettingEditors)setting.SettingEditor,
            TextBoxValidation = (Contracts.ConnectorTextBoxValidations)setting.TextBoxValidation,
            BrowseButtonType = (Contracts.ConnectorBrowseButtons)setting.BrowseButtonType,
            Category = setting.Category,
            EditMode = (Contracts.ConnectorEditModes)setting.EditMode,
            CheckedValue = setting.CheckedValue,
            DefaultValue = setting.DefaultValue,
            UncheckedValue = setting.UncheckedValue,
            Enabled = setting.Enabled,
            Visible = setting.Visible
        };
    }

    public List<ConnectorSettingValue> MapToValue(IEnumerable<ISetting> settings)
    {
        return settings.Select(MapToValue).ToList();
    }

    /// <summary>
    /// Carries only Id and Value, for updates where the rest of the description is already known on
    /// the other side.
    /// </summary>
    public ConnectorSettingValue MapToValue(ISetting setting)
    {
        return new ConnectorSettingValue
        {
            Id = setting.Id,
            Value = setting.Value
        };
    }

    /// <summary>
    /// Each item is added in source order. An unsupported editor throws, and items added before it
    /// stay on the target.
    /// </summary>
    public void MapTo(
        IEnumerable<ConnectorSetting> source,
        ISettings target)
    {
        foreach (var item in source)
        {
            switch (item.SettingEditor)
            {
                case Contracts.ConnectorSettingEditors.CheckBoxSettingEditor:
                    // The initial checked state is derived rather than sent: DefaultValue "true"
                    // with CheckedValue "True" compares equal under current-culture ignore-case
                    // rules, so the box starts checked.
                    var isChecked = string.Equals(item.DefaultValue, item.CheckedValue, StringComparison.CurrentCultureIgnoreCase);
                    target.AddCheckBoxSetting(
                        item.Id,
                        item.DisplayName,
                        item.Tooltip,
                        item.CheckedValue ?? string.Empty,
                        item.UncheckedValue ?? string.Empty,
                        isChecked,
                        item.ParentId,
                        item.Category);
                    break;
                case Contracts.ConnectorSettingEditors.ComboBoxSettingEditor:
                    // Casts the contract edit mode to the SDK enum by number, as the other casts
                    // in this switch do.
                    var modeForComboBox = (PriraTor.Connectors.Sdk.Client.ConnectorEditModes)item.EditMode;
                    target.AddListSetting(
                        item.Id,
                        item.DisplayName,
                        item.Tooltip,
                        modeForComboBox,
                        item.DefaultValue,
                        item.LookupValues ?? Array.Empty<string>(),
                        item.ParentId,
                        item.Category);
                    break;
                case Contracts.ConnectorSettingEditors.PasswordSettingEditor:
                    target.AddPasswordSetting(
                        item.Id,
                        item.DisplayName,
                        item.Tooltip,
                        item.DefaultValue,
                        item.ParentId,
                        item.Category);
                    break;
                case Contracts.ConnectorSettingEditors.TextBoxSettingEditor:
                    var validation = (PriraTor.Connectors.Sdk.Client.ConnectorTextBoxValidations)item.TextBoxValidation;
                    target.AddTextSetting(
                        item.Id,
                        item.DisplayName,
                        item.Tooltip,
                        validation,
                        item.DefaultValue,
                        item.ParentId,
                        item.Category);
                    break;
                case Contracts.ConnectorSettingEditors.TextWithBrowseButtonSettingEditor:
                    var mode = (PriraTor.Connectors.Sdk.Client.ConnectorEditModes)item.EditMode;
                    var button = (PriraTor.Connectors.Sdk.Client.ConnectorBrowseButtons)item.BrowseButtonType;
                    target.AddBrowseSetting(
                        item.Id,
                        item.DisplayName,
                        item.Tooltip,
                        button,
                        mode,
                        item.DefaultValue,
                        item.ParentId,
                        item.Category);
                    break;
                default:
                    // Reached for any editor value without a case above, including numbers that
                    // have no named member.
                    throw new Exception($"Setting editor {item.SettingEditor} not supported");
            }
        }
    }

    /// <summary>
    /// Ids missing from the target are skipped silently. For existing settings, Enabled, Value and
    /// Visible are overwritten, and the other properties are left as they are.
    /// </summary>
    public void ApplyState(
        IEnumerable<ConnectorSetting> source,
        ISettings target)
    {
        foreach (var item in source)
        {
            if (target.Contains(item.Id))
            {
                var setting = target[item.Id];
                setting.Enabled = item.Enabled;
                setting.Value = item.Value;
                setting.Visible = item.Visible;
            }
        }
    }

    /// <summary>
    /// Only Value changes, and unknown ids are ignored, so a partial or stale value list never adds
    /// settings.
    /// </summary>
    public void ApplyValues(
        IEnumerable<ConnectorSettingValue> source,
        ISettings target)
    {
        foreach (var item in source)
        {
            if (target.Contains(item.Id))
            {
                target[item.Id].Value = item.Value;
            }
        }
    }
}
