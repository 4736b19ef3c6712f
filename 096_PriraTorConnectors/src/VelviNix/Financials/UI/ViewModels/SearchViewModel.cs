/*
 * Holds the state a search window binds to: busy and error flags, status text, the selected item,
 * search fields, result columns and the current results. It also carries four commands that are
 * assigned from outside. Adding or removing search fields or result columns raises a change notice
 * for the property that owns that collection.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.VelviNix.Financials.UI.ViewModels
{
	public class SearchViewModel<TSearchResult>
		: ObservableObject, ISearchViewModel
	{
		private bool _isBusy;
		private object _selectedItem;
		private bool _hasError;
		private string _statusMessage;
		private ICollection _searchResults;	

		public bool IsBusy
		{
			get => _isBusy;
			set => SetValueProperty(ref _isBusy, value);
		}

		public object selectedItem
		{
			get => _selectedItem;
			set => SetProperty(ref _selectedItem, value);
		}

		public bool HasError
		{
			get => _hasError;
			set => SetValueProperty(ref _hasError, value);
		}

		public string StatusMessage
		{
			get => _statusMessage;
			set => SetProperty(ref _statusMessage, value);
		}

		public ObservableCollection<SearchFieldViewModel> SearchFields { get; }

		public ObservableCollection<SearchResultColumnViewModel> SearchResultColumns { get; }

		/// <summary>
		/// The results are replaced as a whole through this setter, not edited in place.
		/// </summary>
		public ICollection SearchResults
		{
			get => _searchResults;
			set => SetProperty(ref _searchResults, value);		
		}

		public IDelegateCommand Reset { get;set; }

		public IDelegateCommand Search { get; set; }

		public IDelegateCommand Select { get; set; }

		public IDelegateCommand Cancel { get; set; }

		/// <summary>
		/// Both collections are created here once, and their get-only properties never change them.
		/// The handlers subscribed here call NotifyPropertyChanged with the property's own name on
		/// every change, so bindings on SearchFields or SearchResultColumns themselves also see
		/// adds and removes.
		/// </summary>
		public SearchViewModel()
		{
			this.SearchFields = new ObservableCollection<SearchFieldViewModel>();
			this.SearchFields.CollectionChanged += SearchFields_CollectionChanged;
			this.SearchResultColumns = new ObservableCollection<SearchResultColumnViewModel>();
			this.SearchResultColumns.CollectionChanged += SearchResultColumns_CollectionChanged;
		}

		private void SearchFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.NotifyPropertyChanged(nameof(SearchFields));
		}

		private void SearchResultColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.NotifyPropertyChanged(nameof(SearchResultColumns));
		}
	}
}
