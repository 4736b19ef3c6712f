/*
 * Specialises the shared import-profile presenter for folder imports. It fixes the integration
 * filter to Folder and takes the candidate providers from an integration's JobBulkImportProviders.
 * The profile's connection settings are built with
 * ConnectionSettingsContainerBuilder.ForJobImportFolderProfile.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using PriraTor.Core.Integrations.Wrappers;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Desktop.UI;

internal class JobEditorImportFolderProfilePresenter : JobEditorImportProfilePresenter<JobEditorImportProfileViewModel, IIntegrationJobBulkImportProvider>
{
    /// <summary>
    /// Forwards its arguments in the base class's order, with app_context first, and adds
    /// IntegrationFilters.Folder.
    /// </summary>
    public JobEditorImportFolderProfilePresenter(IJobEditorTypePresenter parent, ImportConnectorProfile profile, AppContext app_context, Microsoft.Extensions.Logging.ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor) : base(app_context, parent, profile, IntegrationFilters.Folder, logger, user_waitable_task_executor)
    {
    }

    protected override IEnumerable<IIntegrationJobBulkImportProvider> GetAvailableImportActionProviders(IIntegrationWrapper integration) => integration.JobBulkImportProviders;

    /// <summary>
    /// Creates a new builder on every call, so each call builds its container from the given
    /// profile alone.
    /// </summary>
    protected override ConnectionSettingsContainer GetProfileConnectionSettingsContainer(ImportConnectorProfile import_profile)
        => new ConnectionSettingsContainerBuilder().ForJobImportFolderProfile(import_profile);
}
