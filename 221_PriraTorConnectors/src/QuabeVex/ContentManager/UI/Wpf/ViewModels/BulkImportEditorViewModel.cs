/*
 * Holds the bindable state of a bulk import editor window: its title, busy flag, query text,
 * editable lists of search variables and of fields to update after a successful or a failed
 * import, and the paging state of the current search. Each backing field is exposed through a
 * property whose setter goes through SetProperty or SetValueProperty from ObservableObject, so
 * bindings can be told of changes. The view model runs no search, paging or validation itself. The
 * commands and the combo box choice lists are plain settable properties, filled in by the code
 * that creates the view model.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Import;
using PriraTor.UI.Wpf.Framework;
using HP.HPTRIM.ServiceModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.QuabeVex.ContentManager.UI.Wpf.ViewModels
{
    internal class BulkImportEditorViewModel : ObservableObject
    {
        private string _title;
        private bool _isBusy;
        private string _query;
        private ObservableCollection<SearchVariableViewModel> _searchVariables;
        private ObservableCollection<UpdateFieldViewModel> _updateFieldsOnSuccess;
        private ObservableCollection<UpdateFieldViewModel> _updateFieldsOnError;
        private int _pageSize;
        private int _currentSearchPage;
        private int _currentSearchTotalPages;
        private ObservableCollection<Record> _currentSearcPageItems;
        private RecordsResponse _currentSearchPageResponse;
        private BulkImportQuery _currentSearchQuery;
        private int _currentSearchPageSize;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetValueProperty(ref _isBusy, value);
        }

        public string Query
        {
            get => _query;
            set => SetProperty(ref _query, value);
        }

        /// <summary>
        /// Choice list for a search variable's DataType. This auto-property raises no change
        /// notification, so replacing the list after the view has bound to it is not seen.
        /// </summary>
        public List<ComboBoxItem<VariableDataTypes>> VariableDataTypes { get; set; }

        public ObservableCollection<SearchVariableViewModel> SearchVariables
        {
            get => _searchVariables;
            set => SetProperty(ref _searchVariables, value);
        }

        /// <summary>
        /// Like VariableDataTypes, an auto-property without change notification, holding the
        /// choices for UpdateFieldViewModel.DataType.
        /// </summary>
        public List<ComboBoxItem<FieldDataTypes>> FieldDataTypes { get; set; }

        public ObservableCollection<UpdateFieldViewModel> UpdateFieldsOnSuccess
        {
            get => _updateFieldsOnSuccess;
            set => SetProperty(ref _updateFieldsOnSuccess, value);
        }

        public ObservableCollection<UpdateFieldViewModel> UpdateFieldsOnError
        {
            get => _updateFieldsOnError;
            set => SetProperty(ref _updateFieldsOnError, value);
        }


        public int PageSize
        {
            get => _pageSize;
            set => SetValueProperty(ref _pageSize, value);
        }

        /// <summary>
        /// CurrentSearchPage, CurrentSearchTotalPages, CurrentSearchPageItems,
        /// CurrentSearchPageResponse and CurrentSearchQuery are never derived from one another
        /// here, so they stay consistent only if the caller updates them together.
        /// </summary>
        public int CurrentSearchPage
        {
            get => _currentSearchPage;
            set => SetValueProperty(ref _currentSearchPage, value);
        }

        public int CurrentSearchTotalPages
        {
            get => _currentSearchTotalPages;
            set => SetValueProperty(ref _currentSearchTotalPages, value);
        }

        public ObservableCollection<Record> CurrentSearchPageItems
        {
            get => _currentSearcPageItems;
            set => SetProperty(ref _currentSearcPageItems, value);
        }

        public RecordsResponse CurrentSearchPageResponse
        {
            get => _currentSearchPageResponse;
            set => SetProperty(ref _currentSearchPageResponse, value);
        }

        public BulkImportQuery CurrentSearchQuery
        {
            get => _currentSearchQuery;
            set => SetProperty(ref _currentSearchQuery, value);
        }

        /// <summary>
        /// Separate from PageSize; nothing in this class copies one into the other.
        /// </summary>
        public int CurrentSearchPageSize
        {
            get => _currentSearchPageSize;
            set => SetValueProperty(ref _currentSearchPageSize, value);
        }

        /// <summary>
        /// These commands hold no logic in this class and stay null until the creating code assigns
        /// them.
        /// </summary>
        public IDelegateCommand Ok { get; set; }
        public IDelegateCommand Cancel { get; set; }
        public IDelegateCommand SelectTemplate { get; set; }
        public IDelegateCommand Search { get; set; }
        public IDelegateCommand FirstPage { get; set; }
        public IDelegateCommand PreviousPage { get; set; }
        public IDelegateCommand NextPage { get; set; }
        public IDelegateCommand LastPage { get; set; }
    }

    /// <summary>
    /// Immutable pair of a display name and a value, used for the VariableDataTypes and
    /// FieldDataTypes choice lists; both are fixed at construction.
    /// </summary>
    public class ComboBoxItem<TValue>
    {
        public string Name { get; }
        public TValue Value { get; }

        public ComboBoxItem(string name, TValue value)
        {
            Name = name;
            Value = value;
        }
    }

}
