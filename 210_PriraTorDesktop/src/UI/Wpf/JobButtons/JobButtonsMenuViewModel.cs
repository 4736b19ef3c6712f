/*
 * View models behind the menu. The page holds edit mode, title, colour picker state and an
 * observable list of columns. Each column holds an observable list of buttons, and each button
 * holds its number, caption, colour, enabled flag, focus flag and click command. Both collections
 * re-raise PropertyChanged for their own property whenever items are added, removed or cleared, so
 * bindings on Columns or Buttons re-evaluate after the presenter rebuilds them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
	internal class JobButtonsMenuViewModel : ObservableObject
	{
		#region Member Variables
		private bool _editMode;
		private string _title;
		private ColourItemViewModel _selectedColour;
		private List<ColourItemViewModel> _colourPickerColours;
		private int _columnCount;
		#endregion

		#region Properties
		public bool EditMode
		{
			get => _editMode;
			set => SetValueProperty(ref _editMode, value);
		}

		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public ColourItemViewModel SelectedColour
		{
			get => _selectedColour;
			set => SetProperty(ref _selectedColour, value);
		}

		public List<ColourItemViewModel> ColourPickerColours
		{
			get => _colourPickerColours;
			set => SetProperty(ref _colourPickerColours, value);
		}

		public int ColumnCount
		{
			get => _columnCount;
			set => SetValueProperty(ref _columnCount, value);
		}

		/// <summary>
		/// Created once in the constructor and never replaced, so the CollectionChanged hook stays
		/// attached.
		/// </summary>
		public ObservableCollection<JobButtonsMenuColumnViewModel> Columns { get; }
		#endregion

		#region Contruction/Destruction
		public JobButtonsMenuViewModel()
		{
			Columns = new ObservableCollection<JobButtonsMenuColumnViewModel>();
			Columns.CollectionChanged += MenuButtons_CollectionChanged;
		}
		#endregion

		#region Helpers

		private void MenuButtons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyPropertyChanged(nameof(Columns));
		}
		#endregion
	}

	internal class JobButtonsMenuColumnViewModel : ObservableObject
	{
		#region Member Variables
		private int _buttonCount;
		#endregion

		#region Properties
		public int ButtonCount
		{
			get => _buttonCount;
			set => SetValueProperty(ref _buttonCount, value);
		}

		public ObservableCollection<JobButtonsMenuButtonViewModel> Buttons { get; set; }
		#endregion

		#region Contruction/Destruction
		public JobButtonsMenuColumnViewModel()
		{
			Buttons = new ObservableCollection<JobButtonsMenuButtonViewModel>();
			Buttons.CollectionChanged += Buttons_CollectionChanged;
		}
		#endregion

		#region Helpers

		private void Buttons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyPropertyChanged(nameof(Buttons));
		}
		#endregion
	}

	internal class JobButtonsMenuButtonViewModel : ObservableObject
	{
		/// <summary>
		/// Backs Number; the presenter sends this number as the page number in PageSelected.
		/// </summary>
		private int _pageNumber;
		private string _text;
		private string _colour;
		private bool _enabled;
		private bool _isFocused;

		public int Number
		{
			get => _pageNumber;
			set => SetValueProperty(ref _pageNumber, value);
		}

		public string Text
		{
			get => _text;
			set => SetProperty(ref _text, value);
		}

		public string Colour
		{
			get => _colour;
			set => SetProperty(ref _colour, value);
		}

		public bool Enabled
		{
			get => _enabled;
			set => SetValueProperty(ref _enabled, value);
		}

		public bool IsFocused
		{
			get => _isFocused;
			set => SetValueProperty(ref _isFocused, value);
		}

		/// <summary>
		/// Set per button by the presenter to call MenuButtonClick.
		/// </summary>
		public IDelegateCommand Click { get; set; }
	}
}
