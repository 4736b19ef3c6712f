/*
 * Runs the search-and-redact window. The constructor turns stored word-search configurations into
 * profile view models and shows only those whose trigger matches the presenter's filter. The user
 * can run the current profile against the open document through the search provider, or save every
 * profile back through the callback. The colour, page and connector-action lists are built once
 * and the same instances are handed to every profile view model, so they act as shared state.
 * IsBusy is set for the length of each command and gates Close, Save and Redact. Changes to the
 * selection or to the current profile update which profile Redact uses and whether it can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Forms;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Routing;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.UI.Wpf.ViewModels;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Connectors.Client.Extensions;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal class SearchAndRedactPresenter
        : PresenterWindowBaseDeprecated<SearchAndRedactViewModel>
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;
        private readonly IConnectorsManager _connectorsManager;
        /// <summary>
        /// May be null. It is passed to WrapWinFormsOrPassThrough together with the view's window
        /// before each redaction.
        /// </summary>
        private readonly IItemProgressFactory? _itemProgressFactory;
        /// <summary>
        /// When this is null, CanRedact always returns false, so the window can still edit and save
        /// profiles but cannot redact.
        /// </summary>
        private readonly ISearchAndRedactProvider? _searchProvider;
        /// <summary>
        /// This trigger decides which profiles are visible and which trigger newly added rows get.
        /// It also decides whether the pages column is shown.
        /// </summary>
        private readonly RedactTriggers _profileFilter;

        /// <summary>
        /// Gets the callback invoked when the profiles are saved.
        /// </summary>
        private SaveDelegate SaveCallback { get; }

        /// <summary>
        /// Gets the saved profiles.
        /// </summary>
        private ObservableCollection<SearchAndRedactProfileViewModel> SavedProfiles { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchAndRedactPresenter" /> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="save_callback">The save callback.</param>
        /// <param name="app_context">The application context.</param>
        /// <param name="search_provider">A <see cref="ISearchAndRedactProvider"/> used to search/redact the current document.</param>
        /// <param name="admin_mode">Whether the presenter is in admin mode.</param>
        /// <param name="item_progress_factory">A <see cref="IItemProgressFactory"/> used to report progress information.</param>
        /// <param name="profile_filter">Only shows entries which are triggered by this value.</param>
        /// <param name="logger">A <see cref="ILogger"/> used to log messages.</param>
        /// <exception cref="ArgumentNullException">save_callback
        /// or
        /// app_context</exception>
        internal SearchAndRedactPresenter(
            List<RedactWordSearchConfiguration> collection,
            SaveDelegate save_callback,
            AppContext app_context,
            ISearchAndRedactProvider? search_provider,
            bool admin_mode,
            IItemProgressFactory? item_progress_factory,
            RedactTriggers profile_filter,
            ILogger logger)
        {
            // Only the callback and the context are null-checked; the other arguments are stored
            // as given.
            SaveCallback = save_callback ?? throw new ArgumentNullException(nameof(save_callback));
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
            _searchProvider = search_provider;
            _itemProgressFactory = item_progress_factory;
            _profileFilter = profile_filter;
            _logger = logger;
            _connectorsManager = app_context.Integrations.Connectors;
            ViewModel = new SearchAndRedactViewModel();
            ViewModel.IsAdminMode = admin_mode;
            // These lists must exist before any profile is converted. SetupProfileViewModel hands
            // these same instances to each profile, and FindOrAddConnectorActionItem searches
            // ConnectorActions.
            ViewModel.AvailableColours = GetAvailableColours();
            ViewModel.AvailablePages = GetAvailablePages();
            ViewModel.ConnectorActions = new ObservableCollection<ConnectorActionItem>(GetAvailableConnectorActionItems());

            // A null collection is treated as empty, which leaves the window with no visible
            // profiles.
            var profiles = (collection ?? new List<RedactWordSearchConfiguration>())
                .Select(ConvertToProfileViewModel)
                .ToList();
            SavedProfiles = new ObservableCollection<SearchAndRedactProfileViewModel>(profiles);
            // This is the default view over SavedProfiles, so rows the grid adds through the view
            // land in SavedProfiles and are later saved.
            ViewModel.SearchProfiles = CollectionViewSource.GetDefaultView(SavedProfiles);
            ViewModel.SearchProfiles.Filter = search_profile => CanShowSearchProfile(search_profile as SearchAndRedactProfileViewModel);
            // The handler gives rows added through the grid their shared lists and their defaults.
            ViewModel.SearchProfiles.CollectionChanged += SearchProfiles_CollectionChanged;

            // Takes the first profile left after filtering. When there is none, the new-item
            // placeholder is selected and the temporary profile becomes current.
            var existing_current_profile = ViewModel.SearchProfiles.Cast<SearchAndRedactProfileViewModel>().FirstOrDefault();
            ViewModel.SelectedProfile = existing_current_profile ?? CollectionView.NewItemPlaceholder;
            // The temporary profile is never part of SavedProfiles. It is the profile Redact uses
            // whenever the selection is not a real profile.
            ViewModel.TemporaryProfile = CreateNewProfileViewModel();
            ViewModel.CurrentProfile = existing_current_profile ?? ViewModel.TemporaryProfile;

            ViewModel.SearchResults = new ObservableCollection<string>();
            // Page choice only matters for Manual profiles; Capture and Scan rows added here
            // default to all pages.
            ViewModel.PagesColumnVisible = _profileFilter == RedactTriggers.Manual;
            // Each command is registered with the property names its can-execute check reads.
            // Close and Save read only IsBusy; Redact also reads CurrentProfile.
            ViewModel.Close = Register(new DelegateCommand(() => View.Close(), () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy));
            ViewModel.Redact = Register(new AsyncDelegateCommand(() => RedactAsync(), CanRedact), nameof(ViewModel.IsBusy), nameof(ViewModel.CurrentProfile));
            ViewModel.Save = Register(new AsyncDelegateCommand(() => SaveAsync(), () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy));

            AttachViewModelEvents();
        }

        /// <summary>
        /// A profile is shown only when its trigger equals the filter. Profiles stored for other
        /// triggers stay in SavedProfiles and are saved unchanged.
        /// </summary>
        private bool CanShowSearchProfile(SearchAndRedactProfileViewModel? search_profile)
        {
            return search_profile!.Trigger == _profileFilter;
        }

        private void SearchProfiles_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled. Each new profile gets the shared lists and the change
            // handler, takes the presenter's trigger, and starts red.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is SearchAndRedactProfileViewModel profile)
                    {
                        SetupProfileViewModel(profile);

                        profile.Trigger = _profileFilter;
                        profile.Colour = RedactColour.Red;

                        // With a Capture or Scan filter a new row covers all pages. With Manual,
                        // or any other trigger, it covers only the current page.
                        switch (_profileFilter)
                        {
                            case RedactTriggers.Capture:
                            case RedactTriggers.Scan:
                                profile.Pages = RedactPages.AllPages;
                                break;

                            default:
                                profile.Pages = RedactPages.CurrentPage;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the redaction can be performed
        /// </summary>
        /// <returns></returns>
        private bool CanRedact()
        {
            // A pattern that is empty or only whitespace keeps Redact disabled. Typing into the
            // current profile re-runs this check through OnSearchProfilePropertyChanged.
            return
                !ViewModel.IsBusy
                && !ViewModel.IsAdminMode    // Using redaction while it's in settings will not redact the correct document
                && _searchProvider is not null
                && !string.IsNullOrWhiteSpace(ViewModel.CurrentProfile?.Pattern);
        }

        /// <summary>
        /// Performs redaction on the document in a background thread.
        /// </summary>
        /// <returns></returns>
        private async Task RedactAsync()
        {
            // Setting IsBusy disables all three commands while the search runs. The finally block
            // clears it even when the search throws.
            ViewModel.IsBusy = true;

            try
            {
                ViewModel.SearchResults.Clear();
                ViewModel.SearchResults.Add("**********************");
                ViewModel.SearchResults.Add("Commencing search...");

                // As we are dealing with .NET controls, we must pass the current window to the wrap instances.
                var owner_window = SimpleNativeWindow.FromHandleOrNull(GetViewHandle());
                // The same wrapped factory is given to both the result filter factory and the
                // provider, so connector dialogs and search progress share one owner window.
                var item_progress_factory = WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(
                    _itemProgressFactory,
                    owner_window,
                    _logger);

                var result_filter_factory = CreatePatternRedactionResultFilterFactory(
                    owner_window,
                    item_progress_factory);

                // Only the connector part of the current profile goes into this configuration. It
                // is used solely to build the pattern result filter.
                var connector_config = new RedactWordSearchConfiguration
                {
                    ConnectorId = ViewModel.CurrentProfile.ConnectorId,
                    ConnectorActionId = ViewModel.CurrentProfile.ConnectorActionId
                };
                ViewModel.CurrentProfile.ConnectorSettings.CopyItemsTo(connector_config.ConnectorSettings);

                var search_profile = new SearchProfile
                {
                    Name = ViewModel.CurrentProfile.Name,
                    Pages = ViewModel.CurrentProfile.Pages,
                    Colour = SearchAndRedactUtil.ColorFromRedactColour(ViewModel.CurrentProfile.Colour),
                    Pattern = ViewModel.CurrentProfile.Pattern,
                    IsRegex = ViewModel.CurrentProfile.IsRegex,
                    ReasonCode = ViewModel.CurrentProfile.ReasonCode,
                    PatternResultFilter = result_filter_factory.CreateOrNull(
                        connector_config)
                };

                // CanRedact has already required the provider to be non-null before this command
                // can run.
                var batch_result = await _searchProvider.RedactPagesAsync(
                    search_profile,
                    item_progress_factory);
                
                // Pages without redactions are skipped, so each listed page has at least one
                // summary line.
                foreach (var page_result in batch_result.Pages.Where(page_result => page_result.HasRedactions))
                {
                    ViewModel.SearchResults.Add(string.Empty);
                    ViewModel.SearchResults.Add($"Page {page_result.PageNumber}");

                    // Matches are grouped case-insensitively under the current culture. For
                    // example, "Smith", "smith" and "SMITH" on one page give the single line "3
                    // instance(s) of 'Smith'", using the first snippet's spelling.
                    foreach (var group in page_result.RedactedSnippets
                        .GroupBy(snippet => snippet.RedactedText, StringComparer.CurrentCultureIgnoreCase))
                    {
                        var first_snippet = group.First();
                        ViewModel.SearchResults.Add($"{group.Count()} instance(s) of '{first_snippet.RedactedText}' were found and redacted");
                    }
                }

                ViewModel.SearchResults.Add(string.Empty);

                // When the batch did not succeed, the per-page lines above are kept, but the
                // closing line warns that some words may not have been redacted.
                if (batch_result.Succeeded)
                {
                    var pages_with_redactions = batch_result.Pages
                        .Where(page_result => page_result.HasRedactions)
                        .Select(page_result => page_result.PageNumber)
                        .ToArray();
                    // Worked cases: pages {3} give "page 3"; {2, 5} give "page(s) 2, and 5"; {1,
                    // 4, 7} give "page(s) 1, 4, and 7". For seven pages 1 to 7, the text is
                    // "page(s) 1, 2, 3, 4, 5, and 2 more pages".
                    if (pages_with_redactions.Length == 0)
                    {
                        ViewModel.SearchResults.Add("Search complete, but no words were found. please verify redacted words.");
                    }
                    else if (pages_with_redactions.Length == 1)
                    {
                        ViewModel.SearchResults.Add($"Search completed with words found on page {pages_with_redactions.First()}. Please verify redacted words.");
                    }
                    else if (pages_with_redactions.Length < 5)
                    {
                        ViewModel.SearchResults.Add($"Search completed with words found on page(s) {string.Join(", ", pages_with_redactions.Take(pages_with_redactions.Length - 1))}, and {pages_with_redactions.Last()}. Please verify redacted words.");
                    }
                    else
                    {
                        ViewModel.SearchResults.Add($"Search completed with words found on page(s) {string.Join(", ", pages_with_redactions.Take(5))}, and {pages_with_redactions.Count() - 5} more pages. Please verify redacted words.");
                    }
                }
                else
                {
                    ViewModel.SearchResults.Add("Search completed with errors, some word(s) may not have been redacted. Please verify redacted words.");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and written into the results list rather than rethrown, so
                // the command ends normally and IsBusy is reset.
                _logger.LogError(ex, ex.ToString());

                ViewModel.SearchResults.Add(string.Empty);
                ViewModel.SearchResults.Add("Redaction Error:");
                ViewModel.SearchResults.Add(ex.Message);
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the filter factory used during redaction. Unlike the action-list probe, its UI
        /// context allows every dialog, owned by the given window. It also gets a placeholder
        /// replacer built from the user session and the server settings.
        /// </summary>
        IPatternRedactionResultFilterFactory CreatePatternRedactionResultFilterFactory(
            IWin32Window owner_window,
            IItemProgressFactory item_progress_factory)
        {
            var ui_context = new ConnectorUIContext
            {
                DialogFilter = DialogFilter.AllDialogs,
                OwnerWindow = new WrappedWindowReference(owner_window),
                ItemProgressFactory = item_progress_factory
            };

            var action_executor_factory = _appContext.ConnectorServices.CreateConnectorActionExecutorFactory();

            var user_identification = new UserSessionDetailsAdaptor(_appContext);
            var server_identification = ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings);

            var placeholder_replacer =
                PlaceholderReplacerFactory.CreateSession(user_identification, server_identification, _logger);

            return new PatternRedactionResultFilterFactory(
                action_executor_factory,
                placeholder_replacer,
                ui_context,
                _logger);
        }

        /// <summary>
        /// The work is synchronous and returns a completed task only to fit AsyncDelegateCommand.
        /// </summary>
        private Task SaveAsync()
        {
            ViewModel.IsBusy = true;

            try
            {
                var profiles = new List<RedactWordSearchConfiguration>();
                // Iterates the source collection, not the filtered view, so profiles for other
                // triggers are written back along with the visible ones.
                foreach (var profile in SavedProfiles)
                {
                    var item = ConvertViewModelToRedactWordSearch(profile);
                    profiles.Add(item);
                }

                _logger.LogInformation("Saving redact search profiles");
                SaveCallback(profiles);
            }
            catch (Exception ex)
            {
                // A failure here, including one thrown by the callback, is only logged; the window
                // shows nothing to the user.
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                ViewModel.IsBusy = false;
            }

            return Task.CompletedTask;
        }

        protected override void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            base.OnViewModelPropertyChanged(sender, e);

            // Any selection that is not a profile, such as the new-item placeholder, falls back to
            // the temporary profile. This leaves CurrentProfile non-null for Redact.
            if (e.PropertyName == nameof(ViewModel.SelectedProfile))
            {
                ViewModel.CurrentProfile = ViewModel.SelectedProfile as SearchAndRedactProfileViewModel 
                    ?? ViewModel.TemporaryProfile;
            }
        }

        private void OnSearchProfilePropertyChanged(
            object? sender, 
            PropertyChangedEventArgs e)
        {
            // Only edits to the current profile re-check Redact. For example, typing a pattern
            // into it can enable the button, while edits to other rows cannot.
            if((sender is SearchAndRedactProfileViewModel profile) && (profile == ViewModel.CurrentProfile))
            {
                (ViewModel.Redact as AsyncDelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Every profile view model, loaded or temporary, goes through SetupProfileViewModel so it
        /// shares the lists and the change handler.
        /// </summary>
        private SearchAndRedactProfileViewModel CreateNewProfileViewModel()
        {
            SearchAndRedactProfileViewModel view_model = new();
            SetupProfileViewModel(view_model);

            return view_model;
        }

        private SearchAndRedactProfileViewModel ConvertToProfileViewModel(RedactWordSearchConfiguration profile)
        {
            var view_model = CreateNewProfileViewModel();
            view_model.Name = profile.Name;
            view_model.Pages = profile.Pages;
            view_model.Colour = profile.Colour;
            // The stored SearchText becomes the view model's Pattern;
            // ConvertViewModelToRedactWordSearch maps it back.
            view_model.Pattern = profile.SearchText;
            view_model.IsRegex = profile.IsRegex;
            view_model.ReasonCode = profile.ReasonCode;
            view_model.Trigger = profile.Trigger;
            view_model.SelectedConnectorAction = FindOrAddConnectorActionItem(profile.ConnectorId, profile.ConnectorActionId);

            // The settings are cloned, so edits in the window do not change the configuration
            // object that was passed in.
            view_model.ConnectorSettings = profile.ConnectorSettings.Clone();
            return view_model;
        }

        /// <summary>
        /// When both ids are empty, the first entry is returned; GetAvailableConnectorActionItems
        /// always puts "(none)" first. Otherwise both ids must match, ignoring case.
        /// </summary>
        private ConnectorActionItem FindOrAddConnectorActionItem(string? connector_id, string? action_id)
        {
            if (string.IsNullOrEmpty(connector_id) && string.IsNullOrEmpty(action_id))
                return ViewModel.ConnectorActions.First();

            foreach(var item in ViewModel.ConnectorActions)
            {
                if (string.Equals(item.ConnectorId, connector_id, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(item.ActionId, action_id, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }

            // An unmatched pair is added to the shared list with a label such as "conn:act (Not
            // Found)", so the stored ids stay selectable and are saved again unchanged.
            var new_item = new ConnectorActionItem(connector_id, action_id, $"{connector_id}:{action_id} (Not Found)");
            ViewModel.ConnectorActions.Add(new_item);
            return new_item;
        }

        /// <summary>
        /// Reverses ConvertToProfileViewModel field by field. It is static because it reads only
        /// the view model passed in.
        /// </summary>
        static RedactWordSearchConfiguration ConvertViewModelToRedactWordSearch(SearchAndRedactProfileViewModel view_model)
        {
            var profile = new RedactWordSearchConfiguration
            {
                Name = view_model.Name,
                Pages = view_model.Pages,
                Colour = view_model.Colour,
                SearchText = view_model.Pattern,
                IsRegex = view_model.IsRegex,
                ReasonCode = view_model.ReasonCode,
                Trigger = view_model.Trigger,
                ConnectorId = view_model.ConnectorId,
                ConnectorActionId = view_model.ConnectorActionId,
            };

            view_model.ConnectorSettings.CopyItemsTo(profile.ConnectorSettings);
            return profile;
        }

        void SetupProfileViewModel(SearchAndRedactProfileViewModel view_model)
        {
            // Note: we subscribe to property changed because we need the change in value to be set in the view model even if save isn't pressed,
            // but we can't use item begin edit etc as we are using a seperate window to edit the value.
            view_model.PropertyChanged += OnSearchProfilePropertyChanged;
            // These are the presenter's own list instances, so an item added later by
            // FindOrAddConnectorActionItem appears in every profile's choices.
            view_model.AvailableColours = ViewModel.AvailableColours;
            view_model.AvailablePages = ViewModel.AvailablePages;
            view_model.ConnectorActions = ViewModel.ConnectorActions;
        }

        private static IEnumerable<SearchAndRedactColourItem> GetAvailableColours()
        {
            // Each entry pairs a display name with a RedactColour value. Red is the colour new
            // rows are given.
            return new List<SearchAndRedactColourItem>
            {
                new("Black", RedactColour.Black),
                new("Blue", RedactColour.Blue),
                new("Cyan", RedactColour.Cyan),
                new("Green", RedactColour.Green),
                new("Magenta", RedactColour.Magenta),
                new("Red", RedactColour.Red),
                new("White", RedactColour.White),
                new("Yellow", RedactColour.Yellow)
            };
        }

        private static IEnumerable<SearchAndRedactPageItem> GetAvailablePages()
        {
            // Only two page scopes exist; new rows get one of them according to the presenter's
            // trigger.
            return new List<SearchAndRedactPageItem>
            {
                new("Current Page", RedactPages.CurrentPage),
                new("All Pages", RedactPages.AllPages)
            };
        }

        IEnumerable<ConnectorActionItem> GetAvailableConnectorActionItems()
        {
            var actions = new List<ConnectorActionItem>();
            // This entry carries null ids and must stay first, because
            // FindOrAddConnectorActionItem returns First() for profiles with no connector.
            actions.Add(new ConnectorActionItem(null, null, "(none)"));

            foreach (var connector in _connectorsManager.ConnectorsFiltered(
                ConnectorFilters.Redactor))
            {
                try
                {
                    // The operation and the context are disposed at the end of each connector's
                    // iteration.
                    using var operation = connector.GetOperationContext();

                    using var connector_context = _appContext.ConnectorServices.CreateContext(
                        connector,
                        placeholder_replacer: null,   // Placeholders unsupported, as settings set by user
                        ConnectorUIContext.NoUI(_logger)); // No UI showing

                    // Only actions which require no user interaction can be shown
                    var settings = new ConnectorSettings(_logger);
                    bool result = false;
                    try
                    {
                        result = operation.ConnectionSettings(connector_context, settings);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, ex.ToString());
                    }
                    // A connector is skipped when ConnectionSettings throws, returns false, or
                    // reports any setting it needs.
                    if (!result || settings.Count > 0)
                        continue;  // Skip connectors which fail or need settings

                    // Only validation actions are offered, and each must pass the same test: it
                    // must succeed while asking for no settings.
                    foreach (var action in operation.GetActionDescriptorsOfType<IValidation>())
                    {
                        var action_settings = new ConnectorSettings(_logger);
                        result = false;
                        try
                        {
                            result = action.CreateInstance<IValidation>()
                                .SettingDefinitions(connector_context, action_settings);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, ex.ToString());
                        }
                        if (!result || action_settings.Count > 0)
                            continue;  // Skip actions which fail or need settings

                        // An action with an empty name is labelled with its connector's display
                        // name.
                        var display_name = string.IsNullOrEmpty(action.Name) ? connector.DisplayName : action.Name;
                        actions.Add(new ConnectorActionItem(connector.Id, action.Id, display_name));
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one connector is logged and that connector is skipped, so the
                    // others still reach the list.
                    _logger.LogError(ex, ex.ToString());
                }
            }

            return actions;
        }

        /// <summary>
        /// An event handler called when the user saves the change
        /// </summary>
        internal delegate void SaveDelegate(List<RedactWordSearchConfiguration> new_value);
    }
}
