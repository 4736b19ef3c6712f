/*
 * Implements a routing output action that uploads a document to DocuShare Flex in one of six
 * upload modes. SettingDefinitions declares three browse settings and hooks OnBrowseSetting to
 * serve their browse buttons. LoadSettings turns the stored strings into a
 * RoutingOutputDocumentSettings record, and both OutputDocument and OnBrowseSetting rely on it.
 * OutputDocument creates a client through the connector, picks the matching client upload or
 * combine call by mode, blocks on it and converts the result. OnBrowseSetting opens a folder
 * browser, a document browser or an upload-mode picker and writes the choice back into the event
 * args, cancelling whenever nothing is chosen.
 */
using System;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.DocuShare.Flex.Common;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.DocuShare.Flex.Utils.Extensions;
using PriraTor.Integrations.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

internal class RoutingOutputDocument : IRoutingOutputDocument
{
    /// <summary>
    /// These setting ids are used to declare, read and dispatch browse events, so all three uses
    /// must stay in step.
    /// </summary>
    private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";
    private const string PARENT_DOCUMENT = "ParentDocument";
    private const string UPLOAD_MODE = "UploadMode";
    private readonly Connector _connector;

    public RoutingOutputDocument(Connector connector) {
        _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        // One handler serves all three browse settings declared below; it tells them apart by
        // setting id.
        output_settings.SettingBrowsing += OnBrowseSetting;

        output_settings.AddBrowseSetting( OUTPUT_FOLDER_PARAM_ID, "Output Folder", "Enter the target folder on DocuShare Flex", ConnectorBrowseButtons.Ellipsis, ConnectorEditModes.All, "");
        // The display name of CreateNew equals its member name, so this default is parsed back to
        // CreateNew by Enum.TryParse in LoadSettings.
        var defaultUploadMode = UploadMode.CreateNew.GetDisplayName();
        output_settings.AddBrowseSetting(UPLOAD_MODE, "Upload Mode", "Enter the Upload Mode", ConnectorBrowseButtons.Ellipsis, ConnectorEditModes.All, defaultUploadMode);

        // Only the append, prepend and replace modes read this value; CreateNew ignores it.
        output_settings.AddBrowseSetting(PARENT_DOCUMENT, "Parent Document", "Enter the Parent Document for the Replace Upload Mode", ConnectorBrowseButtons.Ellipsis, ConnectorEditModes.All, "");
        output_settings.AddBrowseWindowSettings();
        return true;
    }

    /// <summary>
    /// Empty folder or parent values become null, so later code can test for "not set" with null.
    /// An upload mode that fails to parse, such as "", falls back to CreateNew. Enum.TryParse
    /// matches member names case-sensitively and also accepts numbers, so "2" gives AppendNew
    /// (CreateNew 0, Replace 1, AppendNew 2).
    /// </summary>
    private static RoutingOutputDocumentSettings LoadSettings(ISettings action_settings)
    {
        var folderHandle = action_settings[OUTPUT_FOLDER_PARAM_ID].Value;
        if (!Enum.TryParse(action_settings[UPLOAD_MODE].Value, out UploadMode uploadMode)) uploadMode = UploadMode.CreateNew;
        var parentDocument = action_settings[PARENT_DOCUMENT].Value;

        return new RoutingOutputDocumentSettings
        {
            UploadMode = uploadMode, 
            BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
            OutputFolder = string.IsNullOrEmpty(folderHandle) ? null : folderHandle,
            ParentDocument = string.IsNullOrEmpty(parentDocument) ? null : parentDocument
        };
    }

