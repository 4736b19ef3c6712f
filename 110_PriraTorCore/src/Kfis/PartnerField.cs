/*
 * Adds a hidden partner field right after a KFI field when that field's browse integration reports
 * that it returns hidden data. The integration and its connection settings come from the field
 * when it names an alternative EDRMS, otherwise from the KFI. The integration must exist and
 * support KFI browsing. The browse action provider found for the field decides whether the partner
 * is needed. Partner links are recorded through PartnerOffset, which also stops a field from being
 * processed twice.
 */
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Extensions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Kfis.Plugins;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis;

public static class PartnerField {

    public static void CreateIfNeeded(KfiConfiguration kfi, KfiFieldConfiguration field, AppContext app_context, PlaceholderReplacer placeholder_replacer, IWrappedWindowReference owner, IItemProgressFactory item_progress_factory, ILogger logger) {

        // Nonzero offset means the field is already a parent (1) or a partner (-1), so no second
        // partner is created.
        if (field.PartnerOffset != 0) {
            return;
        }

        try {
            if (FieldProcessing.FieldSupportsIntegrationBrowse(kfi,field)) {

                string integration_name;
                bool   use_alternative_edrms;
                // An alternative EDRMS switches both the integration name and the connection
                // settings to the field level.
                if (string.IsNullOrEmpty(field.AlternativeEdrms)) {
                    // A null integration type becomes empty.
                    integration_name      = kfi.EdrmsIntegrationType ?? string.Empty;
                    use_alternative_edrms = false;
                }
                else {
                    integration_name      = field.AlternativeEdrms;
                    use_alternative_edrms = true;
                }

                if (app_context.Integrations.IntegrationExistsFiltered(integration_name, IntegrationFilters.SupportsKfiBrowsing)) {

                    // The field's plugin system properties are passed to the integration as ad hoc
                    // settings.
                    var integration_context = new IntegrationContext(app_context, owner, item_progress_factory, placeholder_replacer, false) {PluginAdhocSettings = field.PluginSettings.SystemProperties};

                    var integration_wrapper = app_context.Integrations.GetIntegration(app_context, integration_name, integration_context, IntegrationFilters.SupportsKfiBrowsing);

                    IIntegrationSettings connection_settings = null;

                    if (use_alternative_edrms) {
                        var connection_settings_container = new ConnectionSettingsContainerBuilder().ForKfiField(field);

                        connection_settings = integration_wrapper.LoadConnectionSettings(integration_context, connection_settings_container, false);
                    }
                    else {
                        var connection_settings_container = new ConnectionSettingsContainerBuilder().ForKfi(kfi);

                        connection_settings = integration_wrapper.LoadConnectionSettings(integration_context, connection_settings_container, false);
                    }

                    string action_name = field.ConnectorBrowseActionId;

                    // The action name is passed by ref, so the lookup may change it.
                    var browse_action_provider = IntegrationManager.GetActionProviderByName(integration_wrapper.KfiBrowseProviders, ref action_name, logger);

                    if (browse_action_provider != null) {

                        var action_settings_container = new ActionSettingsContainerBuilder().ForKfiBrowse(field);

                        var browse_action_settings = (browse_action_provider as IIntegrationActionProvider<object>).LoadSettings(integration_context, action_settings_container, null, false);

                        if (browse_action_provider.FieldReturnsHiddenData(integration_context, connection_settings, browse_action_settings)) {
                            // The partner is named after the parent plus " ID".
                            CreatePartner(kfi, field, field.Name + " ID", logger);
                        }
                    }
                }
            }
        } catch (Exception ex) {
            // Any failure is logged and leaves the KFI without a partner.
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Inserts the partner at the parent's Index + 1, hidden from the operator, and links the two
    /// with offsets -1 and 1. Example: a parent at Index 3 gets a partner with Index 4. Returns the
    /// parent field; the caller here ignores the result.
    /// </summary>
    private static KfiFieldConfiguration CreatePartner(KfiConfiguration kfi, KfiFieldConfiguration parent_field, string partner_name, ILogger logger) {

        int target_index = parent_field.Index + 1;

        var partner_field = new KfiFieldConfiguration();

        partner_field.Index               = target_index;
        partner_field.Name                = partner_name;
        partner_field.HideFieldFromOperator = true;

        partner_field.PartnerOffset = -1;

        kfi.InsertField(partner_field, target_index, logger);

        parent_field.PartnerOffset = 1;

        return parent_field;
    }
}
