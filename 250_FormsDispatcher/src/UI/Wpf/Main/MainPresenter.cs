/*
 * Runs the main dispatch window. It loads saved connection settings, fetches form pages, campaigns
 * and share links from the server through API clients, and reads a CSV file into a DataTable. The
 * user then maps CSV columns or static values onto the selected page's metadata fields. Selecting
 * a page starts a reload chain (metadata fields, mapping rows, campaigns, share links, generated
 * URL) that rebuilds the mapping rows from the fetched fields. Mapping setups can be exported to
 * and imported from XML files. A dispatch run sends one request per CSV row, stores the returned
 * token on that row's log entry, and writes completed and failed rows to timestamped CSV files;
 * the IsDispatchRunning flag disables most commands while a run is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using CsvHelper;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.API;
using PriraTor.WebApps.Pages;
using Forms_Dispatcher.Models;
using Forms_Dispatcher.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Page = PriraTor.WebApps.Pages.Page;

namespace Forms_Dispatcher.UI.Wpf.Main;

/// <summary>
/// Presenter for the main view. It holds the loaded CSV table, the selected page's metadata fields
/// and the cancellation source that the dispatch loop shares with the Stop command.
/// </summary>
internal class MainPresenter : PresenterWindow<MainViewModel, MainView>
{
    /// <summary>
    /// The import and export dialogs open in this folder under the application base directory, and
    /// each of them creates the folder first if it is missing.
    /// </summary>
    private const string CONFIGS_DIRECTORY_NAME = "configs";
    /// <summary>
    /// Display text of the placeholder inserted at index 0 of the campaign and share link lists.
    /// Its id is the empty string, which UpdateGeneratedUrl treats as no link selected.
    /// </summary>
    private const string NONE_OPTION = "(none)";
    /// <summary>
    /// Target field of the mapping row that supplies the recipient address instead of a metadata
    /// value. RunDispatch looks it up with Single, which throws unless exactly one row carries this
    /// name.
    /// </summary>
    private const string NOTIFICATION_ADDRESS = "[NotificationAddress]";

    /// <summary>
    /// Passed to every ApiClientFactory so the API clients log through the same factory as this
    /// presenter.
    /// </summary>
    private readonly ILoggerFactory _loggerFactory;

    private readonly ILogger _logger;

    private readonly SettingsManager _settingsManager;

    /// <summary>
    /// Set while ImportConfiguration assigns the page id, so the property handler skips its own
    /// queued reload. ImportConfiguration then calls ReloadAll itself and awaits it before applying
    /// the rest of the file.
    /// </summary>
    private bool _ignorePageSelectionChanged;

    /// <summary>
    /// Metadata definitions of the selected page; ReloadFieldMappings creates one mapping row per
    /// entry. It starts empty so mapping rows can be rebuilt before any page has loaded.
    /// </summary>
    private List<MetadataDefinitionModel> _pageMetadataFields;

    /// <summary>
    /// Created fresh by each RunDispatch and disposed and nulled in its finally block. StopDispatch
    /// cancels it, and the loop checks it only between rows, so a request already in flight
    /// completes.
    /// </summary>
    private CancellationTokenSource _dispatchCts;

    /// <summary>
    /// The loaded CSV. Its first row feeds the mapping previews, and its rows back the dispatch log
    /// entries. LoadCsv disposes and replaces it.
    /// </summary>
    private DataTable _csvDataTable = null;

    public MainPresenter(
        ILoggerFactory loggerFactory,
        SettingsManager settingsManager)
    {
        _loggerFactory = loggerFactory;
        _logger = loggerFactory.CreateLogger<MainPresenter>();

        _settingsManager = settingsManager;

        _pageMetadataFields = new List<MetadataDefinitionModel>();
    }

    protected override void OnInitialise()
    {
        // The can-execute lambdas read ViewModel when they are queried, not when they are built,
        // so referring to ViewModel inside its own initializer works. Most require a selected page
        // and no running dispatch, and they are re-queried in OnViewModelPropertyChanged and
        // OnPageSelectionChanged. AddMappingRow and TestConnection have no predicate and stay
        // enabled at all times.
        ViewModel = new MainViewModel
        {
            StatusMessage = "Please load a CSV file...",
            MappingSources = Array.Empty<MappingSourceModel>(),
            Mappings = new ObservableCollection<MappingViewModel>(),
            OpenCsvFile = new DelegateCommand(SelectCsvFile, () => !ViewModel.IsDispatchRunning),
            ImportSettings = new AsyncDelegateCommand(ImportConfiguration,
                () => ViewModel.TargetOptions.HasFormsPageSelected && !ViewModel.IsDispatchRunning),
            ExportSettings = new DelegateCommand(ExportConfiguration,
                () => ViewModel.TargetOptions.HasFormsPageSelected && !ViewModel.IsDispatchRunning),
            AddMappingRow = new DelegateCommand(AddMappingRow),
            StopDispatch = new DelegateCommand(StopDispatch,
                () => ViewModel.TargetOptions.HasFormsPageSelected && ViewModel.IsDispatchRunning),
            RunDispatch = new AsyncDelegateCommand(RunDispatch,
                () => ViewModel.TargetOptions.HasFormsPageSelected && !ViewModel.IsDispatchRunning),

            ConnectionOptions =
            {
                IgnoreSslCertificateErrors = false,
                TestConnection = new AsyncDelegateCommand(TestConnection)
            },

            TargetOptions =
            {
                RefreshFormsPages = new AsyncDelegateCommand(ReloadPages, () => !ViewModel.IsDispatchRunning),
                RefreshCampaigns = new AsyncDelegateCommand(ReloadCampaigns,
                    () => ViewModel.TargetOptions.HasFormsPageSelected && !ViewModel.IsDispatchRunning),
                RefreshShareLinks = new AsyncDelegateCommand(ReloadShareLinks,
                    () => ViewModel.TargetOptions.HasFormsPageSelected && !ViewModel.IsDispatchRunning)
            }
        };
    }

    protected override void OnAttachViewEvents()
    {
        // Settings and the page list are loaded only once the view raises Loaded; see
        // OnViewLoaded.
        View.Loaded += OnViewLoaded;
    }

    /// <summary>
    /// Settings load before pages because the page client is built from the loaded server URL, key
    /// and SSL flag. With no saved URL, no request is made.
    /// </summary>
    private async void OnViewLoaded(object sender, RoutedEventArgs e)
    {
        await LoadConnectionSettings();
        if (!string.IsNullOrEmpty(ViewModel.ConnectionOptions.ServerUrl))
        {
            await ReloadPages();
        }
    }

    protected override void OnAttachViewModelEvents()
    {
        // Connection edits lead to saving settings, and target edits lead to page reloads and URL
        // rebuilding.
        ViewModel.ConnectionOptions.PropertyChanged += OnConnectionOptionsPropertyChanged;
        ViewModel.TargetOptions.PropertyChanged += OnTargetOptionsPropertyChanged;
    }

    protected override void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        base.OnViewModelPropertyChanged(sender, e);

        // Only IsDispatchRunning matters here. Each command whose can-execute reads that flag is
        // told to re-query, so buttons switch state when a run starts and again when it ends.
        if (e.PropertyName != nameof(ViewModel.IsDispatchRunning))
        {
            return;
        }

        ViewModel.OpenCsvFile.RaiseCanExecuteChanged();
        ViewModel.StopDispatch.RaiseCanExecuteChanged();
        ViewModel.RunDispatch.RaiseCanExecuteChanged();
        ViewModel.ImportSettings.RaiseCanExecuteChanged();
        ViewModel.ExportSettings.RaiseCanExecuteChanged();
        ViewModel.TargetOptions.RefreshCampaigns.RaiseCanExecuteChanged();
        ViewModel.TargetOptions.RefreshFormsPages.RaiseCanExecuteChanged();
        ViewModel.TargetOptions.RefreshShareLinks.RaiseCanExecuteChanged();
    }

    private void OnTargetOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(TargetViewModel.SelectedFormsPageId):
                // The reload is queued on the view's dispatcher and not awaited, so this handler
                // returns at once and the chain runs afterwards.
                if (!_ignorePageSelectionChanged)
                {
                    View.Dispatcher.InvokeAsync(OnPageSelectionChanged);
                }

                break;

            case nameof(TargetViewModel.SelectedShareLinkId):
                if (!_ignorePageSelectionChanged)
                {
                    // Choosing a share link only rebuilds the generated URL. Campaigns and
                    // mappings are left as they are.
                    UpdateGeneratedUrl();
                }

                break;
        }
    }
        
    private void OnConnectionOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ConnectionViewModel.ServerUrl):
            case nameof(ConnectionViewModel.ApiKey):
            case nameof(ConnectionViewModel.IgnoreSslCertificateErrors):
                // A change to any of the three properties queues a save of all three values.
                View.Dispatcher.InvokeAsync(SaveConnectionSettings);
                break;
        }
    }

    private async Task LoadConnectionSettings()
    {
        await _settingsManager.Load();

        // These assignments raise PropertyChanged. Once the connection handler is attached, that
        // can queue SaveConnectionSettings, which writes the same values back.
        ViewModel.ConnectionOptions.ServerUrl = _settingsManager.Cached.ServerUrl;
        ViewModel.ConnectionOptions.ApiKey = _settingsManager.Cached.ServerApiKey;
        ViewModel.ConnectionOptions.IgnoreSslCertificateErrors = _settingsManager.Cached.IgnoreSsl;
    }

    private async Task SaveConnectionSettings()
    {
        // All three values are copied every time, whichever one changed.
        _settingsManager.Cached.ServerUrl = ViewModel.ConnectionOptions.ServerUrl;
        _settingsManager.Cached.ServerApiKey = ViewModel.ConnectionOptions.ApiKey;
        _settingsManager.Cached.IgnoreSsl = ViewModel.ConnectionOptions.IgnoreSslCertificateErrors;

        await _settingsManager.Save();
    }

    private ApiClientFactory CreateClientFactory()
    {
        // A new factory is built on each call, so edits to the URL, key or SSL flag apply to the
        // next request without reloading anything.
        return new ApiClientFactory(
            _loggerFactory, ViewModel.ConnectionOptions.ServerUrl,
            ViewModel.ConnectionOptions.ApiKey,
            ViewModel.ConnectionOptions.IgnoreSslCertificateErrors);
    }

    private async Task TestConnection()
    {
        _logger.LogInformation("Attempting to test connection settings.");

        using var client = CreateClientFactory().CreateAccountClient();
        // The client is disposed when the method ends, whether the call succeeds or fails.
        try
        {
            var user = await client.CurrentUser();
            // Success needs both an authenticated user and a non-empty name. A reply missing
            // either counts as reaching the server but having the key rejected.
            if (user.Authenticated && !string.IsNullOrEmpty(user.Name))
            {
                 _logger.LogInformation($"Successfully connected as {user.Name}.");
                MessageBox.Show($"Successfully connected as {user.Name}.", "Success!", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                _logger.LogWarning($"Connected but unable to authenticate using provided key.");
                MessageBox.Show("Connected but unable to authenticate using provided key.", "Almost there!", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        catch (Exception ex)
        {
             // Any exception, including a failure to connect, is logged and shown instead of being
             // thrown to the caller.
             _logger.LogError(ex, "Error testing settings:");
            MessageBox.Show($"Error testing settings: {ex.Message}", "Uh oh!", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void SelectCsvFile()
    {
        var openFileDialog = new OpenFileDialog
        {
            Title = "Browse CSV Files",
            Filter = "CSV files(*.csv) | *.csv",
            CheckFileExists = true
        };

        if (openFileDialog.ShowDialog() == true)
        {
            LoadCsv(openFileDialog.FileName);
        }
    }

    /// <summary>
    /// The path, grid and log are cleared and the old table is disposed before the file is read. If
    /// reading then throws, no rows from the previous file remain on screen.
    /// </summary>
    private void LoadCsv(string file_path)
    {
        ViewModel.CsvFilePath = file_path;
        ViewModel.CsvRowData = null;
        ViewModel.DispatchLog = null;

        _csvDataTable?.Dispose();
        _csvDataTable = null;

        using (var reader = new StreamReader(file_path))
        {
            using (var csvReader = new CsvReader(reader, CultureInfo.InvariantCulture))
            {
                using (var dataReader = new CsvDataReader(csvReader))
                {
                    _csvDataTable = new DataTable();
                    // Load consumes the whole reader, and the table gets one column per CSV
                    // header. The header texts become the column names used by mappings and output
                    // files.
                    _csvDataTable.Load(dataReader);

                    // Special mapping options
                    var specialMappingSources = new List<MappingSourceModel>
                    {
                        MappingSources.Ignore,
                        MappingSources.StaticValue
                    };

                    // CSV column sources are sorted by name, while Ignore and StaticValue stay
                    // first. Headers "Name,Email" give the list Ignore, StaticValue, Email, Name.
                    var csvColumnMappingSources = _csvDataTable.Columns.Cast<DataColumn>()
                        .Select(c => new MappingSourceModel(MappingSourceTypes.CsvColumn, c.ColumnName, c.ColumnName))
                        .OrderBy(c => c.DisplayName).ToArray();

                    // Write options to view model
                    ViewModel.MappingSources = specialMappingSources.Concat(csvColumnMappingSources).ToArray();
                    // The grid binds to the table's default view. Each dispatch log entry built
                    // next keeps its DataRow and is numbered index + 1, so the first data row is
                    // row 1, matching "row N of M" in RunDispatch.
                    ViewModel.CsvRowData = _csvDataTable.DefaultView;

                    // Dispatch Log
                    ViewModel.DispatchLog = _csvDataTable.Rows.Cast<DataRow>().Select((row, index) =>
                        new DispatchViewModel(index + 1, row)).ToArray();

                    ViewModel.StatusMessage = "Please select a target page...";
                }
            }
        }
    }

    private async Task OnPageSelectionChanged()
    {
        // With no page selected, nothing is reloaded, but the commands below still re-query so
        // that they disable.
        if (ViewModel.TargetOptions.HasFormsPageSelected)
        {
            await ReloadAll();
        }
        
        ViewModel.ImportSettings.RaiseCanExecuteChanged();
        ViewModel.ExportSettings.RaiseCanExecuteChanged();
        ViewModel.StopDispatch.RaiseCanExecuteChanged();
        ViewModel.RunDispatch.RaiseCanExecuteChanged();
        ViewModel.TargetOptions.RefreshCampaigns.RaiseCanExecuteChanged();
        ViewModel.TargetOptions.RefreshShareLinks.RaiseCanExecuteChanged();
    }

    private async Task ReloadAll()
    {
        // Order matters. Metadata fields must be fetched before ReloadFieldMappings rebuilds rows
        // from them, and the URL is built last so the selected link can be found in the freshly
        // loaded list.
        await UpdatePageMetadataFieldsForSelectedPage();
        ReloadFieldMappings();
        await ReloadCampaigns();
        await ReloadShareLinks();
        UpdateGeneratedUrl();
    }

    private async Task UpdatePageMetadataFieldsForSelectedPage()
    {
        ViewModel.StatusMessage = "Updating metadata fields for selected page...";

        var client = CreateClientFactory().CreatePageClient();
        // Exceptions from this call are not caught in this method, so they reach the caller.
        var metadataFields = await client.GetMetadataDefinitions(ViewModel.TargetOptions.SelectedFormsPageId);
        // A null result keeps the previous page's fields, and ReloadFieldMappings then rebuilds
        // rows from those.
        if (metadataFields != null)
        {
            _pageMetadataFields = metadataFields.ToList();
            ViewModel.StatusMessage = "Successfully updated metadata fields for selected page.";
        }
        else
        {
            ViewModel.StatusMessage = "Failed to update metadata fields for selected page.";
        }
    }

    private void ReloadFieldMappings()
    {
        _logger.LogInformation("ReloadFieldMappings");
        // ToList takes a copy, so DeleteMappingRow can remove items from Mappings during the loop.
        // Every existing row goes, including custom and imported ones.
        ViewModel.Mappings.ToList()
            .ForEach(m => DeleteMappingRow(m));

        // Required field mappings
        ViewModel.Mappings.Add(CreateMappingRow(MappingSources.Ignore, NOTIFICATION_ADDRESS, null, false));

        if (_pageMetadataFields != null)
        {
            foreach (var field in _pageMetadataFields)
            {
                ViewModel.Mappings.Add(CreateMappingRow(MappingSources.Ignore, field.Id, null, true));
            }
        }
    }

    private async Task ReloadPages()
    {
        try
        {
            _logger.LogInformation("Getting DFA pages...");
            ViewModel.StatusMessage = "Getting DFA pages...";

            var client = CreateClientFactory().CreatePageClient();
            var pages = await client.GetPages();
            if (pages != null)
            {
                // save selected page id
                var selectedFormsPageId = ViewModel.TargetOptions.SelectedFormsPageId;
                    
                // Update page selections
                var formsPages = pages.Where(p => p.Type == "DFA").Select(p => new FormPageModel(p.Id, p.Name)).ToArray();
                _logger.LogInformation($"Successfully retrieved {formsPages.Count()} pages.");
                ViewModel.StatusMessage = $"Successfully retrieved {formsPages.Count()} pages.";
                ViewModel.TargetOptions.FormsPages = formsPages;
                // The previous selection is kept if there was one, even if it is absent from the
                // new list; otherwise the first page is chosen, or null when the list is empty.
                // Once the target handler is attached, a raised PropertyChanged here queues the
                // reload chain.
                ViewModel.TargetOptions.SelectedFormsPageId =
                    selectedFormsPageId ?? formsPages.FirstOrDefault()?.Id;
            }
            else
            {
                ViewModel.StatusMessage = "Failed to get DFA pages.";
                _logger.LogError("Failed to get DFA pages.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Error getting DFA pages:");
            MessageBox.Show($"Error getting DFA pages: {ex.Message}", "Uh oh!", MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    private async Task ReloadCampaigns()
    {
        try
        {
            _logger.LogInformation("Getting campaigns for selected page...");
            ViewModel.StatusMessage = "Getting campaigns for selected page...";

            var client = CreateClientFactory().CreateFormsManagementClient();
            var campaignResponse = await client.GetCampaignsAsync(ViewModel.TargetOptions.SelectedFormsPageId);
            if (campaignResponse != null)
            {
                // save selected campaign id
                var selectedCampaignId = ViewModel.TargetOptions.SelectedCampaignId;

                // create result items
                var campaigns = campaignResponse.Result.Campaigns
                    .Select(c => new CampaignModel(c.Id.ToString(), c.Name))
                    .ToList();

                // add default null option
                campaigns.Insert(0,
                    new CampaignModel(string.Empty, NONE_OPTION));

                // This count includes the placeholder, so three campaigns from the server are
                // reported as 4.
                _logger.LogInformation($"Successfully retrieved {campaigns.Count()} campaigns.");
                ViewModel.StatusMessage = $"Successfully retrieved {campaigns.Count()} campaigns.";
                ViewModel.TargetOptions.Campaigns = campaigns;
                // A null selection becomes the empty string, which selects the placeholder.
                ViewModel.TargetOptions.SelectedCampaignId = selectedCampaignId ?? string.Empty;
            }
            else
            {
                ViewModel.StatusMessage = "Failed to get campaigns for selected page.";
                _logger.LogError("Failed to get campaigns for selected page.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Error getting campaigns for selected page:");
            MessageBox.Show($"Error getting campaigns for selected page: {ex.Message}", "Uh oh!", MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    private async Task ReloadShareLinks()
    {
        try
        {
            ViewModel.StatusMessage = "Getting share links for selected page...";
            _logger.LogInformation("Getting share links for selected page...");

            var client = CreateClientFactory().CreateFormsClient();
            var linksResult = await client.GetLinksAsync(ViewModel.TargetOptions.SelectedFormsPageId);
            if (linksResult != null)
            {
                // Unlike the campaign count, this count is taken from the server result and leaves
                // out the placeholder.
                _logger.LogInformation($"Successfully retrieved {linksResult.Result.Count()} links.");

                // save selected link id
                var selectedLinkId = ViewModel.TargetOptions.SelectedShareLinkId;

                // create result items
                var shareLinks = linksResult.Result.Select(l => new ShareLinkModel(l.Id, l.Name, l.LinkUrl, l.Public))
                    .ToList();

                // add default null option
                shareLinks.Insert(0, new ShareLinkModel(String.Empty, NONE_OPTION, null, false));

                // setup share links dropdown list
                ViewModel.StatusMessage = $"Successfully retrieved {linksResult.Result.Count()} links.";
                ViewModel.TargetOptions.ShareLinks = shareLinks;
                // Assigning the link id can run UpdateGeneratedUrl through the property handler.
                // ReloadAll also calls it directly afterwards.
                ViewModel.TargetOptions.SelectedShareLinkId = selectedLinkId ?? string.Empty;
            }
            else
            {
                ViewModel.StatusMessage = "Failed to get links for selected page.";
                _logger.LogError("Failed to get links for selected page.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Error getting links for selected page:");
            MessageBox.Show($"Error getting links for selected page: {ex.Message}", "Uh oh!", MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
    }

    private void UpdateGeneratedUrl()
    {
        // The link URL is used only when a real link is selected. The empty id of "(none)" falls
        // through to the page URL.
        // A selected id that is not in the current link list also falls through to the page URL.
        var shareLink = String.IsNullOrEmpty(ViewModel.TargetOptions.SelectedShareLinkId)
            ? null
            : ViewModel.TargetOptions.ShareLinks?.FirstOrDefault(l =>
                l.Id == ViewModel.TargetOptions.SelectedShareLinkId);
        if (shareLink != null)
        {
            // use link url
            // The token is appended at dispatch time. A link URL of L therefore becomes
            // L?savedToken=<token>.
            ViewModel.TargetOptions.GeneratedUrl = shareLink.Url + "?savedToken=";
        }
        else
        {
            // Build generated submission link using server url and selected page id
            var serverUrl = ViewModel.ConnectionOptions.ServerUrl.TrimEnd('/');
            // The trailing slash is trimmed, so exactly one slash joins the parts. A server URL
            // "S/" with page id "P" gives "S/app/forms/page/P?savedToken=".
            var selectedFormsPageId = ViewModel.TargetOptions.SelectedFormsPageId;
            const string appPath = "/app/forms/page/";
            ViewModel.TargetOptions.GeneratedUrl = serverUrl + appPath + selectedFormsPageId + "?savedToken=";
        }
    }

    /// <summary>
    /// The page id is applied first with the handler suppressed, and ReloadAll is awaited, which
    /// replaces the lists and rebuilds the mapping rows. Campaign, share link, URL and mappings are
    /// then applied on top, so the reload cannot overwrite them. When the file has no page id, its
    /// mappings merge into the current rows without a reload.
    /// </summary>
    private async Task ImportConfiguration()
    {
        _logger.LogInformation("Import config...");
        
        // Setup default config folder
        var configsDirectory = Path.Combine(AppContext.BaseDirectory, CONFIGS_DIRECTORY_NAME);
        if (!Directory.Exists(configsDirectory))
        {
            // The folder is created so the dialog can open in it.
            Directory.CreateDirectory(configsDirectory);
        }

        var openFileDialog = new OpenFileDialog
        {
            Title = "Import Dispatch Config",
            Filter = "XML files (*.xml)|*.xml",
            FilterIndex = 0,
            InitialDirectory = configsDirectory
        };

        if (openFileDialog.ShowDialog() == true)
        {
            using (FileStream fileStream = File.OpenRead(openFileDialog.FileName))
            {
                var serializer = new XmlSerializer(typeof(MapperConfig));
                var myConfig = (MapperConfig) serializer.Deserialize(fileStream);

                if (!string.IsNullOrEmpty(myConfig.TargetPageId))
                {
                    // Without the flag, the handler would queue a second reload that could run
                    // after the imported selections and replace them.
                    _ignorePageSelectionChanged = true;
                    ViewModel.TargetOptions.SelectedFormsPageId = myConfig.TargetPageId;
                    _ignorePageSelectionChanged = false;
                    await ReloadAll();
                }

                if (!string.IsNullOrEmpty(myConfig.TargetCampaignId))
                {
                    // The imported campaign id is assigned even when it is absent from the
                    // reloaded campaign list.
                    ViewModel.TargetOptions.SelectedCampaignId = myConfig.TargetCampaignId;
                }

                if (!string.IsNullOrEmpty(myConfig.TargetShareLinkId))
                {
                    // Assigning the link can rebuild the generated URL through the handler, but
                    // the assignment below replaces that URL.
                    ViewModel.TargetOptions.SelectedShareLinkId = myConfig.TargetShareLinkId;
                }
                // Assigned whether or not the file has a value, so the stored URL replaces the one
                // just built, and an absent value clears it.
                ViewModel.TargetOptions.GeneratedUrl = myConfig.GeneratedUrl;

                // Parse field mappings
                foreach (var mapping in myConfig.FieldMappings)
                {
                    // check for existing field mapping
                    var vm = ViewModel.Mappings.FirstOrDefault(m =>
                        String.Equals(m.TargetField, mapping.TargetField, StringComparison.OrdinalIgnoreCase));

                    if (vm != null)
                    {
                        // existing field mapping, set values
                        vm.SelectedSource = GetMappingSourceOrNull(mapping);
                        // If the source cannot be resolved, the row's source becomes null.
                        vm.StaticValue = mapping.StaticValue;
                    }
                    else
                    {
                        // not an existing target field, custom mapping
                        var mappingSource = GetMappingSourceOrNull(mapping);
                        vm = CreateMappingRow(mappingSource, mapping.TargetField, mapping.StaticValue, true);
                        ViewModel.Mappings.Add(vm);
                    }
                }

                _logger.LogInformation($"Dispatch config successfully imported from {openFileDialog.FileName}");
                MessageBox.Show($"Dispatch config successfully imported from {openFileDialog.FileName}", "Success!",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }

    /// <summary>
    /// Turns a saved type back into a source object. Ignore and StaticValue return the shared
    /// instances. CsvColumn searches the loaded CSV's column sources by name, ignoring case in the
    /// current culture, and when nothing matches (for example, no CSV loaded yet) it warns and
    /// returns null. Any other type also returns null.
    /// </summary>
    private MappingSourceModel GetMappingSourceOrNull(FieldMapping mapping)
    {
        switch (mapping.Type)
        {
            case MappingSourceTypes.Ignore:
                return MappingSources.Ignore;

            case MappingSourceTypes.StaticValue:
                return MappingSources.StaticValue;

            case MappingSourceTypes.CsvColumn:
                {
                    // find matching CSV column
                    var csvColumns = ViewModel.MappingSources.Where(s => s.Type == MappingSourceTypes.CsvColumn);
                    var matchingColumn = csvColumns.FirstOrDefault(s =>
                        String.Equals(s.DisplayName, mapping.ColumnName, StringComparison.CurrentCultureIgnoreCase));
                    if (matchingColumn != null)
                    {
                        // found matching column, use it
                        return matchingColumn;
                    }

                    _logger.LogWarning(
                        $"Unable to find matching column named {mapping.ColumnName} for value {mapping.TargetField}, please double check mappings before dispatching.");
                    MessageBox.Show(
                        $"Unable to find matching column named {mapping.ColumnName} for value {mapping.TargetField}, please double check mappings before dispatching.",
                        "Hmmmmm!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                }
        }

        return null;
    }

    private void ExportConfiguration()
    {
        _logger.LogInformation("Export config...");

        // Setup default config folder
        var configsDirectory = Path.Combine(AppContext.BaseDirectory, CONFIGS_DIRECTORY_NAME);
        if (!Directory.Exists(configsDirectory))
        {
            Directory.CreateDirectory(configsDirectory);
        }

        // Get selected page name for file name
        var pageId = ViewModel.TargetOptions.SelectedFormsPageId;
        // The selected page must be present in FormsPages, because First is used to read its name.
        var pageName = ViewModel.TargetOptions.FormsPages.First(p => p.Id == pageId).Name;

        var saveFileDialog = new SaveFileDialog
        {
            Title = "Export Distpach Config",
            InitialDirectory = configsDirectory,
            RestoreDirectory = true,
            Filter = "XML files (*.xml)|*.xml",
            FilterIndex = 0,
            FileName = "dispatch-config-" + Path.GetFileNameWithoutExtension(pageName)
        };

        if (saveFileDialog.ShowDialog() == true)
        {
            // Each row's SelectedSource must be non-null, because its Type and column name are
            // read for every mapping.
            var mapperConfig = new MapperConfig
            {
                TargetPageId = pageId,
                TargetCampaignId = ViewModel.TargetOptions.SelectedCampaignId.ToString(),
                TargetShareLinkId = ViewModel.TargetOptions.SelectedShareLinkId,
                GeneratedUrl = ViewModel.TargetOptions.GeneratedUrl,
                FieldMappings = ViewModel.Mappings.Select(m => new FieldMapping
                {
                    Type = m.SelectedSource.Type,
                    ColumnName = m.SelectedSource.CsvColumnName,
                    StaticValue = m.StaticValue,
                    TargetField = m.TargetField
                }).ToList()
            };

            var serializer = new XmlSerializer(typeof(MapperConfig));
            // File.Create replaces any existing file at the chosen path.
            using (FileStream fs = File.Create(saveFileDialog.FileName))
            {
                serializer.Serialize(fs, mapperConfig);
                _logger.LogInformation($"Dispatch config successfully exported to {saveFileDialog.FileName}");
                MessageBox.Show($"Dispatch config successfully exported to {saveFileDialog.FileName}", "Success!",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }

    private void AddMappingRow()
    {
        // Custom rows start as a static value with the target name "custom_field" and can be
        // deleted.
        ViewModel.Mappings.Add(CreateMappingRow(MappingSources.StaticValue, "custom_field", null, true));
    }

    /// <summary>
    /// Each row is subscribed to this presenter's property handler, and its Delete command captures
    /// the row. DeleteMappingRow undoes both, so rows must be removed through it.
    /// </summary>
    private MappingViewModel CreateMappingRow(MappingSourceModel source, string targetField, string staticValue,
        bool canDelete)
    {
        var vm = new MappingViewModel
        {
            SelectedSource = source, TargetField = targetField, StaticValue = staticValue, CanDelete = canDelete
        };

        vm.Delete = new DelegateCommand(() => DeleteMappingRow(vm), () => vm.CanDelete);

        // refine mapping suggestion
        vm.PropertyChanged += OnMappingViewModelPropertyChanged;

        // populate initial mapping suggestion
        RefreshInputMapping(vm);

        return vm;
    }


    /// <summary>
    /// Only source and static value edits refresh the preview. Edits to the target field do not.
    /// </summary>
    private void OnMappingViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(MappingViewModel.SelectedSource):
            case nameof(MappingViewModel.StaticValue):
                var mapping = (MappingViewModel) sender;
                RefreshInputMapping(mapping);
                break;
        }
    }

    private void DeleteMappingRow(MappingViewModel mapping)
    {
        // The command and the handler are detached before removal, so the removed row no longer
        // calls back into this presenter.
        mapping.Delete = null;
        mapping.PropertyChanged -= OnMappingViewModelPropertyChanged;
        ViewModel.Mappings.Remove(mapping);
    }

    private void RefreshInputMapping(MappingViewModel mapping)
    {
        // The preview is based on the first CSV row. With no CSV, or one with no data rows, a null
        // row is passed to the query.
        if (_csvDataTable != null && _csvDataTable.Rows.Count > 0)
        {
            // update suggestion using first row of csv file
            mapping.InputMapping = new FieldMappingQuery().QueryValue(mapping, _csvDataTable.Rows[0]);
        }
        else
        {
            mapping.InputMapping = new FieldMappingQuery().QueryValue(mapping, null);
        }
    }
    
    private void StopDispatch()
    {
        // Only requests cancellation, and the loop stops before its next row. The command is
        // enabled only while a run is going, which is when the source exists.
        _dispatchCts.Cancel();
    }

    private async Task RunDispatch()
    {
        // Any source left from an earlier run is disposed before a new one is made.
        _dispatchCts?.Dispose();
        _dispatchCts = new CancellationTokenSource();

        //switch tabs
        View.DispatchTab.IsSelected = true;

        try
        {
            _logger.LogInformation("Starting dispatch...");
            ViewModel.StatusMessage = "Starting dispatch...";
            ViewModel.IsDispatchRunning = true;

            // The timestamp format yyyyMMdd-HHmmss gives each run, to the second, its own pair of
            // output files.
            var timestamp = DateTime.Now.ToString("yyyyMMdd'-'HHmmss");
            string[] columns;
            // Both output files are created, with headers written, before any row is sent, so even
            // a cancelled or failing run leaves them on disk.
            using (var completedCsvTextWriter = CreateTextWriter($"{timestamp}-completed"))
            {
                var auditLogWriter = new AuditLogWriter(completedCsvTextWriter, ViewModel.Mappings.ToArray());
                auditLogWriter.AppendHeader();

                using (var failedCsvTextWriter = CreateTextWriter($"{timestamp}-failed"))
                {
                    // The failed-rows file uses the input CSV's column names as its header.
                    columns = _csvDataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                    var failedCsvWriter = new FailedCsvWriter(failedCsvTextWriter, columns);
                    failedCsvWriter.AppendHeader();

                    var client = CreateClientFactory().CreateFormsDispatcherClient();
                    var pageId = ViewModel.TargetOptions.SelectedFormsPageId;
                    var campaignId = ViewModel.TargetOptions.SelectedCampaignId.GetGuidOrNull();
                    var linkId = ViewModel.TargetOptions.SelectedShareLinkId.GetGuidOrNull();
                    var generatedUrl = ViewModel.TargetOptions.GeneratedUrl;

                    // If no row, or more than one row, has the notification field name, Single
                    // throws. The outer catch then reports it and no row is sent.
                    var notificationAddressMapping = ViewModel.Mappings.Single(m => m.TargetField.Equals(NOTIFICATION_ADDRESS));
                    // Every other row becomes metadata for each request.
                    var fieldMappings = ViewModel.Mappings.Except([notificationAddressMapping]).ToArray();

                    var dispatchedRowCount = 0;
                    var rowNumber = 0;
                    var rowCount = ViewModel.DispatchLog.Count;
                    foreach (var entry in ViewModel.DispatchLog)
                    {
                        if (_dispatchCts.IsCancellationRequested)
                        {
                            break;
                        }

                        ViewModel.StatusMessage = $"Processing row {++rowNumber} of {rowCount}";

                        // Succeeded rows are skipped unless IgnoreDispatchedStatus is set. Every
                        // other row, including Failed ones, is reset and sent again, so a second
                        // run resends only the failures.
                        if (entry.Status == DispatchStatus.Succeeded && !ViewModel.IgnoreDispatchedStatus)
                        {
                            // already dispatched
                            _logger.LogInformation($"Row {rowNumber} has already been dispatched, skipping.");
                            continue;
                        }
                        else
                        {
                            // reset dispatch status 
                            entry.Status = DispatchStatus.None;
                            entry.DispatchTime = null;
                            entry.DispatchToken = null;
                            entry.DispatchUrl = null;
                        }

                        // build metadata
                        var metadata = BuildMetaDataForRow(entry.CsvRowData, fieldMappings);

                        // build dispatch request payload
                        var notificationAddress = new FieldMappingQuery().QueryValue(notificationAddressMapping, entry.CsvRowData);
                        // Each request carries one address, taken from the notification row for
                        // this CSV row.
                        var payload = new DispatchRequestPayload
                        {
                            Addresses = [notificationAddress],
                            CampaignId = campaignId,
                            Metadata = metadata,
                            LinkId = linkId
                        };

                        // perform dispatch
                        try
                        {
                            // A row succeeds only with status 200 and a non-empty first token. Any
                            // other reply fails the row with its status code as the message.
                            var dispatch = await client.DispatchAsync(pageId, payload);
                            var token = dispatch.Result.Tokens?.FirstOrDefault();
                            if (dispatch.StatusCode == 200 && !string.IsNullOrEmpty(token))
                            {
                                // mark as success
                                entry.Status = DispatchStatus.Succeeded;
                                entry.DispatchTime = DateTime.Now;
                                entry.DispatchToken = token;
                                // The generated URL ends in "?savedToken=", so token T gives
                                // "...?savedToken=T".
                                entry.DispatchUrl = generatedUrl + token;
                                entry.ErrorMessage = null;

                                // export audit log line
                                auditLogWriter.AppendRow(entry.CsvRowData, token, generatedUrl);
                                dispatchedRowCount++;
                            }
                            else
                            {
                                // mark as failed
                                entry.Status = DispatchStatus.Failed;
                                entry.ErrorMessage = $"{dispatch.StatusCode}";

                                // write line to failures csv
                                failedCsvWriter.AppendRow(entry.CsvRowData);
                            }
                        }
                        catch (SwaggerException ex)
                        {
                            // A SwaggerException fails only this row and the loop moves on. Any
                            // other exception ends the run through the outer catch.
                            _logger.LogError(ex, ex.ToString());

                            // mark as failed
                            entry.Status = DispatchStatus.Failed;
                            entry.ErrorMessage = ex.Message;

                            // write line to failures csv
                            failedCsvWriter.AppendRow(entry.CsvRowData);
                        }
                    }


                    // The count leaves out skipped and failed rows. After a cancel, it reports the
                    // rows sent up to that point.
                    ViewModel.StatusMessage = $"Successfully dispatched {dispatchedRowCount} forms.";
                    _logger.LogInformation($"Successfully dispatched {dispatchedRowCount} forms.");
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.ToString());
            MessageBox.Show(e.ToString(), "Dispatch Exception", MessageBoxButton.OK,
                MessageBoxImage.Error);
        }
        finally
        {
            // Clearing the flag re-enables the commands. The source is disposed and nulled whether
            // the run finished, was cancelled or threw.
            ViewModel.IsDispatchRunning = false;
            _dispatchCts.Dispose();
            _dispatchCts = null;
        }
    }
    
    /// <summary>
    /// Ignore rows are skipped. Every other row adds one item whose id is its target field and
    /// whose value is queried from this CSV row. Each mapping must have a non-null source.
    /// </summary>
    private ObservableCollection<MetadataItemModel> BuildMetaDataForRow(DataRow row, IReadOnlyList<MappingViewModel> mappings)
    {
        var metaDatasets = new List<MetadataItemModel>();
        var fieldQuery = new FieldMappingQuery();
        foreach (var mapping in mappings)
        {
            if (mapping.SelectedSource.Type == MappingSourceTypes.Ignore)
            {
                continue;
            }

            var value = fieldQuery.QueryValue(mapping, row);
            metaDatasets.Add(new SingleMetadataModel
            {
                Id = mapping.TargetField,
                Value = value
            });
        }

        return new ObservableCollection<MetadataItemModel>(metaDatasets);
    }

    private TextWriter CreateTextWriter(string nameSuffix)
    {
        // Input "people.csv" with suffix "S-completed" becomes "dispatched/people-S-completed.csv"
        // under the application base directory.
        var filePath = Path.GetFileName(ViewModel.CsvFilePath);
        var dispatchedDirectory = Path.Combine(AppContext.BaseDirectory, "dispatched");
        if (!Directory.Exists(dispatchedDirectory))
        {
            Directory.CreateDirectory(dispatchedDirectory);
        }

        var fileName = Path.GetFileNameWithoutExtension(filePath);
        var fileExtension = Path.GetExtension(filePath);
        var fileNameWithSuffix = $"{fileName}-{nameSuffix}{fileExtension}";
        // File.CreateText replaces a file with the same name. The caller owns the returned writer
        // and must dispose it.
        return File.CreateText(Path.Combine(dispatchedDirectory, fileNameWithSuffix));
    }
}
