/*
 * Holds the bulk import editor's editable texts, search results and commands, and raises change
 * notifications through ObservableObject so the bound view updates.
 */
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Odbc.UI.ViewModels
{
    internal class BulkImportEditorViewModel :
        ObservableObject
    {
        /// <summary>
        /// Set by the presenter during a search; the presenter's commands read it in their
        /// CanExecute checks.
        /// </summary>
        private bool _isBusy;
        private string _searchQuery;
        private string _recordFilePath;
        private string _recordUpdateStatement;
        /// <summary>
        /// Replaced by a whole new list after each search rather than changed in place, so the
        /// setter's notification is what refreshes the view.
        /// </summary>
        private List<BulkImportSearchResult> _searchResults;
        /// <summary>
        /// Column names taken from the first returned record; empty when the search found nothing.
        /// </summary>
        private List<string> _searchResultFields;

        public bool IsBusy
        {
            get => _isBusy;
            set => SetValueProperty(ref _isBusy, value);
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set => SetProperty(ref _searchQuery, value);
        }

        public string RecordFilePath
        {
            get => _recordFilePath;
            set => SetProperty(ref _recordFilePath, value);
        }

        public string RecordUpdateStatement
        {
            get => _recordUpdateStatement;
            set => SetProperty(ref _recordUpdateStatement, value);
        }

        public List<BulkImportSearchResult> SearchResults
        {
            get => _searchResults;
            set => SetProperty(ref _searchResults, value);
        }

        public List<string> SearchResultFields
        {
            get => _searchResultFields;
            set => SetProperty(ref _searchResultFields, value);
        }

        // Bound Commands
        public IDelegateCommand Search { get; set; }

        public IDelegateCommand Save { get; set; }

        public IDelegateCommand Cancel { get; set; }
    }
}
