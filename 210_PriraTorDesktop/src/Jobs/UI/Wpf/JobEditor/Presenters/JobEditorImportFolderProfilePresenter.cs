/*
 * Specializes the same generic import-profile presenter for importing a whole folder. Here the
 * provider type is the bulk-import interface and the base gets the JobBulkImport filter. The
 * overrides read each integration's bulk-import providers and build folder-specific connection
 * settings.
 */
using PriraTor.Core.Integrations.Wrappers;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Jobs;
using PriraTor.Desktop.UI.Events;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using PriraTor.Desktop.UI;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal class JobEditorImportFolderProfilePresenter : JobEditorImportProfilePresenter<JobEditorImportProfileViewModel, IIntegrationJobBulkImportProvider> 
    {
        /// <summary>
        /// Like the file presenter, this takes parent first and forwards app_context first to match
        /// the base constructor.
        /// </summary>
        public JobEditorImportFolderProfilePresenter(IJobEditorTypePresenter parent, ImportConnectorProfile profile, AppContext app_context, ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor) :           
            base(app_context, parent, profile, IntegrationFilters.JobBulkImport, logger, user_waitable_task_executor)
           
        {
        }

        protected override IEnumerable<IIntegrationJobBulkImportProvider> GetAvailableImportActionProviders(IIntegrationWrapper integration)
        {
            // The integration's bulk-import sequence is passed through as is, with no filtering
            // here.
            return integration.JobBulkImportProviders;
        }

        protected override ConnectionSettingsContainer GetProfileConnectionSettingsContainer(ImportConnectorProfile import_profile)
        {
            // A fresh builder is made per call; its folder-profile method is used, where the file
            // presenter uses the file-profile method.
            return new ConnectionSettingsContainerBuilder().ForJobImportFolderProfile(import_profile);
        }
    }
}
