/*
 * Bindable state for the object search dialog: its title, busy flag, result limit, multi-select
 * mode, object type choice, two criteria rows and the result grid. It also carries the six dialog
 * commands and each result row's data. Properties marked required must be given in the object
 * initializer, and the commands are init-only, so they are fixed once the view model is built.
 */
using System.Collections.ObjectModel;

using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects
{
	internal sealed class SearchObjectsViewModel : ObservableObject
	{
		private string _title;
		public required string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		private bool _isBusy;
		public required bool IsBusy
		{
			get => _isBusy;
			set => SetValueProperty(ref _isBusy, value);
		}

		/// <summary>
		/// The 200 default is always overwritten, because MaxResults is required and so has to be
		/// set when the view model is created.
		/// </summary>
		private int _maxResults = 200;
		public required int MaxResults
		{
			get => _maxResults;
			set => SetValueProperty(ref _maxResults, value);
		}

		private bool _allowMultiSelect;
		public required bool AllowMultiSelect
		{
			get => _allowMultiSelect;
			set => SetValueProperty(ref _allowMultiSelect, value);
		}

		/// <summary>
		/// Starts as an empty list, so bindings see no object types rather than null until the list
		/// is assigned.
		/// </summary>
		private IReadOnlyList<ObjectTypeViewModel> _objectTypes = [ ];
		public IReadOnlyList<ObjectTypeViewModel> ObjectTypes
		{
			get => _objectTypes;
			set => SetProperty(ref _objectTypes, value);
		}

		private ObjectTypeViewModel _selectedObjectType;
		public ObjectTypeViewModel SelectedObjectType
		{
			get => _selectedObjectType;
			set => SetProperty(ref _selectedObjectType, value);
		}

		private SearchCriteriaRowViewModel _searchCriteriaRow1;
		public required SearchCriteriaRowViewModel SearchCriteriaRow1
		{
			get => _searchCriteriaRow1;
			set => SetProperty(ref _searchCriteriaRow1, value);
		}

		private SearchCriteriaRowViewModel _searchCriteriaRow2;
		public required SearchCriteriaRowViewModel SearchCriteriaRow2
		{
			get => _searchCriteriaRow2;
			set => SetProperty(ref _searchCriteriaRow2, value);
		}

		/// <summary>
		/// An ObservableCollection, so rows added or removed in place show up in the grid without
		/// replacing the property.
		/// </summary>
		private ObservableCollection<SearchResultViewModel> _searchResults = [ ];
		public ObservableCollection<SearchResultViewModel> SearchResults
		{
			get => _searchResults;
			set => SetProperty(ref _searchResults, value);
		}

		private IReadOnlyList<SearchResultViewModel> _selectedItems;
		/// <summary>
		/// Starts null here; SearchObjectsView replaces it with a new array on each grid selection
		/// change.
		/// </summary>
		public IReadOnlyList<SearchResultViewModel> SelectedItems
		{
			get => _selectedItems;
			set => SetProperty(ref _selectedItems, value);
		}

		public required IDelegateCommand Cancel { get; init; }
		public required IDelegateCommand Refresh { get; init; }
		public required IDelegateCommand ResetSearchCriteria { get; init; }
		public required IDelegateCommand Search { get; init; }
		public required IDelegateCommand Select { get; init; }
		public required IDelegateCommand ViewDocument { get; init; }
	}

	/// <summary>
	/// One result row, holding the returned reference together with its name, id and parent
	/// details. It raises no change notifications, so its values are fixed once created.
	/// </summary>
	internal sealed class SearchResultViewModel
	{
		public required ResponseRef Result { get; init; }

		public required string Name { get; init; }

		public required string Id { get; init; }

		public required string ParentName { get; init; }

		public required string ParentId { get; init; }

		/// <summary>
		/// Unlike the row's data, the per-row commands have setters, so they can be assigned after
		/// the row is created.
		/// </summary>
		public IDelegateCommand SelectItem { get; set; }

		public IDelegateCommand ViewDocument { get; set; }
	}
}
