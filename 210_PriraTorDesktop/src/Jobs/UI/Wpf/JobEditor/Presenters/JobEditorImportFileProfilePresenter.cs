/*
 * Specializes the generic import-profile presenter for importing a single file into a job. The
 * base receives the JobImport integration filter. The two overrides tell it which providers an
 * integration offers and how to build connection settings for the profile.
 */
using PriraTor.Core.Integrations.Wrappers;
using PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Jobs;
using PriraTor.Configuration.Models;
using SettingsProfile = PriraTor.Configuration.Models.Profile;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using PriraTor.Desktop.UI;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.Presenters
{
    internal class JobEditorImportFileProfilePresenter : JobEditorImportProfilePresenter<JobEditorImportProfileViewModel,
        IIntegrationJobImportProvider>
    {
        /// <summary>
        /// Parameters arrive with parent first but are forwarded with the app context first, which
        /// is the order the base constructor takes.
        /// </summary>
        public JobEditorImportFileProfilePresenter(IJobEditorTypePresenter parent, ImportConnectorProfile profile, AppContext app_context, ILogger logger, IUserWaitableTaskExecutor user_waitable_task_executor) :
            base(app_context, parent, profile, IntegrationFilters.JobImport, logger, user_waitable_task_executor)

        {
        }

        protected override IEnumerable<IIntegrationJobImportProvider> GetAvailableImportActionProviders(IIntegrationWrapper integration)
        {
            // Returns the integration's sequence without filtering, so the base sees exactly what
            // JobImportProviders yields.
            return integration.JobImportProviders;
        }

        protected override ConnectionSettingsContainer GetProfileConnectionSettingsContainer(ImportConnectorProfile import_profile)
        {
            // A new builder is created on every call and used through its file-profile method.
            return new ConnectionSettingsContainerBuilder().ForJobImportFileProfile(import_profile);
        }
    }
}
