/*
 * Each sealed class here supplies one Browse that opens a records-client chooser over the caller's
 * window and turns the pick into a field value. The base KfiBrowseProvider takes care of the
 * connection, the errors and the update to the field. A pick of null passes through One as null,
 * which the base reports as Cancelled. Some classes first add a field setting, such as a record
 * type, a saved search, a lookup set, a check box or file extensions. Most read their setting
 * through Setting, which replaces placeholders. A few read it straight from settings.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.HPRecordsManager.Library.Models;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    // The browse actions Connector registers: each lists one kind of object in the records system's chooser and
    // gives the chosen one's name or number (several values joined by "|||", as the upload fields take them).

    internal sealed class KfiClassificationsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        /// <summary>
        /// The id under which the record type is stored and later read back in Browse.
        /// </summary>
        private const string RECORD_TYPE = "RecordType";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(RECORD_TYPE, "Record Type", "The record type the classification is for, or blank for any");

        /// <summary>
        /// The record type goes through Setting, so placeholders are replaced, and a blank value
        /// lists classifications of any record type. If the dialog returns null, ?. gives One a
        /// null and the browse ends as Cancelled.
        /// </summary>
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseClassifications(context.OwnerWindowHandle, Setting(context, settings, RECORD_TYPE))?.Name);
    }

    internal sealed class KfiContainerRecordUiBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
        {
            // This call returns a result object instead of the item. A failure is shown to the
            // user, and the value is then still read through Value?.Number, so a null Value ends
            // as Cancelled.
            var result = client.BrowseContainerRecordUI(context.OwnerWindowHandle);
            if (!result.IsSuccess)
                context.LogUserErrorMessage($"Browse container failed - {result.Error.Message}");
            return One(result.Value?.Number);
        }
    }

    internal sealed class KfiContainersBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseContainers(context.OwnerWindowHandle)?.Number);
    }

    internal sealed class KfiContainersByClassificationBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseContainersByClassification(context.OwnerWindowHandle)?.Number);
    }

    internal sealed class KfiContainersByQueryBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        /// <summary>
        /// Both query browsers define their setting through SavedSearch, so each stores the search
        /// name under the same id.
        /// </summary>
        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings) => SavedSearch.Define(kfi_field_settings);

        /// <summary>
        /// The saved search name has its placeholders replaced before it is passed on; a blank name
        /// leaves the query to be entered in the dialog.
        /// </summary>
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseContainersByQuery(Setting(context, settings, SavedSearch.ID), context.OwnerWindowHandle)?.Number);
    }

    internal sealed class KfiRecordsByQueryBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings) => SavedSearch.Define(kfi_field_settings);

        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseRecordsByQuery(Setting(context, settings, SavedSearch.ID), context.OwnerWindowHandle)?.Number);
    }

    internal static class SavedSearch
    {
        /// <summary>
        /// The single setting key shared by the containers and records query browsers.
        /// </summary>
        public const string ID = "SavedSearch";

        public static bool Define(ISettings settings) => settings.AddTextSetting(ID, "Saved Search", "The name of the saved search to run, or blank to enter a query");
    }

    internal sealed class KfiLocationsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        /// <summary>
        /// Active, internal and external locations are all shown, and the location's SortName
        /// becomes the field value.
        /// </summary>
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseLocations(new LocationDialogOptions { ShowActiveLocations = true, ShowInternalLocations = true, ShowExternalLocations = true },
                context.OwnerWindowHandle)?.SortName);
    }

    internal sealed class KfiLookupSetItemsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        private const string LOOKUP_SET = "LookupSet";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(LOOKUP_SET, "Lookup Set", "The name of the lookup set to choose an item of");

        /// <summary>
        /// BrowseLookupSetItems returns the chosen item as a string, so One takes it directly
        /// without ?. and a null still means nothing was chosen.
        /// </summary>
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseLookupSetItems(Setting(context, settings, LOOKUP_SET), context.OwnerWindowHandle));
    }

    internal sealed class KfiRecordActionsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseActions(context.OwnerWindowHandle)?.ActionName);
    }

    internal sealed class KfiRecordTypesBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        private const string CONTAINER_TYPES = "ContainerTypes";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddCheckBoxSetting(CONTAINER_TYPES, "Container Types", "Check to list the container record types instead of the document types");

        /// <summary>
        /// The check box is read straight from settings. Checked lists container record types, and
        /// unchecked lists document types.
        /// </summary>
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseRecordTypes(settings[CONTAINER_TYPES].Checked ? RecordTypeFilters.ContainerTypes : RecordTypeFilters.DocumentTypes, context.OwnerWindowHandle)?.Name);
    }

    internal sealed class KfiRecordsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        private const string FILE_TYPES = "FileTypes";

        public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            => kfi_field_settings.AddTextSetting(FILE_TYPES, "File Types", "The file extensions of the records to list (e.g. pdf,tif), or blank for any");

        /// <summary>
        /// The file extensions are passed as typed, without placeholder replacement, for example
        /// "pdf,tif"; a blank value lists records of any file type.
        /// </summary>
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseRecords(settings[FILE_TYPES].Value, context.OwnerWindowHandle)?.Number);
    }

    internal sealed class KfiRetentionSchedulesBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseRetentionSchedules(context.OwnerWindowHandle)?.Name);
    }

    internal sealed class KfiSecurityCaveatsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
        {
            // Several caveats can be picked at once, and they are joined into one value. For
            // example, A and B give "A|||B". A null or empty array returns null, which the base
            // treats as Cancelled.
            var caveats = client.BrowseSecurityCaveats(context.OwnerWindowHandle);
            return caveats == null || caveats.Length == 0 ? null : One(string.Join("|||", caveats.Select(c => c.Name)));
        }
    }

    internal sealed class KfiSecurityLevelsBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseSecurityLevels(context.OwnerWindowHandle)?.Name);
    }

    internal sealed class KfiWorkflowTemplatesBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
            => One(client.BrowseWorkflowTemplates(context.OwnerWindowHandle)?.Name);
    }

    /// <summary>Shows the properties of the record the field names (its number) for editing; the field keeps its value.</summary>
    internal sealed class EditRecordPropertiesBrowseProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
        {
            // current_value is the field's first display value, which the base passes in, taken
            // here as the record number. A Success returns it unchanged. An Error is logged, and
            // any other outcome, Error included, returns null and so ends as Cancelled.
            var result = client.DisplayRecordPropertiesForEdit(new RecordHandle(current_value), context.OwnerWindowHandle);
            if (result.Result == TrimActionResult.Error)
                context.LogUserErrorMessage($"Display record properties failed - {result.ErrorMessage}");
            return result.Result == TrimActionResult.Success ? One(current_value) : null;
        }
    }
}
