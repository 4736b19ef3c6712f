/*
 * Specialises the shared import-profile presenter for single-file imports. It fixes the
 * integration filter to File and takes the candidate providers from an integration's
 * JobImportProviders. The profile's connection settings are built with
 * ConnectionSettingsContainerBuilder.ForJobImportFileProfile.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Core.Integrations.Wrappers;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.UI;

internal class JobEditorImportFileProfilePresenter : JobEditorImportProfilePresenter<JobEditorImportProfileViewModel, IIntegrationJobImportProvider>
{
    /// <summary>
    /// Forwards its arguments in the base class's order, with app_context first, and adds
    /// IntegrationFilters.File.
    /// </summary>
    public JobEditorImportFileProfilePresenter(IJobEditorTypePresenter parent, ImportConnectorProfile profile, AppContext app_context, Microsoft.Extensions.Logging.ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor) : base(app_context, parent, profile, IntegrationFilters.File, logger, user_waitable_task_executor)
    {
    }

    protected override IEnumerable<IIntegrationJobImportProvider> GetAvailableImportActionProviders(IIntegrationWrapper integration) => integration.JobImportProviders;

    /// <summary>
    /// Creates a new builder on every call, so each call builds its container from the given
    /// profile alone.
    /// </summary>
    protected override ConnectionSettingsContainer GetProfileConnectionSettingsContainer(ImportConnectorProfile import_profile)
        => new ConnectionSettingsContainerBuilder().ForJobImportFileProfile(import_profile);
}
