/*
 * Hosts the Search and Redact window and offers two ways to open it as a modal dialog. ShowDialog
 * edits a job's redact word searches with a real search provider and saves changes by writing them
 * back to the job and saving the app settings. ShowAdminDialog edits a supplied profile list in
 * admin mode, with no search provider, a NullItemProgressFactory, and a save callback and trigger
 * filter given by the caller. Both build a SearchAndRedactPresenter and hand it to the window
 * manager, which titles the window and centres it on its owner.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Windows.Wpf;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact;

/// <summary>
/// Interaction logic for SearchAndRedactView.xaml
/// </summary>
internal partial class SearchAndRedactView : Window
{
    public SearchAndRedactView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Returns the dialog result reported by the window manager. The presenter is limited to
    /// OnDemand profiles, and its save callback replaces job.RedactWordSearches before the app
    /// settings are serialised and saved.
    /// </summary>
    public static bool? ShowDialog(JobConfiguration job,
                                   AppContext app_context,
                                   ISearchAndRedactProvider search_provider,
                                   IItemProgressFactory item_progress_factory,
                                   System.Windows.Forms.IWin32Window owner,
                                   Microsoft.Extensions.Logging.ILogger logger)
    {
        var presenter = new SearchAndRedactPresenter(profiles: job.RedactWordSearches,
            save_callback: search_profiles => 
            {
                job.RedactWordSearches = search_profiles;
                SettingsUtil.SerialiseAndSaveAppSettings(app_context, logger);
            },
            app_context: app_context,
            search_provider: search_provider,
            is_admin_mode: false,
            item_progress_factory: item_progress_factory,
            profile_filter: RedactTriggers.OnDemand,
            logger: logger);

        return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<SearchAndRedactView>(
            settings: app_context.ConfigFile,
            presenter: presenter,
            title: "Search and Redact",
            owner: owner,
            logger: logger,
            window_start_position: WindowStartPositions.CenterOwner);

    }

    /// <summary>
    /// Admin entry point: the caller handles saving through save_callback and chooses which trigger
    /// type is shown. search_provider is null, so the presenter has no search source.
    /// </summary>
    public static bool? ShowAdminDialog(List<RedactWordSearchConfiguration> saved_search_profiles, 
                                        SearchAndRedactPresenter.SaveDelegate save_callback, 
                                        AppContext app_context, 
                                        System.Windows.Forms.IWin32Window owner, 
                                        RedactTriggers profile_filter,
                                        Microsoft.Extensions.Logging.ILogger logger)
    {
        // A new NullItemProgressFactory is created on each call, because admin mode receives no
        // progress factory from the caller.
        var item_progress_factory =  new NullItemProgressFactory(logger: logger);

        var presenter = new SearchAndRedactPresenter(profiles: saved_search_profiles,
                                                       save_callback: save_callback,
                                                       app_context: app_context,
                                                       search_provider: null,
                                                       is_admin_mode: true,
                                                       item_progress_factory: item_progress_factory,
                                                       profile_filter: profile_filter,
                                                       logger: logger);

        return WindowManagerDeprecated.PositionAndSetTitleAndShowDialog<SearchAndRedactView>(
            settings: app_context.ConfigFile,
            presenter: presenter,
            title: "Search and Redact",
            owner: owner,
            logger: logger,
            window_start_position: WindowStartPositions.CenterOwner);
    }
}
