/*
 * Adapts an IBrowseLookupHandler to the IAsyncKfiBrowse contract, so that one class serves every
 * lookup kind and the handler supplies only the data. Each async entry point loads the field's
 * settings through the handler, builds a client from the connection settings with the Connector,
 * then asks the handler for values. GetFieldValuesAsync calls ShowList for a plain list, while
 * ShowBrowseDialogAsync calls ShowWindow for an interactive choice. Results are copied into the
 * caller's lists, and any exception becomes a logged Failure.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

/// <summary>
/// Keeps only the connector and handler between calls; settings and the client are rebuilt on every
/// call.
/// </summary>
internal class BrowseLookup<TSettings> : IAsyncKfiBrowse
    where TSettings : IBrowseLookupSettings
{
    private readonly Connector _connector;
    private readonly IBrowseLookupHandler<TSettings> _browseLookupHandler;

    public BrowseLookup(Connector connector, IBrowseLookupHandler<TSettings> browse_lookup_handler)
    {
        _connector = connector;
        _browseLookupHandler = browse_lookup_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        _browseLookupHandler.AppendSettingDefinitions(context, kfi_field_settings);
        return true;
    }

    /// <summary>
    /// Lookup fields here never report hidden data, whatever their settings.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(
        IContext context, 
        ISettings connection_settings, 
        ISettings kfi_field_settings, 
        out bool returns_hidden_data)
    {
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    /// <summary>
    /// The DisplayAsList checkbox decides the field type: checked gives List, unchecked gives Text.
    /// </summary>
    public ActionResult GetKfiFieldType(
        IContext context, 
        ISettings connection_settings, 
        ISettings kfi_field_settings, 
        out KfiFieldTypes field_type)
    {
        var settings = _browseLookupHandler.LoadSettings(context, kfi_field_settings);
        field_type = settings.DisplayAsList ? KfiFieldTypes.List : KfiFieldTypes.Text ;
        return ActionResult.Success;
    }

    public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, 
        ISettings connection_settings, 
        ISettings kfi_field_settings,
        List<string> display_values, 
        List<string> hidden_values, 
        CancellationToken cancellation_token)
    {
        try
        {
            var settings = _browseLookupHandler.LoadSettings(context, kfi_field_settings);
            // If the client cannot be created, the call ends with Failure and adds no message
            // here.
            if (!_connector.CreateClient(context, connection_settings, out var client )) return ActionResult.Failure;
            var (action_result, return_display_values, return_hidden_values) = await _browseLookupHandler.ShowWindow( context, settings, client, cancellation_token);
            // A non-success result from the handler, such as Cancel when the user closes the
            // chooser, is passed through and the lists stay as they were.
            if (action_result != ActionResult.Success) return action_result;
            // A null list leaves the caller's list unchanged; otherwise its content is replaced
            // rather than appended to.
            if ( return_display_values != null ) { display_values.Clear(); display_values.AddRange(return_display_values); }
            if ( return_hidden_values != null ) { hidden_values.Clear(); hidden_values.AddRange( return_hidden_values ); }
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // The full exception goes to the log, while the user sees only its message prefixed
            // with the method name.
            context.Logger.LogWarning(ex, $"{ex}");
            context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
            return ActionResult.Failure;
        }
    }

    public async Task<ActionResult> GetFieldValuesAsync(IContext context, 
        ISettings connection_settings, 
        ISettings kfi_field_settings,
        List<string> display_values, 
        List<string> hidden_values, 
        CancellationToken cancellation_token)
    {
        try
        {
            var settings = _browseLookupHandler.LoadSettings(context, kfi_field_settings);
            if (!_connector.CreateClient(context, connection_settings, out var client )) return ActionResult.Failure;
            // Unlike ShowBrowseDialogAsync, this path calls ShowList and opens no window.
            var (action_result, return_display_values, return_hidden_values) = await _browseLookupHandler.ShowList( context, settings, client, cancellation_token);
            if (action_result != ActionResult.Success) return action_result;
            if ( return_display_values != null ) { display_values.Clear(); display_values.AddRange(return_display_values); }
            if ( return_hidden_values != null ) { hidden_values.Clear(); hidden_values.AddRange( return_hidden_values ); }
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, $"{ex}");
            context.LogUserErrorMessage($"GetFieldValuesAsync Ex: {ex.Message}");
            return ActionResult.Failure;
        }
    }

}