    /// <summary>
    /// Returns Error when no client can be created or when any step throws; a thrown exception is
    /// logged as a warning and also shown to the user.
    /// </summary>
    public ActionResult OutputDocument( IContext context, ISettings connection_settings, ISettings output_settings,
        string document_path, IDocumentReferenceCollection document_references,
        IDocumentInfo document_info )
    {
        // A local function, so the combiner service is only resolved for the four combining modes
        // and never for CreateNew or Replace.
        IDocumentCombiner CreateDocumentCombiner() => context.GetService<IDocumentCombiner>();
        
        try
        {
            var settings = LoadSettings(output_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client)) {
                return ActionResult.Error;
            }

            FlexClientResult<string> result = null;

            // Each of the six UploadMode members has a case here.
            switch (settings.UploadMode)
            {
                case UploadMode.CreateNew:
                    // GetAwaiter().GetResult() blocks until the upload finishes and rethrows the
                    // task's own exception rather than an AggregateException, so the catch below
                    // logs the real message.
                    result = client.UploadFileAsync(document_path, settings.OutputFolder).GetAwaiter().GetResult();
                    break;
                
                case UploadMode.AppendNew:
                    // The New variants write to the output folder with null metadata; the Replace
                    // variants below take no folder and act on the parent document itself.
                    result = client.AppendNewFileAsync(CreateDocumentCombiner(), settings.ParentDocument, document_path, settings.OutputFolder, null)
                        .GetAwaiter().GetResult();
                    break;

                case UploadMode.PrependNew:
                    result = client.PrependNewFileAsync(CreateDocumentCombiner(), settings.ParentDocument, document_path, settings.OutputFolder, null)
                        .GetAwaiter().GetResult();
                    break;

                case UploadMode.Replace:
                    result = client.ReplaceFileAsync(settings.ParentDocument, document_path)
                        .GetAwaiter().GetResult();
                    break;

                case UploadMode.AppendReplace: 
                    result = client.AppendReplaceFileAsync(CreateDocumentCombiner(), settings.ParentDocument, document_path)
                        .GetAwaiter().GetResult();
                    break;
                
                case UploadMode.PrependReplace: 
                    result = client.PrependReplaceFileAsync(CreateDocumentCombiner(), settings.ParentDocument, document_path)
                        .GetAwaiter().GetResult();
                    break;
            }

            return result.ToActionResult();
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
        }

        return ActionResult.Error;
    }
    
    /// <summary>
    /// Any path that does not return early ends by setting e.Cancel: a failed client creation, a
    /// dismissed dialog (null result then break), an unmatched setting id or an exception.
    /// </summary>
    protected void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var settings = LoadSettings(e.ActionSettings);

            if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
            {
                e.Cancel = true;
                return;
            }

            var settingId = e.CurrentSetting.Id;
            switch (settingId)
            {
                case OUTPUT_FOLDER_PARAM_ID:
                    var browserMediator = new FlexBrowseWindowMediator(e.Context, client, BrowseTypes.FOLDER);
                    // The folder browser opens at the currently configured output folder.
                    var folder = DialogUtil.ShowBrowseWindow<Library.Models.Folder>(e.Context, browserMediator, settings.OutputFolder, settings.BrowseWindowSettings);

                    e.Context.Logger.LogInformation("Showing Browse Form");
                    if (folder == null) break;
                    e.NewValue = folder.Handle;
                    e.Context.Logger.LogInformation("Item returned = " + folder.Handle);
                    return;
                
                case UPLOAD_MODE:
                    // A null name means the picker was dismissed, which falls through to
                    // cancellation.
                    var uploadMode = UploadModeExtensions.PickUploadModeName(e.Context);
                    if ( uploadMode == null ) break;
                    e.NewValue = uploadMode;
                    e.Context.Logger.LogInformation("Item returned = " + uploadMode);
                    return;
                
                case PARENT_DOCUMENT:
                    // The lookup runs even when no parent document is set yet.
                    var parentDocument = client.GetObjectInfoAsync<Library.Models.Document>(settings.ParentDocument);
                    // The document browser starts in the folder that holds the current parent
                    // document and falls back to the output folder when the lookup gives no value
                    // or no parent.
                    var defaultParentFolder = parentDocument.GetAwaiter().GetResult()?.Value?.Containable?.Parent ?? settings.OutputFolder;
                    
                    var documentSearchMediator = new FlexBrowseWindowMediator(e.Context, client, BrowseTypes.DOCUMENT);
                    var document = DialogUtil.ShowBrowseWindow<Library.Models.Document>(e.Context, documentSearchMediator, defaultParentFolder, settings.BrowseWindowSettings);

                    e.Context.Logger.LogInformation("Showing Browse Form");
                    if (document == null) break;
                    e.NewValue = document.Handle;
                    e.Context.Logger.LogInformation("Item returned = " + document.Handle);
                    return;
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.ToString());
            e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);            
        }
        
        // Reached after a break from the switch or after an exception.
        e.Cancel = true;
    }
}

/// <summary>
/// Parsed action settings; a null OutputFolder or ParentDocument means the setting was left empty.
/// </summary>
internal record RoutingOutputDocumentSettings
{
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    public string OutputFolder { get; init; }
    public UploadMode UploadMode { get; init; }
    public string ParentDocument { get; init; }
}
