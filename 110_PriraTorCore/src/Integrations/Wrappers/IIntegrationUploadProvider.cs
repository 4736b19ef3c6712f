// Interface the code implements and calls; written from its implementors (PluginWrapper.cs, ConnectorWrapper.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Integrations.Plugins;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Core.Integrations.Wrappers;

namespace PriraTor.Core.Integrations;

/// <summary>
/// Unlike the other action providers, this one is typed on SourceFields, and every field method
/// works on an UploadFieldInternal tree. The root set and the current set are passed side by side,
/// so a nested set can be handled with the whole tree in reach.
/// </summary>
public interface IIntegrationUploadProvider : IIntegrationActionProvider<SourceFields>
{
    /// <summary>
    /// Works on the caller's field set, which is passed in and not returned, so any result appears
    /// as changes to that object.
    /// </summary>
    void LoadUploadFields(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set);
    Task BrowsingStaticFieldAsync(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, UploadFieldInternal root_field_set, UploadFieldInternal current_field_set, BrowseStaticFieldArgs browse_args, CancellationToken cancellation_token);
    /// <summary>
    /// Returns the action result and an error message together. Custom fields go into the caller's
    /// list, not into the return value.
    /// </summary>
    Task<(IntegrationActionResult result, string error_message)> GetCustomUploadFieldsAsync(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields source_fields, UploadFieldInternal root_field_set, UploadFieldInternal current_field_set, List<UploadFieldInternal> custom_fields, CancellationToken cancellation_token);
    /// <summary>
    /// Receives both the old and the new source fields, so an implementation can compare them when
    /// the source selection changes.
    /// </summary>
    void SourceIndexChanged(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, SourceFields previous_fields, SourceFields new_fields);
    /// <summary>
    /// The full async upload path. It gets the settings stores, the index record, the AppContext
    /// and a KFI output query, and it returns the document references and an error message with the
    /// result.
    /// </summary>
    Task<(IntegrationActionResult result, IIntegrationDocumentReferences document_references, string upload_error_message)> UploadDocumentAsync(IntegrationContext context, IConnectionSettingsContainer connection_settings_store, IIntegrationSettings connection_settings, ActionSettingsContainer action_settings_store, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set, string document_path, string index_file_path, ItemProgress item_progress, PlaceholderReplacer placeholder_replacer, IUploadIndexRecord index_record, Core.Common.AppContext app_context, IKfiOutputDataQuery kfi_output_data_query, CancellationToken cancellation_token);
    /// <summary>
    /// A synchronous counterpart without stores, AppContext or cancellation. The references and
    /// message come back through out parameters, and the bool takes the place of the action result.
    /// </summary>
    bool UploadDocumentForIntegrationServices(IntegrationContext context, IIntegrationSettings connection_settings, IIntegrationSettings upload_settings, UploadFieldInternal upload_field_set, string document_path, string index_file_path, ItemProgress item_progress, PlaceholderReplacer placeholder_replacer, out IIntegrationDocumentReferences document_references, out string upload_error_message);
}
