/*
 * Provides an upload action that creates a form on a Norvetra server from a document's field
 * values. The PageId setting and the PageId static field both open a browse window restricted to
 * DFA and RIA pages, and they store the chosen page as a serialised moniker. Built-in fields can
 * override the server URL, API key and page id for each upload, and these are merged over the
 * saved settings before any client is created. The page's metadata definitions become custom
 * fields. The upload sends those field values with the campaign and notification address, then
 * records the returned form token as the document's primary-key reference.
 */
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Norvetra.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Norvetra.Client.Actions.Upload;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.WebApps.Pages;
using PriraTor.WebApps.Pages.Indexing;
using PriraTor.WebApps.SDK.Pages.Forms;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.WebApps.Metadata;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Norvetra.Client.Actions
{
    /// <summary>
    /// Each operation builds a fresh client through the connector, so no connection state is kept
    /// between calls.
    /// </summary>
    public class DfaUpload : IActionProvider, IAsyncUploadDocument
    {
        /// <summary>
        /// Serves both as the upload setting id and as the built-in field name; a non-empty field
        /// value takes precedence over the setting.
        /// </summary>
        private const string PAGE_ID = "PageId";
        /// <summary>
        /// Only ever read as a built-in field; the upload deserialises it as a GUID moniker.
        /// </summary>
        private const string CAMPAIGN_ID = "CampaignId";
        private const string NOTIFICATION_ADDRESS = "NotificationAddress";

        private readonly Connector _connector;

        public DfaUpload(Connector connector)
        {
            _connector = connector;
        }
        /// <summary>
        /// Declares the upload settings and wires the browse handler; it always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddBrowseSetting(            // add setting types
                DfaUpload.PAGE_ID,
                displayname: "Page Id",
                tooltip: "Page Id"
                );

            // Uses the same argument as LoadBrowseWindowSettings in LoadUploadOptions, so the
            // window size and position saved here are the ones read back.
            _ = upload_settings.AddBrowseWindowSettings("");                      // this adds the general size/position setting

            // Adds one more subscription to these settings each time this method runs.
            upload_settings.SettingBrowsing += new EventHandler<SettingBrowsingEventArgs>(this.OnBrowseSetting);

            return true;
        }
        /// <summary>
        /// Reads only saved action settings; PageId is null when nothing valid is stored, and field
        /// overrides are applied later by the callers.
        /// </summary>
        private static DfaUploadOptions LoadUploadOptions(ISettings action_settings)
        {
            return new DfaUploadOptions
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(""),
                PageId = ItemMonikerString.DeserialiseOrNull(action_settings[DfaUpload.PAGE_ID].Value),
            };
        }

        /// <summary>
        /// Runs when a setting's browse button is used in the settings dialog; unlike the
        /// field-based paths, it uses only the saved connection settings, with no field overrides.
        /// </summary>
        private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
        {
            try
            {
                ConnectionOptions connection_options = Connector.LoadConnectionOptions(e.Context, e.ConnectionSettings);
                if (!_connector.CreateClient(e.Context, connection_options, out NorvetraClient client))
                {
                    // Cancelling tells the caller to keep the old value because no client could be
                    // built.
                    e.Cancel = true;
                    return;
                }
                DfaUploadOptions upload_options = LoadUploadOptions(e.ActionSettings);
                // Other settings pass through with no new value and no cancel.
                if (e.CurrentSetting.Id == DfaUpload.PAGE_ID)
                {
                    var browse_media = new NorvetraBrowseWindowMediator(e.Context.Logger, client, [
                            BrowseTypes.DFA_PAGE,
                            BrowseTypes.RIA_PAGE
                        ]);
                    // Opens with no preselected item, whereas BrowseStaticFieldValue passes the
                    // current field value.
                    var selected = DialogUtil.ShowBrowseWindow<IndexingPage>(e.Context, browse_media, null, upload_options.BrowseWindowSettings);
                    // A closed window without a choice leaves NewValue untouched.
                    if (selected is not null)
                    {
                        var item = new ItemMonikerString
                        {
                            Id = selected.Id,
                            Name = selected.Name,
                        };
                        e.Context.Logger.LogInformation("Item returned = " + item.Id);
                        // Stores id and name together so that LoadUploadOptions can rebuild the
                        // moniker later.
                        e.NewValue = item.Serialise();
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
                // Any exception is logged, shown to the user and turned into a cancel, so no
                // partial value is kept.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Declares the built-in fields that the merge and override logic below reads by name, then
        /// adds the generic built-in fields on top.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = BuiltinFieldTypes.STRING_FIELD_TYPES;
            // Lets users add fields whose names are not predeclared, alongside the page-driven
            // custom fields.
            upload_field_set.AllowArbitraryFieldNameEntry = true; // dynamic fields

            // user-overridable connection settings
            upload_field_set.AddField("ServerUrl", "", false, BuiltinFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, default, true);
            upload_field_set.AddField("ApiKey", "", false, BuiltinFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, default, true);
            // Static field with a null default, so browsing or typing supplies the page moniker at
            // upload time.
            upload_field_set.AddField(DfaUpload.PAGE_ID, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, default, true); // PageId static field
            upload_field_set.AddField(DfaUpload.CAMPAIGN_ID, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, default, false); // Campaign Id
            upload_field_set.AddField(DfaUpload.NOTIFICATION_ADDRESS, null, false, BuiltinFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, default, false); // Notification Address

            return CustomUploadFields.GetBuiltinUploadFields(upload_field_set); // also add any generic builtin fields
        }

        /// <summary>
        /// Overlays non-empty ServerUrl and ApiKey field values on the saved connection options,
        /// e.g. saved ApiKey "a" with field "b" gives "b", and with an empty field it gives "a";
        /// the with-expression builds a new copy.
        /// </summary>
        private ConnectionOptions LoadMergedConnectionOptions(IContext context, ISettings connection_settings, IFieldSet upload_field_set)
        {
            ConnectionOptions arg_connection_options = Connector.LoadConnectionOptions(context, connection_settings);

            string field_serverurl = upload_field_set.BuiltinFields["ServerUrl"].Value;
            string field_apikey = upload_field_set.BuiltinFields["ApiKey"].Value;

            return arg_connection_options with
            {
                ApiKey = !string.IsNullOrEmpty(field_apikey) ? field_apikey : arg_connection_options.ApiKey,
                ServerUrl = !string.IsNullOrEmpty(field_serverurl) ? field_serverurl : arg_connection_options.ServerUrl,
            };
        }

        /// <summary>
        /// Handles browsing for a static field: it returns UPDATED with a new serialised moniker,
        /// IGNORED for other fields or when no item is chosen, and FAILED when client creation
        /// fails or an exception is thrown.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // The override fields are read from the root set, because the set passed in may be
                // a nested one.
                IFieldSet root_field_set = current_field_set.Root ?? current_field_set; // note: current_field_set is not necessarily the fieldset which contains this field !!!
                ConnectionOptions connection_options = LoadMergedConnectionOptions(context, connection_settings, root_field_set);
                DfaUploadOptions upload_options = LoadUploadOptions(upload_settings);
                if (!_connector.CreateClient(context, connection_options, out NorvetraClient client))
                {
                    return ActionResult.FAILED;
                }
                if (field_name == DfaUpload.PAGE_ID)
                {
                    var browse_media = new NorvetraBrowseWindowMediator(context.Logger, client, [
                           BrowseTypes.DFA_PAGE,
                           BrowseTypes.RIA_PAGE
                       ]);
                    // Passes the current value so the window can start at the already chosen page.
                    var selected = DialogUtil.ShowBrowseWindow<IndexingPage>(context, browse_media, field_value, upload_options.BrowseWindowSettings);
                    if (selected is not null)
                    {
                        var item = new ItemMonikerString
                        {
                            Id = selected.Id,
                            Name = selected.Name,
                        };
                        context.Logger.LogInformation("Item returned = " + item.Id);
                        field_value = item.Serialise()!;
                        return ActionResult.UPDATED;
                    }
                }
                return ActionResult.IGNORED;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.FAILED;
            }
        }

        /// <summary>
        /// Loads the custom fields defined by the chosen page; without a page id, or for a nested
        /// field set, it returns IGNORED and leaves custom_fields unchanged.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                IFieldSet root_field_set = current_field_set.Root ?? current_field_set; // note: current_field_set is not necessarily the fieldset which contains this field !!!
                ConnectionOptions connection_options = LoadMergedConnectionOptions(context, connection_settings, root_field_set);
                if (!_connector.CreateClient(context, connection_options, out NorvetraClient client))
                {
                    return ActionResult.FAILED;
                }
                DfaUploadOptions upload_options = LoadUploadOptions(upload_settings);

                // A non-empty PageId field replaces the saved setting, just as in
                // UploadDocumentAsync.
                string field_pageid = root_field_set.BuiltinFields[DfaUpload.PAGE_ID].Value;

                DfaUploadOptions effective_options = upload_options with
                {
                    PageId = !string.IsNullOrEmpty(field_pageid) ? ItemMonikerString.DeserialiseOrNull(field_pageid) : upload_options.PageId,
                };

                // Fields are fetched only for the top-level set (Parent is null), so nested sets
                // never trigger a server call.
                if (!string.IsNullOrEmpty(effective_options.PageId?.Id) && current_field_set.Parent == null)
                {
                    ClientResult<IEnumerable<MetadataDefinitionModel>> page_field_result = await client.GetUploadFieldsAsync(effective_options.PageId.Id).ConfigureAwait(false);
                    if (!page_field_result.Success)
                    {
                        // A cancelled request is returned quietly, without a user error message.
                        if (!page_field_result.Cancelled)
                        {
                            context.LogUserErrorMessage("GetCustomUploadFieldsAsync: " + page_field_result.ErrorMessage);
                        }
                        return page_field_result.ToActionResult();
                    }
                    var build = new CustomFieldsBuilder(context.Logger);
                    // Fills custom_fields from the page's metadata definitions.
                    build.Build(page_field_result.Value, custom_fields);
                    return ActionResult.UPDATED;
                }

                return ActionResult.IGNORED;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetCustomUploadFieldsAsync Ex: " + ex.Message);
                return ActionResult.FAILED;
            }
        }
        /// <summary>
        /// Creates a form from the document's action fields. On success it adds a FORMTOKEN
        /// primary-key reference and returns UPLOADED; on failure it returns the client result's
        /// mapped outcome, or FAILED after an exception.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                DfaUploadOptions options = LoadUploadOptions(upload_settings);
                var support = new CustomUploadFields(upload_field_set, context.Logger);
                IMetadataCollection custom_fields = support.ReadActionFields();

                // Reads from upload_field_set itself rather than from its Root, unlike the browse
                // and custom-field paths.
                var field_pageid = upload_field_set.BuiltinFields[PAGE_ID].Value;

                DfaUploadOptions effective_options = options with
                {
                    PageId = !string.IsNullOrEmpty(field_pageid) ? ItemMonikerString.DeserialiseOrNull(field_pageid) : options.PageId,
                };

                // An empty or non-GUID value gives null, which is sent as a null campaignId.
                ItemMonikerGuid? campaign = ItemMonikerGuid.DeserialiseOrNull(upload_field_set.BuiltinFields[DfaUpload.CAMPAIGN_ID].Value);
                string? notify = upload_field_set.BuiltinFields[DfaUpload.NOTIFICATION_ADDRESS].Value;

                ConnectionOptions connection_options = LoadMergedConnectionOptions(context, connection_settings, upload_field_set);
                if (!_connector.CreateClient(context, connection_options, out NorvetraClient client))
                {
                    return ActionResult.FAILED;
                }

                // The page id may still be null here when neither the field nor the setting
                // supplies one.
                ClientResult<SavedForm> create_result = await client
                    .CreateDfaFormAsync(
                      pageId: effective_options.PageId?.Id,
                      fieldValues: custom_fields,
                      campaignId: campaign?.Id,
                      notifyAddress: notify
                     )
                    .ConfigureAwait(false);
                if (create_result.Success)
                {
                    // A missing token becomes an empty string, so the reference is still added.
                    var token = create_result.Value.Token ?? "";
                    context.Logger.LogDebug("Adding Form Id reference: FormToken=" + token);
                    // The token is used as the value, display text and search key of the
                    // primary-key reference.
                    document_references.Add("FORMTOKEN", "Form Token", token, token, token, DocumentReferenceTypes.PRIMARY_KEY);
                    return ActionResult.UPLOADED;
                }
                else
                {
                    // Cancellation is passed back through ToActionResult without telling the user
                    // about an error.
                    if (!create_result.Cancelled)
                    {
                        context.LogUserErrorMessage(create_result.ErrorMessage);
                    }
                    return create_result.ToActionResult();
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);
                return ActionResult.FAILED;
            }
        }
    }
    /// <summary>
    /// Holds the options loaded from settings; callers derive per-upload copies with
    /// with-expressions instead of changing the loaded instance.
    /// </summary>
    internal record DfaUploadOptions
    {
        /// <summary>
        /// A null value means no page has been chosen, and it can be replaced by the PageId field
        /// value.
        /// </summary>
        public ItemMonikerString? PageId { get; init; }
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
