/*
 * Drives the bulk import editor dialog. It copies the saved search query, record file path and
 * update statement into a BulkImportEditorViewModel, and lets the user run a search to preview
 * matching records. It writes the edited values back to the settings only when Save runs.
 * SearchAsync resolves context placeholders in the query, fetches records over the shared ODBC
 * connection and turns each record into a row holding its fields and its resolved server file
 * path. Every command is disabled while IsBusy is set, and SearchAsync holds it set for the length
 * of the search.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Odbc;
using PriraTor.Connectors.Odbc.UI.ViewModels;
using PriraTor.Connectors.Odbc.UI.Views;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Odbc.UI.Presenters
{
    internal class BulkImportEditorPresenter :
        PresenterWindowBaseDeprecated<BulkImportEditorViewModel>
    {
        private readonly IContext _context;
        private readonly OdbcConnection _connection;
        /// <summary>
        /// The caller's settings object; it is written only in Save, so Cancel leaves it exactly as
        /// it was.
        /// </summary>
        private readonly BulkImportSettings _importSettings;

        public BulkImportEditorPresenter(IContext context, OdbcConnection connection, BulkImportSettings import_settings)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _importSettings = import_settings ?? throw new ArgumentNullException(nameof(import_settings));

            ViewModel = new BulkImportEditorViewModel();

            ViewModel.SearchQuery = _importSettings.SearchQuery;
            ViewModel.RecordFilePath = _importSettings.RecordFilePath;
            ViewModel.RecordUpdateStatement = _importSettings.RecordUpdateStatement;

            // Register the commands that Views can execute.
            ViewModel.Search = Register(new AsyncDelegateCommand(SearchAsync, () => !ViewModel.IsBusy), new[] { nameof(ViewModel.IsBusy) });
            // Each command's second argument names IsBusy, the property its CanExecute lambda
            // reads.
            ViewModel.Save = Register(new DelegateCommand(Save, () => !ViewModel.IsBusy), new[] { nameof(ViewModel.IsBusy) });
            ViewModel.Cancel = Register(new DelegateCommand(Cancel, () => !ViewModel.IsBusy), new[] { nameof(ViewModel.IsBusy) });

            // We do this to let the UI properties know we're ready to receive property changed, data binding
            // notifications and have set up the additional commands etc. This allows them to then react
            // to our ViewModel updates in the constructor.
            AttachViewModelEvents();
        }

        public async Task SearchAsync()
        {
            ViewModel.IsBusy = true;

            try
            {
                var search_query = _context.ReplacePlaceholders(ViewModel.SearchQuery);
                // Read before the await, so every row uses the format that was present when the
                // search began.
                var record_file_path_format = ViewModel.RecordFilePath;

                // ConfigureAwait(true) keeps the view model updates below on the UI
                // thread.
                var search_result = await BulkImporter.FindRecordsAsync(_context.Logger, _connection,
                    search_query, _importSettings.CommandTimeout).ConfigureAwait(true);

                var field_names = new System.Collections.Generic.List<string>();
                var search_results = new System.Collections.Generic.List<BulkImportSearchResult>();

                // An empty result leaves both lists empty, so the grid is cleared rather than
                // still showing the previous search.
                if (search_result.Any())
                {
                    // Get the set of field names from the first record.
                    field_names = search_result[0].Fields.Select(field => field.Name).ToList();

                    // Column headers come only from the first record, but each row keeps its own
                    // field list; a record with null Fields gets an empty list.
                    foreach (var record in search_result)
                    {
                        // ServerFilePath fills this record's field values into the RecordFilePath
                        // format, so each row shows the file path for that record.
                        var new_search_result = new BulkImportSearchResult()
                        {
                            ServerFilePath =
                                BulkImporter.ReplaceRecordFieldPlaceholders(record_file_path_format, record),
                            Fields = record.Fields?
                                .Select(field => new BulkImportSearchResultField { Name = field.Name, Value = field.Value })
                                .ToList() ?? new System.Collections.Generic.List<BulkImportSearchResultField>()
                        };

                        search_results.Add(new_search_result);
                    }
                }

                ViewModel.SearchResultFields = field_names;
                ViewModel.SearchResults = search_results;
            }
            catch (Exception ex)
            {
                // Failures are only logged; SearchResults and SearchResultFields keep their
                // previous values.
                _context.Logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                // Runs on success and on failure, so the commands are enabled again after every
                // search.
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Copies the three edited texts back into the settings and closes the dialog with a true
        /// result; CommandTimeout is not edited here.
        /// </summary>
        private void Save()
        {
            _importSettings.SearchQuery = ViewModel.SearchQuery;
            _importSettings.RecordFilePath = ViewModel.RecordFilePath;
            _importSettings.RecordUpdateStatement = ViewModel.RecordUpdateStatement;
            View.DialogResult = true;
        }

        private void Cancel()
        {
            View.DialogResult = false;
        }
    }
}
