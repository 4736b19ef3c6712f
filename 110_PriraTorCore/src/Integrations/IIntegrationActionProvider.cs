/*
 * Defines integration action providers in three layers: a plain interface with Id and Name, a
 * generic one adding a settings lifecycle over extension data of a type the implementer chooses,
 * and a browse provider that fixes that type to object. Settings travel as IIntegrationSettings:
 * DefaultSettings and LoadSettings produce them, and SaveSettings takes them with an
 * ActionSettingsContainer. The OnSettingBrowsing and OnSettingChanging methods each receive one
 * setting id at a time, and the connection settings passed alongside may be null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Placeholders;

namespace PriraTor.Core.Integrations;

public interface IIntegrationActionProvider
{
    public string Id { get; }
    public string Name { get; }
}

/// <summary>
/// The class constraint limits TExtensionData to reference types; the non-generic base lets code
/// hold a provider without knowing that type.
/// </summary>
public interface IIntegrationActionProvider<TExtensionData> : IIntegrationActionProvider where TExtensionData : class
{
    /// <summary>
    /// raise_initialised_event defaults to true here and in LoadSettings, so callers get true
    /// unless they pass false.
    /// </summary>
    IIntegrationSettings DefaultSettings(IntegrationContext context, bool raise_initialised_event = true);

    IIntegrationSettings LoadSettings(IntegrationContext context,
        ActionSettingsContainer settings_source,
        TExtensionData extension_data,
        bool raise_initialised_event = true);

    void SaveSettings(IntegrationContext context,
        ActionSettingsContainer settings_source,
        IIntegrationSettings action_settings,
        TExtensionData extension_data);

    /// <summary>
    /// current_value and cancel_change are ref parameters, so the implementation can replace the
    /// value and set the cancel flag; the caller must read both back after the call.
    /// </summary>
    void OnSettingBrowsing(
        IntegrationContext context,
        IIntegrationSettings? connection_settings,
        IIntegrationSettings action_settings,
        TExtensionData extension_data,
        string setting_id,
        ref string current_value,
        ref bool cancel_change);

    /// <summary>
    /// Unlike browsing, the previous value is passed by value and only new_value and cancel_change
    /// are ref, so an implementation can rewrite or cancel the incoming value but not the old one.
    /// </summary>
    void OnSettingChanging(
        IntegrationContext context,
        IIntegrationSettings? connection_settings,
        IIntegrationSettings action_settings,
        TExtensionData extension_data,
        string setting_id,
        string previous_value,
        ref string new_value,
        ref bool cancel_change);
}

/// <summary>
/// Fixes TExtensionData to object, so any reference can be passed as extension data to the
/// inherited members.
/// </summary>
public interface IIntegrationKfiBrowseProvider : IIntegrationActionProvider<object>
{
    bool FieldReturnsHiddenData(IntegrationContext context, IIntegrationSettings? connection_settings, IIntegrationSettings field_settings);
    FieldBrowseTypes GetKfiBrowseType(IntegrationContext context, IIntegrationSettings? connection_settings, IIntegrationSettings field_settings);
    /// <summary>
    /// Both async methods take mutable display and hidden value lists and a cancellation token, and
    /// return the outcome together with an error message as a tuple.
    /// </summary>
    Task<(IntegrationActionResult result, string error_message)> ShowBrowseDialogAsync(IntegrationContext context, IIntegrationSettings? connection_settings, IIntegrationSettings field_settings, PlaceholderReplacer placeholder_replacer, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token);
    Task<(IntegrationActionResult result, string error_message)> GetListValuesAsync(IntegrationContext context, IIntegrationSettings? connection_settings, IIntegrationSettings field_settings, PlaceholderReplacer placeholder_replacer, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token);
}
