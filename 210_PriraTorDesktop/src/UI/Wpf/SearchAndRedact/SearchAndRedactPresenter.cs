/*
 * Loads stored search-and-redact profiles into editable view models and shows them through a
 * filtered view that only lists profiles whose trigger matches the presenter's filter. The
 * presenter also runs a redaction with the current profile and writes a text report into
 * SearchResults. Loaded profiles, newly added rows and the temporary profile all share the
 * presenter's colour, page and connector-action lists. Redact turns the current profile into a
 * SearchProfile, attaches a result filter built from its connector action, and awaits the
 * provider. Save converts every profile in SavedProfiles, hidden ones included, and passes the
 * list to the save callback.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Core;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Connectors.Client.Extensions;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using Color = System.Drawing.Color;
using AppContext = PriraTor.Core.Common.AppContext;
using ConnectorSettings = PriraTor.Core.Integrations.Connectors.ConnectorSettings;
using IActionDescriptor = PriraTor.Connectors.Manifest.Client.IActionDescriptor;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact
{
	internal class SearchAndRedactPresenter : PresenterWindowBaseDeprecated<SearchAndRedactViewModel>
	{
		private readonly AppContext _appContext;
		private readonly ILogger _logger;

		private readonly IConnectorsManager _connectorsManager;
		private readonly IItemProgressFactory _itemProgressFactory;
		private readonly ISearchAndRedactProvider _searchProvider;
		private readonly RedactTriggers _profileFilter;

		/// <summary>
		/// Called by SaveAsync with one configuration for each entry in SavedProfiles, whatever its
		/// trigger.
		/// </summary>
		private SaveDelegate SaveCallback { get; }
		/// <summary>
		/// Holds profiles of every trigger, while the view only shows the filtered subset, so a
		/// save writes back profiles that the user cannot see.
		/// </summary>
		private ObservableCollection<SearchAndRedactProfileViewModel> SavedProfiles { get; }

		internal delegate void SaveDelegate(List<RedactWordSearchConfiguration> new_value);

		/// <summary>
		/// The named form the search-and-redact view uses (profiles, is_admin_mode).
		/// </summary>
		internal SearchAndRedactPresenter(IEnumerable<RedactWordSearchConfiguration> profiles, SaveDelegate save_callback, AppContext app_context, ISearchAndRedactProvider search_provider, bool is_admin_mode, IItemProgressFactory item_progress_factory, RedactTriggers profile_filter, ILogger logger)
			: this(profiles as List<RedactWordSearchConfiguration> ?? profiles?.ToList(), save_callback, app_context, search_provider, is_admin_mode, item_progress_factory, profile_filter, logger)
		{
		}

		/// <summary>
		/// Only save_callback and app_context are required; a null search_provider only disables
		/// Redact through CanRedact, and a null collection starts with no profiles.
		/// </summary>
		internal SearchAndRedactPresenter(List<RedactWordSearchConfiguration> collection, SaveDelegate save_callback, AppContext app_context, ISearchAndRedactProvider search_provider, bool admin_mode, IItemProgressFactory item_progress_factory, RedactTriggers profile_filter, ILogger logger)
		{

			SaveCallback = save_callback ?? throw new ArgumentNullException(nameof(save_callback));
			_appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
			_searchProvider = search_provider;
			_itemProgressFactory = item_progress_factory;
			_profileFilter = profile_filter;
			_logger = logger;
			_connectorsManager = app_context.Integrations.Connectors;

			// The view model must exist before the profiles are converted, because
			// FindOrAddConnectorActionItem reads and extends ViewModel.ConnectorActions.
			ViewModel = new SearchAndRedactViewModel
			{
				IsAdminMode = admin_mode,
				AvailableColours = GetAvailableColours(),
				AvailablePages = GetAvailablePages(),
				ConnectorActions = new ObservableCollection<ConnectorActionItem>(GetAvailableConnectorActionItems().ToList())
			};

			var saved_profiles =
				(collection ?? [])
					.Select(ConvertToProfileViewModel)
					.ToList();

			SavedProfiles = new ObservableCollection<SearchAndRedactProfileViewModel>(saved_profiles);
			// The filter and the CollectionChanged handler are attached after the initial items
			// are in place, so only rows added later through the view go through
			// SearchProfiles_CollectionChanged.
			ViewModel.SearchProfiles = CollectionViewSource.GetDefaultView(SavedProfiles);
			ViewModel.SearchProfiles.Filter = (profile) => CanShowSearchProfile((SearchAndRedactProfileViewModel)profile);
			ViewModel.SearchProfiles.CollectionChanged += SearchProfiles_CollectionChanged;

			var first_profile = ViewModel.SearchProfiles.Cast<SearchAndRedactProfileViewModel>().FirstOrDefault();
			// With no visible profile, the selection shows the new-item placeholder and editing
			// falls back to the temporary profile, which is never part of SavedProfiles and so is
			// never saved.
			ViewModel.SelectedProfile = first_profile ?? CollectionView.NewItemPlaceholder;
			ViewModel.TemporaryProfile = CreateNewProfileViewModel();
			ViewModel.CurrentProfile = first_profile ?? ViewModel.TemporaryProfile;
			ViewModel.SearchResults = [];

			// The pages column is shown only for the Manual trigger; new profiles under OnArrival
			// or OnExport are fixed to all pages.
			ViewModel.PagesColumnVisible = _profileFilter == RedactTriggers.Manual;

			// Each command is registered with the property names it depends on; Redact also
			// depends on CurrentProfile because CanRedact reads its pattern.
			ViewModel.Close = Register(new DelegateCommand(() => View.Close(), () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy));
			ViewModel.Redact = Register(new AsyncDelegateCommand(RedactAsync, CanRedact), nameof(ViewModel.IsBusy), nameof(ViewModel.CurrentProfile));
			ViewModel.Save = Register(new AsyncDelegateCommand(SaveAsync, () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy));

			AttachViewModelEvents();
		}

		private bool CanShowSearchProfile(SearchAndRedactProfileViewModel search_profile)
		{
			return search_profile.Trigger == _profileFilter;
		}

		/// <summary>
		/// A row added through the view gets the shared lists and change handler. Its trigger is
		/// set to the filter value so CanShowSearchProfile keeps it visible. It also gets red as
		/// the colour and a page default that depends on the trigger.
		/// </summary>
		private void SearchProfiles_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (var item in e.NewItems!)
				{
					if (item is SearchAndRedactProfileViewModel search_profile)
					{
						SetupProfileViewModel(search_profile);

						search_profile.Trigger = _profileFilter;
						search_profile.Colour = RedactColour.Red;
						switch (_profileFilter)
						{
							case RedactTriggers.OnArrival:
							case RedactTriggers.OnExport:
								search_profile.Pages = RedactPages.All;
								break;

							default:
								search_profile.Pages = RedactPages.Current;
								break;
						}
					}
				}
			}

		}

		/// <summary>
		/// Admin mode can edit and save profiles but never redact; a blank or whitespace pattern
		/// also blocks the command.
		/// </summary>
		private bool CanRedact()
		{
			return !ViewModel.IsBusy
				   && !ViewModel.IsAdminMode
				   && _searchProvider is not null
				   && !string.IsNullOrWhiteSpace(ViewModel.CurrentProfile?.Pattern);
		}

		private async Task RedactAsync()
		{
			// IsBusy disables Close, Save and Redact until the finally block clears it, whether
			// the run succeeds or throws.
			ViewModel.IsBusy = true;

			try
			{
				ViewModel.SearchResults.Clear();
				ViewModel.SearchResults.Add("**********************");
				ViewModel.SearchResults.Add("Commencing search...");

				var owner_window = SimpleNativeWindow.FromHandleOrEmpty(GetViewHandle());

				var item_progress_factory = WinFormsItemProgressFactory.WrapWinFormsOrPassThrough(_itemProgressFactory, owner_window, _logger);

				var result_filter_factory = CreatePatternRedactionResultFilterFactory(owner_window, item_progress_factory);

				// This configuration carries only the connector and action ids plus a copy of the
				// profile's connector settings; the filter factory builds the pattern result
				// filter from it.
				var action_configuration = new RedactWordSearchConfiguration
				{
					ConnectorId = ViewModel.CurrentProfile.ConnectorId,
					ConnectorActionId = ViewModel.CurrentProfile.ConnectorActionId,
				};

				ViewModel.CurrentProfile.ConnectorSettings.CopyItemsTo(action_configuration.ConnectorSettings, true);

				var profile = new SearchProfile
				{
					Name = ViewModel.CurrentProfile.Name,
					Pages = ViewModel.CurrentProfile.Pages,
					Colour = SearchAndRedactUtil.ColorFromRedactColour(ViewModel.CurrentProfile.Colour),
					Pattern = ViewModel.CurrentProfile.Pattern,
					IsRegex = ViewModel.CurrentProfile.IsRegex,
					ReasonCode = ViewModel.CurrentProfile.ReasonCode,
					PatternResultFilter = result_filter_factory.CreateOrNull(action_configuration),
				};

				var result = await _searchProvider.RedactPagesAsync(profile, item_progress_factory);

				// Only pages with redactions are listed. Snippets are grouped by text, ignoring
				// case in the current culture, and the first snippet's spelling is shown. For
				// example, "Secret", "SECRET" and "secret" on one page give "3 instance(s) of
				// 'Secret'".
				foreach (var page_result in result.Pages.Where(page_result => page_result.HasRedactions))
				{
					ViewModel.SearchResults.Add(string.Empty);
					ViewModel.SearchResults.Add($"Page {page_result.PageNumber}");

					foreach (var grouped_snippets in page_result.RedactedSnippets.GroupBy(snippet => snippet.RedactedText, StringComparer.CurrentCultureIgnoreCase))
					{
						var first_snippet_result = grouped_snippets.First();

						ViewModel.SearchResults.Add($"{grouped_snippets.Count()} instance(s) of '{first_snippet_result.RedactedText}' were found and redacted");
					}
				}

				ViewModel.SearchResults.Add(string.Empty);

				if (result.Succeeded)
				{
					var pages_with_redactions = result.Pages.Where(page_result => page_result.HasRedactions).Select(page_result => page_result.PageNumber).ToArray();

					// Lengths 0 and 1 match first, so "< 5" covers 2 to 4 pages. Pages [2, 5, 7]
					// give "2, 5, and 7". Seven pages [1..7] give "1, 2, 3, 4, 5, and 2 more
					// pages".
					switch (pages_with_redactions.Length)
					{
						case 0: ViewModel.SearchResults.Add("Search complete, but no words were found. please verify redacted words."); break;
						case 1: ViewModel.SearchResults.Add($"Search completed with words found on page {pages_with_redactions.First()}. Please verify redacted words."); break;
						case < 5: ViewModel.SearchResults.Add($"Search completed with words found on page(s) {string.Join(", ", pages_with_redactions.Take(pages_with_redactions.Length - 1))}, and {pages_with_redactions.Last()}. Please verify redacted words."); break;
						default: ViewModel.SearchResults.Add($"Search completed with words found on page(s) {string.Join(", ", pages_with_redactions.Take(5))}, and {pages_with_redactions.Count() - 5} more pages. Please verify redacted words."); break;
					}
				}
				else
				{
					ViewModel.SearchResults.Add("Search completed with errors, some word(s) may not have been redacted. Please verify redacted words.");
				}
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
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
		/// The UI context allows every dialog type and parents dialogs to the redaction window. The
		/// placeholder replacer session is built from the current user session and the configured
		/// server identification.
		/// </summary>
		private IPatternRedactionResultFilterFactory CreatePatternRedactionResultFilterFactory(System.Windows.Forms.IWin32Window owner_window, IItemProgressFactory item_progress_factory)
		{
			var ui_context = new ConnectorUIContext
			{
				DialogFilter = DialogFilter.All,
				OwnerWindow = new WrappedWindowReference(owner_window),
				ItemProgressFactory = item_progress_factory
			};

			var action_factory = _appContext.ConnectorServices.CreateConnectorActionExecutorFactory();

			var placeholder_replacer = PlaceholderReplacerFactory.CreateSession(
				new UserSessionDetailsAdaptor(_appContext), ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger);

			return new PatternRedactionResultFilterFactory(action_factory, placeholder_replacer, ui_context, _logger!);
		}

		/// <summary>
		/// Runs synchronously and returns a completed task. A failed conversion or callback is only
		/// logged, and the user is not shown any message.
		/// </summary>
		private Task SaveAsync()
		{
			ViewModel.IsBusy = true;

			try
			{
				var collection = new List<RedactWordSearchConfiguration>();

				foreach (var profile in SavedProfiles)
				{
					var configuration = ConvertViewModelToRedactWordSearch(profile);
					collection.Add(configuration);
				}

				_logger.LogInformation("Saving redact search profiles");
				SaveCallback(collection);
			}
			catch (Exception ex)
			{
				_logger.LogError("{ex}", ex);
			}
			finally
			{
				ViewModel.IsBusy = false;
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Choosing the new-item placeholder, or anything that is not a profile, switches editing
		/// to the temporary profile.
		/// </summary>
		protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnViewModelPropertyChanged(sender, e);

			if (e.PropertyName == nameof(ViewModel.SelectedProfile))
			{
				ViewModel.CurrentProfile = ViewModel.SelectedProfile as SearchAndRedactProfileViewModel ?? ViewModel.TemporaryProfile;
			}
		}

		/// <summary>
		/// Any property change on the current profile re-checks whether Redact can run, for example
		/// after the pattern changes from blank to text; changes to other profiles are ignored.
		/// </summary>
		private void OnSearchProfilePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is SearchAndRedactProfileViewModel profile && profile == ViewModel.CurrentProfile)
			{
				(ViewModel.Redact as AsyncDelegateCommand)?.RaiseCanExecuteChanged();
			}
		}

		private SearchAndRedactProfileViewModel CreateNewProfileViewModel()
		{
			var profile = new SearchAndRedactProfileViewModel();
			SetupProfileViewModel(profile);
			return profile;
		}

		/// <summary>
		/// The new view model is wired through CreateNewProfileViewModel before its fields are
		/// copied, so it shares the presenter's lists and change handler.
		/// </summary>
		private SearchAndRedactProfileViewModel ConvertToProfileViewModel(RedactWordSearchConfiguration profile)
		{
			var new_item = CreateNewProfileViewModel();
			new_item.Name = profile.Name;
			new_item.Pages = profile.Pages;
			new_item.Colour = profile.Colour;
			new_item.Pattern = profile.SearchText;
			new_item.IsRegex = profile.IsRegex;
			new_item.ReasonCode = profile.ReasonCode;
			new_item.Trigger = profile.Trigger;
			new_item.SelectedConnectorAction = FindOrAddConnectorActionItem(profile.ConnectorId, profile.ConnectorActionId);
			new_item.ConnectorSettings = profile.ConnectorSettings.Clone();
			return new_item;
		}

		/// <summary>
		/// Both ids empty selects the first entry, the "(none)" item that
		/// GetAvailableConnectorActionItems always adds first. Otherwise both ids must match,
		/// ignoring case. An unmatched pair such as "c1" and "a2" adds "c1:a2 (Not Found)", which
		/// keeps the stored ids so they are written back on save.
		/// </summary>
		private ConnectorActionItem FindOrAddConnectorActionItem(string connector_id, string action_id)
		{
			if (string.IsNullOrEmpty(connector_id) && string.IsNullOrEmpty(action_id))
			{
				return ViewModel.ConnectorActions.First();
			}

			foreach (var action_item in ViewModel.ConnectorActions)
			{
				if (string.Equals(action_item.ConnectorId, connector_id, StringComparison.OrdinalIgnoreCase)
					&& string.Equals(action_item.ActionId, action_id, StringComparison.OrdinalIgnoreCase))
				{
					return action_item;
				}
			}

			var new_item = new ConnectorActionItem(connector_id, action_id, $"{connector_id}:{action_id} (Not Found)");
			ViewModel.ConnectorActions.Add(new_item);
			return new_item;
		}

		/// <summary>
		/// The ids come from the selected connector action; the "(none)" entry and no selection
		/// both give empty strings.
		/// </summary>
		private static RedactWordSearchConfiguration ConvertViewModelToRedactWordSearch(SearchAndRedactProfileViewModel view_model)
		{
			var new_item = new RedactWordSearchConfiguration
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

			view_model.ConnectorSettings.CopyItemsTo(new_item.ConnectorSettings, true);

			return new_item;
		}

		/// <summary>
		/// Every profile gets the same list instances, so a "(Not Found)" action added for one
		/// profile also appears in every other profile's choices.
		/// </summary>
		private void SetupProfileViewModel(SearchAndRedactProfileViewModel view_model)
		{
			view_model.PropertyChanged += OnSearchProfilePropertyChanged;
			view_model.AvailableColours = ViewModel.AvailableColours;
			view_model.AvailablePages = ViewModel.AvailablePages;
			view_model.ConnectorActions = ViewModel.ConnectorActions;
		}

		private static IEnumerable<SearchAndRedactColourItem> GetAvailableColours()
		{
			return
				new List<SearchAndRedactColourItem>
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
			return
				new List<SearchAndRedactPageItem>
				{
					new("Current Page", RedactPages.Current),
					new("All Pages", RedactPages.All)
				};
		}

		/// <summary>
		/// The list always starts with "(none)". A connector is offered only if it passes the
		/// image-edit filter and its connection-settings query succeeds with no settings. It then
		/// contributes each validation action whose setting definitions also succeed and are empty,
		/// so every listed action can run without prompting for configuration.
		/// </summary>
		private IEnumerable<ConnectorActionItem> GetAvailableConnectorActionItems()
		{
			var items = new List<ConnectorActionItem>();

			// there is no connector
			items.Add(new ConnectorActionItem(null, null, "(none)"));

			var filter = ConnectorFilters.ImageEditAction;

			foreach (var connector in _connectorsManager.ConnectorsFiltered(filter))
			{
				try
				{
					using (var ct = connector.GetOperationContext())
					using (var context = _appContext.ConnectorServices.CreateContext(connector, null, ConnectorUIContext.NoUI(_logger)))
					{
						// check there is no connection settings
						var connection_settings = new ConnectorSettings(_logger);

						var res = false;
						try
						{
							res = ct.ConnectionSettings(context, connection_settings);
						}
						catch (Exception ex)
						{
							_logger.LogError("{ex}", ex);
						}

						// A failed query, or one that asks for any connection setting, skips the
						// whole connector.
						if (!res || connection_settings.Count > 0)
							continue;

						var descriptors = ct.GetActionDescriptorsOfType<IValidation>();

						foreach (IActionDescriptor descriptor in descriptors)
						{
							var action_settings = new ConnectorSettings(_logger);

							res = false;
							try
							{
								res = descriptor.CreateInstance<IValidation>().SettingDefinitions(context, action_settings);
							}
							catch (Exception ex)
							{
								_logger.LogError("{ex}", ex);
							}

							// check there are no settings to show for the action
							if (!res || action_settings.Count > 0)
								continue;

							// Don't show the connector name here if the descriptor is named.
							var display_name = string.IsNullOrEmpty(descriptor.Name) ? connector.DisplayName : descriptor.Name;
							items.Add(new ConnectorActionItem(connector.Id, descriptor.Id, display_name));
						}
					}
				}
				catch (Exception exception)
				{
					// An error while opening contexts or listing descriptors skips the rest of
					// that connector but not the others.
					_logger.LogError("{ex}", exception);
				}
			}

			return items;
		}

	}
}
