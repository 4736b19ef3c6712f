/*
 * Forwards four browse requests to a connector's IAsyncKfiBrowse action provider and turns its
 * answers into result contracts. Each handler passes a delegate to ExecuteRequest or
 * ExecuteRequestAsync, which hands it the provider, an operation context and a connector context.
 * Every delegate builds its settings in the same order: connection settings defined by the
 * operation context, then browse settings defined by the provider, each filled from the request's
 * values once its definitions are loaded. It then calls the matching provider action and returns
 * the mapped action result, the user error messages read from the connector context, and whatever
 * the action produced.
 */
using PriraTor.ConnectorHost.Client;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.ConnectorHost
{
    /// <summary>
    /// Holds no state of its own; it relies on the _settingMapper and _logger members it uses but
    /// does not declare.
    /// </summary>
    internal sealed class KfiBrowseService : ActionProviderService<IAsyncKfiBrowse>, IKfiBrowseService
    {
        /// <summary>
        /// Passes the invoker and logger straight to the base service.
        /// </summary>
        public KfiBrowseService(ConnectorInvoker connector_invoker, ILogger logger)
            : base(connector_invoker, logger)
        {
        }
        /// <summary>
        /// Synchronous: asks the connector whether the browsed field returns hidden data, and
        /// reports the answer through ReturnsHiddenData.
        /// </summary>
        public Result<FieldReturnsHiddenDataResult> FieldReturnsHiddenData(
            FieldReturnsHiddenDataRequest request)
        {
            return ExecuteRequest(request, delegate (IAsyncKfiBrowse action_provider, IOperationContext operation_context, ConnectorContext connector_context)
            {
                
                // Definitions are loaded first and the request's values are applied on top. A null
                // ConnectionSettings array is swapped for an empty one, so ApplyValues never
                // receives null.
                var connection_settings = new ConnectorSettings(_logger);
                operation_context.ConnectionSettings(connector_context, connection_settings);
                _settingMapper.ApplyValues(request.ConnectionSettings ?? Array.Empty<ConnectorSettingValue>(), connection_settings);

                // Browse settings take their definitions from the provider, not from the operation
                // context, and a null BrowseSettings array is handled the same way.
                var browse_settings = new ConnectorSettings(_logger);
                action_provider.SettingDefinitions(connector_context, browse_settings);
                _settingMapper.ApplyValues(request.BrowseSettings ?? Array.Empty<ConnectorSettingValue>(), browse_settings);
              
                // The connector gives its answer through the out value, which is copied into the
                // result unchanged.
                var action_result = action_provider.FieldReturnsHiddenData(connector_context, connection_settings, browse_settings, out var returnedHiddenData);
                   
                // User error messages are read only after the action has run, so messages the
                // connector added during the call are included.
                return new FieldReturnsHiddenDataResult
                {
                    ActionResult = ActionResultMapper.Map(action_result),
                    UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                    ReturnsHiddenData = returnedHiddenData
                  
                };
             
            });
        }   
            
          
        /// <summary>
        /// Async counterpart that fetches the field's values; the cancellation token is passed on
        /// to the connector action.
        /// </summary>
        public async Task<Result<GetFieldValuesResult>> GetFieldValuesAsync(
            GetFieldValuesRequest request, CancellationToken cancellation_token)
        {
            return await ExecuteRequestAsync(request, async delegate (IAsyncKfiBrowse action_provider, IOperationContext operation_context, ConnectorContext connector_context)
            {
                var connection_settings = new ConnectorSettings(_logger);
                operation_context.ConnectionSettings(connector_context, connection_settings);
                _settingMapper.ApplyValues(request.ConnectionSettings ?? Array.Empty<ConnectorSettingValue>(), connection_settings);

                var browse_settings = new ConnectorSettings(_logger);
                action_provider.SettingDefinitions(connector_context, browse_settings);
                _settingMapper.ApplyValues(request.BrowseSettings ?? Array.Empty<ConnectorSettingValue>(), browse_settings);

                // Each list starts as a copy of the caller's matching values, or empty when none
                // were sent; the connector fills or changes them in place and they are returned as
                // they stand after the call.
                var display_values = request.DisplayValues?.ToList() ?? new List<string>();
                var hidden_values = request.HiddenValues?.ToList() ?? new List<string>();
                // Both lists are handed over by reference, so whatever the connector writes into
                // them is what the result carries. For example, a request with a null HiddenValues
                // gives an empty list, and if the connector adds two entries, the result holds
                // those two.
                var action_result = await action_provider.GetFieldValuesAsync(connector_context, connection_settings, browse_settings, display_values, hidden_values, cancellation_token);
                
                return new GetFieldValuesResult
                {
                    ActionResult = ActionResultMapper.Map(action_result),
                    UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                    DisplayValues = display_values,
                    HiddenValues = hidden_values
                };
            });
        }

        /// <summary>
        /// Synchronous: asks the connector for the field's type.
        /// </summary>
        public Result<GetKfiFieldTypeResult> GetKfiFieldType(GetKfiFieldTypeRequest request)
        {
            return ExecuteRequest(request, delegate (IAsyncKfiBrowse action_provider, IOperationContext operation_context, ConnectorContext connector_context)
            {

                var connection_settings = new ConnectorSettings(_logger);
                operation_context.ConnectionSettings(connector_context, connection_settings);
                _settingMapper.ApplyValues(request.ConnectionSettings ?? Array.Empty<ConnectorSettingValue>(), connection_settings);

                var browse_settings = new ConnectorSettings(_logger);
                action_provider.SettingDefinitions(connector_context, browse_settings);
                _settingMapper.ApplyValues(request.BrowseSettings ?? Array.Empty<ConnectorSettingValue>(), browse_settings);

                // The connector sets the field type through the out value.
                var action_result = action_provider.GetKfiFieldType(connector_context, connection_settings, browse_settings, out PriraTor.Connectors.Sdk.Client.Actions.KfiFieldTypes fieldType);

                return new GetKfiFieldTypeResult
                {
                    ActionResult = ActionResultMapper.Map(action_result),
                    UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                    FieldType = KfiFieldTypesMapper.Map(fieldType)
                };

            });
        }
        /// <summary>
        /// Same shape as GetFieldValuesAsync, but the connector action shows a browse dialog; the
        /// token is passed through to it.
        /// </summary>
        public async Task<Result<ShowBrowseDialogResult>> ShowBrowseDialogAsync(
            ShowBrowseDialogRequest request, CancellationToken cancellation_token)
        {
            return await ExecuteRequestAsync(request, async delegate (IAsyncKfiBrowse action_provider, IOperationContext operation_context, ConnectorContext connector_context)
            {
                var connection_settings = new ConnectorSettings(_logger);
                operation_context.ConnectionSettings(connector_context, connection_settings);
                _settingMapper.ApplyValues(request.ConnectionSettings ?? Array.Empty<ConnectorSettingValue>(), connection_settings);

                var browse_settings = new ConnectorSettings(_logger);
                action_provider.SettingDefinitions(connector_context, browse_settings);
                _settingMapper.ApplyValues(request.BrowseSettings ?? Array.Empty<ConnectorSettingValue>(), browse_settings);

                // Copies of the caller's current values, or empty lists, are what the dialog
                // starts from. The lists as the dialog leaves them are returned.
                var display_values = request.DisplayValues?.ToList() ?? new List<string>();
                var hidden_values = request.HiddenValues?.ToList() ?? new List<string>();
                var action_result = await action_provider.ShowBrowseDialogAsync(connector_context, connection_settings, browse_settings, display_values, hidden_values, cancellation_token);
                    
               

                // DisplayValues and HiddenValues are the same list objects that were passed to the
                // dialog action.
                return new ShowBrowseDialogResult
                {
                    ActionResult = ActionResultMapper.Map(action_result),
                    UserErrorMessages = connector_context.ConsumeUserErrorMessages(),
                    DisplayValues = display_values,
                    HiddenValues = hidden_values
                    

                };
            });
        }
    }
}
