/*
 * Runs a WPF dialog where the user picks an object type and fills in up to two criteria rows. It
 * then runs a paginated advanced search against the ECM API and either returns the chosen results
 * or opens a document in its default application. After the window first renders, it restores the
 * last saved search, or the configured defaults, by loading object types first and then both
 * criteria rows. Commands registered through RegisterCommandWithBusy share a busy counter and one
 * cancellation token source. While any of them runs the others are disabled, and Cancel stops that
 * work instead of closing the window. Current settings are saved whenever items are selected, just
 * before the dialog result is set.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.UI.Wpf.Framework;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

internal sealed partial class SearchObjectsPresenter :
    PresenterWindow<SearchObjectsViewModel, SearchObjectsView>
{
    private readonly SearchObjectsDialogOptions _options;
    private readonly EcmHttpClient _client;
    private readonly ISavedSearchStore _savedSearchStore;
    private readonly SearchDefinitionsCache _searchDefinitionsCache;
    /// <summary>
    /// Both row presenters get the same definitions cache instance, built from the same client and
    /// logger as the rest of the presenter.
    /// </summary>
    private readonly SearchCriteriaRowPresenter _searchCriteriaRow1Presenter;
    private readonly SearchCriteriaRowPresenter _searchCriteriaRow2Presenter;
    private readonly ILogger _logger;

    /// <summary>
    /// Created lazily by BeginBusy and disposed and nulled by EndBusy once nothing is busy, so
    /// every operation running at the same time shares one token and Cancel stops all of them
    /// together.
    /// </summary>
    private CancellationTokenSource? _cts;
    /// <summary>
    /// Counts overlapping busy operations; for example two overlapping runs move it 0→1→2→1→0, and
    /// only the last EndBusy turns IsBusy off.
    /// </summary>
    private int _isBusyCounter;

    // To avoid changing values in the UI while saved settings are being loaded from disk
    private bool _isLoading;

    public SearchObjectsPresenter(
        SearchObjectsDialogOptions options,
        EcmHttpClient client,
        ISavedSearchStore saved_search_store,
        IWindowPositioner window_positioner,
        ILogger logger)
    : base(window_positioner)
    {
        // Row presenters are built before the other fields are assigned and receive the same
        // cache, so definitions requested by one row are held by the instance both rows use.
        _searchDefinitionsCache = new SearchDefinitionsCache(client, logger);
        _searchCriteriaRow1Presenter = new SearchCriteriaRowPresenter(_searchDefinitionsCache, logger);
        _searchCriteriaRow2Presenter = new SearchCriteriaRowPresenter(_searchDefinitionsCache, logger);
        _options = options;
        _client = client;
        _savedSearchStore = saved_search_store;
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        // Row presenters are initialised before GetViewModel is called so their view models are
        // ready to be placed on the dialog's view model.
        _searchCriteriaRow1Presenter.InitialiseWithoutView();
        _searchCriteriaRow2Presenter.InitialiseWithoutView();

        // MaxResults starts at 200 and LoadSettings overwrites it later; Select and ViewDocument
        // re-query when SelectedItems changes, Search when SelectedObjectType changes, and every
        // wrapped command also watches IsBusy; Cancel is not wrapped, so it stays enabled while
        // busy.
        ViewModel = new SearchObjectsViewModel
        {
            Title = "PriraTor - Objective Search",
            IsBusy = false,
            AllowMultiSelect = _options.AllowMultiSelect,
            MaxResults = 200,
            SearchCriteriaRow1 = _searchCriteriaRow1Presenter.GetViewModel(),
            SearchCriteriaRow2 = _searchCriteriaRow2Presenter.GetViewModel(),
            Cancel = new DelegateCommand(Cancel),
            Select = RegisterCommandWithBusy(Select, CanSelect, "SelectedItems"),
            Refresh = RegisterCommandWithBusy(Refresh),
            ResetSearchCriteria = RegisterCommandWithBusy(ResetSearchCriteria),
            Search = RegisterCommandWithBusy(Search, watches_properties: "SelectedObjectType"),
            ViewDocument = RegisterCommandWithBusy(ViewDocument, CanViewDocument, "SelectedItems")
        };
    }

    private bool CanSelect()
    {
        // A null SelectedItems makes the lifted comparison null > 0, which is false, so the
        // command is disabled.
        return ViewModel.SelectedItems?.Count > 0;
    }

    private bool CanViewDocument()
    {
        // Enabled only for exactly one selected row whose result is a document.
        return ViewModel.SelectedItems?.Count == 1 &&
               ViewModel.SelectedItems[0].Result is ResponseEDocument;
    }

    protected override void OnAttachViewEvents()
    {
        View.ContentRendered += OnContentRendered;
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    /// <summary>
    /// Only SelectedObjectType changes trigger work here; this handler does not go through the busy
    /// bracket, so its field loading uses CancellationToken.None unless another operation is
    /// already busy.
    /// </summary>
    protected override async void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);

        if (e.PropertyName == nameof(SearchObjectsViewModel.SelectedObjectType))
        {
            await OnObjectTypeChanged();
        }
    }

    private void BeginBusy()
    {
        _isBusyCounter++;

        // A token source is only created when none exists, so nested or overlapping operations
        // reuse the one already in place.
        _cts ??= new CancellationTokenSource();

        ViewModel.IsBusy = true;
    }

    private void EndBusy()
    {
        _isBusyCounter--;

        // A cancelled source cannot be un-cancelled, so clearing it at zero means the next
        // operation starts with a fresh, uncancelled token.
        if (_isBusyCounter == 0)
        {
            // If nothing else is busy then we can either re-set the cancellation token, or create a new one next
            // time needed
            _cts?.Dispose();
            _cts = null;
        }

        // Add a guard for 0 in case the ending of busy was caused by a cancellation
        ViewModel.IsBusy = _isBusyCounter > 0;
    }

    /// <summary>
    /// Wraps a synchronous action in the busy bracket and combines its can-execute with the busy
    /// check; "IsBusy" is put in front of the watched properties so the command re-evaluates
    /// whenever busy state flips.
    /// </summary>
    private IDelegateCommand RegisterCommandWithBusy(
        Action execute,
        Func<bool>? can_execute = null,
        params string[] watches_properties)
    {
        DelegateCommand command = new(
            () => RunWithBusy(execute),
            () => CanExecuteWhenNotBusyWrapper(can_execute));

        return Register(command, ["IsBusy", ..watches_properties]);
    }

    /// <summary>
    /// Returns CancellationToken.None when nothing is busy, so calls made outside a busy bracket
    /// cannot be cancelled.
    /// </summary>
    private CancellationToken CancellationToken => _cts?.Token ?? CancellationToken.None;

    private void RunWithBusy(Action execute)
    {
        BeginBusy();

        try
        {
            execute();
        }
        finally
        {
            // Runs in finally so the counter is decremented even when execute throws; otherwise
            // IsBusy would stay true and every wrapped command would stay disabled.
            EndBusy();
        }
    }

    /// <summary>
    /// Async overload of the same wrapper, used by the commands that call the server.
    /// </summary>
    private IDelegateCommand RegisterCommandWithBusy(
        Func<Task> execute,
        Func<bool>? can_execute = null,
        params string[] watches_properties)
    {
        AsyncDelegateCommand command = new(
            () => RunAsyncWithBusy(execute),
            () => CanExecuteWhenNotBusyWrapper(can_execute));

        return Register(command, ["IsBusy", ..watches_properties]);
    }

    private async Task RunAsyncWithBusy(Func<Task> execute)
    {
        BeginBusy();

        try
        {
            await execute();
        }
        finally
        {
            // EndBusy runs only after the awaited task finishes, so the busy state covers the
            // whole asynchronous operation.
            EndBusy();
        }
    }

    private bool CanExecuteWhenNotBusyWrapper(Func<bool>? can_execute = null)
    {
        // Busy is checked first; when can_execute is null, only the busy state gates the command.
        if (ViewModel.IsBusy)
        {
            return false;
        }

        return can_execute is null || can_execute();
    }

    private async void OnContentRendered(object? sender, EventArgs e)
    {
        // Settings load after the window has rendered, so the view's controls exist when focus is
        // set at the end of LoadSettings.
        await RunAsyncWithBusy(LoadSettings);
    }

    private async Task LoadSettings()
    {
        // While this flag is set, OnObjectTypeChanged returns early, so selecting the restored
        // type does not trigger a second field load; the criteria loaders below populate the
        // fields explicitly.
        _isLoading = true;

        try
        {
            // With no saved search, the configured default object type and default criteria are
            // used instead, and MaxResults goes back to 200.
            SavedSearch? saved_search = _savedSearchStore.Get();

            if (saved_search is not null)
            {
                ViewModel.MaxResults = saved_search.MaxResults;

                await PopulateObjectTypes(saved_search.ObjectType);
                await LoadSavedSearchCriteria(saved_search);
            }
            else
            {
                ViewModel.MaxResults = 200;

                await PopulateObjectTypes(_options.DefaultObjectType);
                await LoadDefaultSearchCriteria();
            }

            // Set focus to the value text box after rendering
            View.Dispatcher.BeginInvoke(
                () =>
                {
                    View.SearchValue1TextBox.Focus();
                },
                System.Windows.Threading.DispatcherPriority.Background);
        }
        catch (Exception ex)
        {
            // Failures are logged and not rethrown, so the dialog stays open with whatever was
            // loaded before the error.
            _logger.LogError("Load settings failed. Ex={ex}", ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task LoadSavedSearchCriteria(SavedSearch saved_search)
    {
        // May be null when no object type ended up selected; that null is passed on to both row
        // presenters.
        ResponseObjectType? type_definition = ViewModel.SelectedObjectType?.Definition;

        // A missing saved row falls back to CreateDefault, where isFirst separates row 1's
        // defaults from row 2's; fields are populated for the type before the saved values are
        // applied.
        SavedSearchCriteriaRow search_criteria_row1 = saved_search.SearchCriteriaRow1 ??
                                                      SavedSearchCriteriaRow.CreateDefault(isFirst: true);
        await _searchCriteriaRow1Presenter.PopulateFields(type_definition, CancellationToken);
        await _searchCriteriaRow1Presenter.ApplyDefaults(search_criteria_row1, CancellationToken);

        SavedSearchCriteriaRow search_criteria_row2 = saved_search.SearchCriteriaRow2 ??
                                                      SavedSearchCriteriaRow.CreateDefault(isFirst: false);
        await _searchCriteriaRow2Presenter.PopulateFields(type_definition, CancellationToken);
        await _searchCriteriaRow2Presenter.ApplyDefaults(search_criteria_row2, CancellationToken);
    }

    private async Task LoadDefaultSearchCriteria()
    {
        ResponseObjectType? type_definition = ViewModel.SelectedObjectType?.Definition;

        // Row 2 uses these defaults directly, and row 1 takes any of them the options leave null
        // or empty; for example an empty DefaultSearchOperator gives row 1
        // common_defaults.Operator.
        SavedSearchCriteriaRow common_defaults = SavedSearchCriteriaRow.CreateDefault(isFirst: false);

        SavedSearchCriteriaRow search_criteria_row1 = new()
        {
            Enabled = true,
            Conjunction = "and",
            Field = FirstValueOrDefault(_options.DefaultSearchField, fallback: common_defaults.Field),
            Operator = FirstValueOrDefault(_options.DefaultSearchOperator, fallback: common_defaults.Operator),
            Value = FirstValueOrDefault(_options.DefaultSearchValue, fallback: common_defaults.Value)
        };

        await _searchCriteriaRow1Presenter.PopulateFields(type_definition, CancellationToken);
        await _searchCriteriaRow1Presenter.ApplyDefaults(search_criteria_row1, CancellationToken);

        await _searchCriteriaRow2Presenter.PopulateFields(type_definition, CancellationToken);
        await _searchCriteriaRow2Presenter.ApplyDefaults(common_defaults, CancellationToken);
    }

    // Unfortunately due to the high level of coupling, this method employs a large part of the procedural weight of
    // the presenter
    private async Task PopulateObjectTypes(string? default_object_type)
    {
        try
        {
            _logger.LogInformation("Getting object types for combobox");

            // Reads _cts directly, so this must run inside a busy bracket where BeginBusy has
            // created the source; outside one the null access is caught and logged below.
            IReadOnlyList<ResponseObjectType> type_definitions =
                await _searchDefinitionsCache.GetTypeDefinitions(_cts!.Token);

            _logger.LogInformation("Object types count: {count}", type_definitions.Count);

            // Blank entries are dropped, and a list with nothing left falls through to the grouped
            // list.
            string[]? custom_object_types = _options.SearchableObjectTypes?
                .Where(x => !string.IsNullOrEmpty(x))
                .ToArray();

            IReadOnlyList<ObjectTypeViewModel>? object_types = null;

            if (custom_object_types is { Length: > 0 })
            {
                _logger.LogInformation("Using Custom Object Types: {@custom_object_types}", custom_object_types);

                // Keeps the server's order, not the configured order, matches names
                // case-insensitively with the current culture, and leaves out configured names
                // that match no definition.
                object_types = type_definitions
                    .Where(i => custom_object_types.Contains(i.Name, StringComparer.CurrentCultureIgnoreCase))
                    .Select(ObjectTypeViewModel.FromDefinition)
                    .ToList();
            }
            else
            {
                IEnumerable<ObjectTypeViewModel> common_types = type_definitions
                    .Where(t => t.CommonlySearched)
                    .Select(ObjectTypeViewModel.FromDefinition);

                IEnumerable<ObjectTypeViewModel> other_types = type_definitions
                    .Where(t => t.CommonlySearched == false)
                    .Select(ObjectTypeViewModel.FromDefinition);

                // Commonly searched types come first, then the separator item, then the rest; for
                // example A (common), B and C give [A, separator, B, C]. The separator is added
                // even when a group is empty.
                object_types =
                [
                    ..common_types,
                    ObjectTypeViewModel.CommonTypesSeparator,
                    ..other_types
                ];
            }

            _logger.LogInformation("Populating Object Types");

            ViewModel.ObjectTypes = object_types;

            if (ViewModel.ObjectTypes.Count > 0)
            {
                // If the saved settings or the configured default has a default then select it
                if (!string.IsNullOrEmpty(default_object_type))
                {
                    // An unmatched name sets the selection to null, and the next line then falls
                    // back to the first item.
                    ViewModel.SelectedObjectType =
                        object_types.FirstOrDefault(x =>
                            string.Equals(x.Name, default_object_type, StringComparison.CurrentCultureIgnoreCase));
                }

                // If settings don't have a matching item, then just grab the first item in the list
                ViewModel.SelectedObjectType ??= ViewModel.ObjectTypes.First();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("Populate object types failed. Ex={ex}", ex);
        }
    }

    private async Task OnObjectTypeChanged()
    {
        if (_isLoading)
        {
            return;
        }

        // Selecting the separator moves the selection to a neighbour, which raises this handler
        // again with a real type.
        if (ViewModel.SelectedObjectType is { IsSeparator: true })
        {
            SkipObjectTypeSeparatorItem();

            return;
        }

        ResponseObjectType? type_definition = ViewModel.SelectedObjectType?.Definition;

        // A null definition clears both rows so no fields from the previous type are left behind.
        if (type_definition is null)
        {
            _searchCriteriaRow1Presenter.ClearFields();
            _searchCriteriaRow2Presenter.ClearFields();
        }
        else
        {
            await _searchCriteriaRow1Presenter.PopulateFields(type_definition, CancellationToken);
            await _searchCriteriaRow2Presenter.PopulateFields(type_definition, CancellationToken);
        }
    }

    private void SkipObjectTypeSeparatorItem()
    {
        // Works on a copy of the list; for example in [A, separator, B] the separator at index 1
        // moves the selection to B, a trailing separator moves back one item, and a one-item list
        // leaves the selection unchanged.
        var object_types = ViewModel.ObjectTypes.ToList();

        int index = object_types.IndexOf(ViewModel.SelectedObjectType!);

        int forward_index = index + 1;

        // Favour forward first because the normal use case would be that user selects from the top down
        if (forward_index < object_types.Count)
        {
            ViewModel.SelectedObjectType = object_types[forward_index];
        }
        else if (index > 0)
        {
            ViewModel.SelectedObjectType = object_types[index - 1];
        }
    }

    /// <summary>
    /// Read by the caller after the dialog closes; it gives an array snapshot of the results, or an
    /// empty sequence when nothing is selected.
    /// </summary>
    public IEnumerable<ResponseRef> SelectedItems =>
        ViewModel.SelectedItems?.Select(x => x.Result).ToArray() ?? [];

    private void Cancel()
    {
        // A live token source means an operation is busy, so Cancel requests cancellation instead
        // of closing the dialog; only code that was given CancellationToken sees the request.
        if (_cts is not null)
        {
            _logger.LogInformation("Cancelling current operation");

            _cts.Cancel();
        }
        else
        {
            View.DialogResult = false;
        }
    }

    private void Select()
    {
        // Same check as CanSelect, repeated because Execute can be called without consulting
        // can-execute.
        if (ViewModel.SelectedItems is null or { Count: 0 })
        {
            _logger.LogWarning("No items selected");
            return;
        }

        SaveSettings();
        View.DialogResult = true;
    }

    private void SelectSingleItem(SearchResultViewModel item)
    {
        // Settings are saved, and the selection is narrowed to this one row so the SelectedItems
        // property reports only it.
        SaveSettings();

        ViewModel.SelectedItems = [item];

        View.DialogResult = true;
    }

    private async Task Refresh()
    {
        // Runs inside the busy bracket, so the _cts that PopulateObjectTypes needs exists; results
        // are cleared because they may no longer match the reloaded criteria.
        await LoadSettings();

        ViewModel.SearchResults = [];
    }

    private async Task ResetSearchCriteria()
    {
        // Only the criteria rows are reset to the configured defaults; the selected object type
        // and MaxResults are left as they are.
        await LoadDefaultSearchCriteria();

        ViewModel.SearchResults = [];
    }

    private async Task Search()
    {
        try
        {
            // Results are cleared first, so a blocked or failed search leaves an empty grid and no
            // stale rows.
            ViewModel.SearchResults = [];

            if (ViewModel.SelectedObjectType is null or { IsSeparator: true })
            {
                MessageBox.Show("Please select an Object Type to search for");
                return;
            }

            ExpressionConjunction metadata_query = new()
            {
                Conjunction = "and",
                Expressions = [ViewModel.SearchCriteriaRow1.ToExpression()]
            };

            // Row 1 is always used; when row 2 is enabled, its conjunction replaces "and" for the
            // pair, so row 2 set to "or" searches for row1 or row2.
            if (ViewModel.SearchCriteriaRow2.Enabled)
            {
                metadata_query.Conjunction = ViewModel.SearchCriteriaRow2.SelectedConjunction;
                metadata_query.Expressions.Add(ViewModel.SearchCriteriaRow2.ToExpression());
            }

            ResponseObjectType type_definition = ViewModel.SelectedObjectType!.Definition!;

            // Searches the single selected type, asks for the Parent field to be expanded, and
            // caps the results at the view model's MaxResults.
            var search_options = await new SearchOptionsBuilder(_logger, _client)
                .SetObjectTypes([type_definition])
                .SetMetadataQuery(metadata_query)
                .SetExpandFields(["Parent"])
                .SetMaxResults(ViewModel.MaxResults)
                .BuildAsync();

            var search_stream = _client.AdvancedSearch.PostPaginatedAsync(
                search_options,
                page_size: 50);

            _logger.LogInformation("Starting search operation");

            // Pages are fetched as the loop asks for them, and the token goes to the enumerator so
            // Cancel can stop further pages; hits already added stay in the grid.
            await foreach (IPageResult<ResponseAdvancedSearch> search_page in search_stream.WithCancellation(
                               CancellationToken))
            {
                ResponseAdvancedSearch? response = search_page.Content;

                // A page with no content or hits is skipped and the loop moves on to the next
                // page.
                if (response?.Hits is null)
                {
                    continue;
                }

                foreach (SearchHit search_hit in response.Hits)
                {
                    ResponseRef search_result = search_hit.Result;

                    ResponseRef? parent_service_ref = search_result.GetParent();

                    var item_view_model = new SearchResultViewModel
                    {
                        Result = search_result,
                        Id = search_result.Id,
                        Name = search_result.GetName(),
                        ParentId = parent_service_ref?.Id,
                        ParentName = parent_service_ref?.GetName()
                    };

                    // Each row gets its own commands that capture that row: viewing is enabled
                    // only for documents, and selecting closes the dialog with just that row.
                    item_view_model.ViewDocument = new AsyncDelegateCommand(
                        () => ViewDocument(item_view_model),
                        () => search_result is ResponseEDocument);

                    item_view_model.SelectItem = new DelegateCommand(
                        () => SelectSingleItem(item_view_model));

                    ViewModel.SearchResults.Add(item_view_model);
                }
            }

            _logger.LogInformation("Finished search operation");

            // The first row is selected now, and focus is queued at Input priority so it is
            // applied after the grid has generated its rows.
            if (View.SearchResultsGrid.Items.Count > 0)
            {
                DataGridHelper data_grid_helper = new(View.SearchResultsGrid);

                object first_item = View.SearchResultsGrid.Items[0];

                // Select the first item
                data_grid_helper.SelectItem(first_item);

                // Focus on the first item, when the UI is available
                View.Dispatcher.BeginInvoke(
                    () =>
                    {
                        data_grid_helper.FocusOnItem(first_item);
                    },
                    System.Windows.Threading.DispatcherPriority.Input);
            }
            else
            {
                MessageBox.Show("Search returned 0 results");

                // Set focus to the value text box after rendering
                View.Dispatcher.BeginInvoke(
                    () =>
                    {
                        View.SearchValue1TextBox.Focus();
                    },
                    System.Windows.Threading.DispatcherPriority.Input);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("Search failed. Ex={ex}", ex);
        }
    }

    private async Task ViewDocument()
    {
        // These guards repeat CanViewDocument's rule for calls that skip the can-execute check.
        if (ViewModel.SelectedItems is null or { Count: 0 })
        {
            _logger.LogWarning("No item selected for viewing");
            return;
        }

        if (ViewModel.SelectedItems.Count > 1)
        {
            _logger.LogWarning("Too many items selected. Exactly 1 is required to view a document");
            return;
        }

        await ViewDocument(ViewModel.SelectedItems[0]);
    }

    private async Task ViewDocument(SearchResultViewModel view_item)
    {
        // Declared outside the try so the catch can delete a partly written file.
        string? temp_file_path = null;

        try
        {
            if (view_item.Result is not ResponseEDocument document)
            {
                _logger.LogWarning("Search result is not a document");
                return;
            }

            _logger.LogInformation("Attempting to load document {document_id} into a new window", document.Id);

            // The name is built from id, version and extension; for example id 42, version 3 and
            // extension pdf give "42v3.pdf" in the temp folder before the path generator runs.
            string file_name = $"{document.Id}v{document.CurrentVersionNumber}.{document.Extension}";

            temp_file_path = Path.Join(Path.GetTempPath(), file_name);

            UniqueFilePathGenerator file_path_generator = new(_logger);

            temp_file_path = file_path_generator.GenerateVersionedFilePath(temp_file_path, 0);

            // The stream is disposed before the file is opened, so the download is flushed and the
            // file handle released.
            using (FileStream file_stream = File.Create(temp_file_path))
            {
                _logger.LogWarning("Downloading most recent document version");

                await _client.DownloadDocument(document.Id, file_stream);
            }

            if (File.Exists(temp_file_path))
            {
                // UseShellExecute opens the file in its registered application; when Start returns
                // null, no Exited handler is attached and the file is not deleted here.
                Process? process = Process.Start(new ProcessStartInfo(temp_file_path)
                {
                    UseShellExecute = true
                });

                if (process is not null)
                {
                    process.Exited += (sender, e) =>
                    {
                        // Clean our file up when the spawned process closes
                        LoggedSafeFileDeleter file_deleter = new(_logger);
                        file_deleter.Delete(temp_file_path);
                    };
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning("View document failed. Ex={ex}", ex);

            // The file is deleted only when a path was assigned before the failure.
            if (!string.IsNullOrEmpty(temp_file_path))
            {
                LoggedSafeFileDeleter file_deleter = new(_logger);
                file_deleter.Delete(temp_file_path);
            }
        }
    }

    private void SaveSettings()
    {
        // A missing object type is stored as an empty string, and each row presenter supplies its
        // own saved row.
        _savedSearchStore.Set(new SavedSearch
        {
            MaxResults = ViewModel.MaxResults,
            ObjectType = ViewModel.SelectedObjectType?.Name ?? string.Empty,
            SearchCriteriaRow1 = _searchCriteriaRow1Presenter.SaveSettings(),
            SearchCriteriaRow2 = _searchCriteriaRow2Presenter.SaveSettings()
        });
    }

    /// <summary>
    /// Returns value unless it is null or empty; ("x", "y") gives "x", ("", "y") gives "y", and
    /// (null, null) gives "".
    /// </summary>
    internal static string FirstValueOrDefault(string? value, string? fallback)
    {
        return string.IsNullOrEmpty(value) ? fallback ?? string.Empty : value;
    }
}
