/*
 * Opens the search-and-redact window in two modes. ShowDialog edits a job's saved searches,
 * supplies a search provider and a progress factory, and uses a callback that stores the edited
 * profiles on the job and then saves the app settings. ShowAdminDialog edits a caller-supplied
 * list, using the caller's save callback and trigger filter and passing no search provider or
 * progress factory. Both modes show the window modally under the title "Search and Redact" through
 * the shared positioning helper and return its dialog result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.UI.Wpf.Presenters;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.Views
{
    /// <summary>
    /// Interaction logic for SearchAndRedactView.xaml
    /// </summary>
    internal partial class SearchAndRedactView : Window
    {
        public SearchAndRedactView()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(JobConfiguration job, AppContext app_context, 
            ISearchAndRedactProvider search_provider, IItemProgressFactory item_progress_factory, IWin32Window owner,
            ILogger logger)
        {
            // The lambda captures job, so the saved profiles replace job.RedactWordSearches before
            // the app settings are serialised.
            var presenter = new SearchAndRedactPresenter(job.RedactWordSearches, search_profiles => {
                job.RedactWordSearches = search_profiles;

                SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
            }, app_context,
            search_provider,
            false, 
            item_progress_factory,
            RedactTriggers.None, logger);

            return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<SearchAndRedactView>(
                app_context.ConfigFile, presenter, "Search and Redact", owner, logger);
        }

        public static bool? ShowAdminDialog(List<RedactWordSearchConfiguration> saved_search_profiles, 
            SearchAndRedactPresenter.SaveDelegate save_callback, AppContext app_context, IWin32Window owner, RedactTriggers profile_filter, 
            ILogger logger)
        {
            // Unlike ShowDialog, this passes true, null for both services, and the caller's filter
            // instead of RedactTriggers.None.
            var presenter = new SearchAndRedactPresenter(saved_search_profiles,
                save_callback,
                app_context,
                search_provider: null,
                true,
                progress_factory: null,
                profile_filter,
                logger);

            return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<SearchAndRedactView>(
                app_context.ConfigFile, presenter, "Search and Redact", owner, logger);
        }
    }
}
