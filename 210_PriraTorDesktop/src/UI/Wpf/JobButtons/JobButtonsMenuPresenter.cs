/*
 * Presents the job buttons menu page. Load reads the menu page from JobButtonsManager, builds the
 * colour picker list with a None entry first, selects the stored background colour and rebuilds
 * the columns of page buttons. A page button click raises PageSelected with that button's number
 * and the current edit mode, and a change of selected colour raises BackgroundColourChanged.
 * SaveChanges writes the selected colour back through UpdateMenuPage, and CancelChanges reloads
 * from the manager to drop the choice.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PriraTor.Desktop.JobButtons;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
	internal class JobButtonsMenuPresenter : PresenterBaseDeprecated<JobButtonsMenuViewModel, System.Windows.Controls.UserControl>, IJobButtonsPagePresenter
	{
		#region Constants
		private const string DEFAULT_BUTTON_COLOUR = "#DEDEDE";
		#endregion

		#region Member Variables
		private readonly ILogger _logger;
		private readonly JobButtonsManager _jobButtonsManager;
		/// <summary>
		/// Set during Load so the SelectedColour change it makes does not raise
		/// BackgroundColourChanged; Load raises that event once itself.
		/// </summary>
		private bool _isLoading;
		#endregion

		#region Events
		public event EventHandler<JobButtonsPageSelectedEventArgs> PageSelected;

		public event EventHandler<JobButtonsPageColourChangedEventArgs> BackgroundColourChanged;
		#endregion

		#region Properties
		/// <summary>
		/// Empty string when no colour is selected or the selected item has no Colour.
		/// </summary>
		public string BackgroundColour => ViewModel.SelectedColour?.Colour ?? string.Empty;

		public bool IsInEditMode => ViewModel.EditMode;
		#endregion

		#region Construction/Destruction
		internal JobButtonsMenuPresenter(JobButtonsManager job_buttons_manager, ILogger logger)
		{
			_jobButtonsManager = job_buttons_manager ?? throw new ArgumentNullException(nameof(job_buttons_manager));
			_logger = logger;
			ViewModel = new JobButtonsMenuViewModel
			{
				Title = "Job Buttons Menu"
			};

			AttachViewModelEvents();
		}
		#endregion

		public void Load()
		{
			_isLoading = true;
			try
			{
				var menu_page = _jobButtonsManager.GetMenuPage();

				var colours = new System.Collections.Generic.List<ColourItemViewModel>
				{
					ColourItemViewModel.None
				};
				colours.AddRange(_jobButtonsManager.ColourPickerColours.Select(c => new ColourItemViewModel(c, c)));
				ViewModel.ColourPickerColours = colours;
				// Matches the stored colour against each item's Value; an unknown or missing
				// stored value selects None.
				ViewModel.SelectedColour = colours.FirstOrDefault(i => i.Value == menu_page.BackgroundColour) ?? ColourItemViewModel.None;

				NotifyBackgroundColourChanged();

				RefreshButtons(menu_page);
			}
			finally
			{
				_isLoading = false;
			}
		}

		/// <summary>
		/// Rebuilds only the buttons from a fresh menu page and leaves the colour picker untouched.
		/// </summary>
		public void RefreshButtons()
		{
			RefreshButtons(_jobButtonsManager.GetMenuPage());
		}

		/// <summary>
		/// Discards all existing columns and buttons and builds new view models, so every refresh
		/// replaces each item and command. Disabled buttons get no text and the default colour.
		/// </summary>
		private void RefreshButtons(JobButtonsMenu menu_page)
		{
			ViewModel.Columns.Clear();
			ViewModel.ColumnCount = menu_page.Columns.Count;
			foreach (var menu_column in menu_page.Columns)
			{
				var column = new JobButtonsMenuColumnViewModel();
				column.ButtonCount = menu_column.Buttons.Count;

				foreach (var menu_button in menu_column.Buttons)
				{
					var button = new JobButtonsMenuButtonViewModel();
					button.Number = menu_button.ButtonNumber;
					button.Enabled = menu_button.Enabled;
					if (menu_button.Enabled)
					{
						button.Text = menu_button.Title;
						button.Colour = ColourOrDefault(menu_button.Colour);
					}
					else
					{
						button.Text = string.Empty;
						button.Colour = ColourOrDefault(null);
					}

					button.Click = new DelegateCommand<JobButtonsMenuButtonViewModel>(MenuButtonClick);

					column.Buttons.Add(button);
				}

				ViewModel.Columns.Add(column);
			}
		}

		/// <summary>
		/// The button number is passed on as the page number.
		/// </summary>
		public void MenuButtonClick(JobButtonsMenuButtonViewModel menu_button)
		{
			_logger.LogInformation($"{nameof(JobButtonsMenuPresenter)}: User clicked button #{menu_button.Number}");
			PageSelected?.Invoke(this, new JobButtonsPageSelectedEventArgs(menu_button.Number, IsInEditMode));
		}

		private static string ColourOrDefault(string colour_value)
		{
			if (string.IsNullOrEmpty(colour_value))
			{
				return DEFAULT_BUTTON_COLOUR;
			}
			return colour_value;
		}

		public void BeginEdit()
		{
			ViewModel.EditMode = true;
		}

		/// <summary>
		/// Load always sets SelectedColour, so Value comes from the entry chosen in the picker,
		/// including None.
		/// </summary>
		public void SaveChanges()
		{
			ViewModel.EditMode = false;

			var menu_page = _jobButtonsManager.GetMenuPage();
			menu_page.BackgroundColour = ViewModel.SelectedColour.Value;
			_jobButtonsManager.UpdateMenuPage(menu_page);
		}

		public void CancelChanges()
		{
			ViewModel.EditMode = false;
			Load();
		}

		/// <summary>
		/// Outside Load, picking a colour notifies listeners at once, so the page background
		/// updates before SaveChanges.
		/// </summary>
		protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnViewModelPropertyChanged(sender, e);

			if (!_isLoading && e.PropertyName == nameof(JobButtonsMenuViewModel.SelectedColour))
			{
				NotifyBackgroundColourChanged();
			}
		}

		private void NotifyBackgroundColourChanged()
		{
			BackgroundColourChanged?.Invoke(this, new JobButtonsPageColourChangedEventArgs(BackgroundColour));
		}
	}

	/// <summary>
	/// Carries the page to open and whether the menu was in edit mode when the button was clicked.
	/// </summary>
	internal class JobButtonsPageSelectedEventArgs : EventArgs
	{
		public int PageNumber
		{
			get;
		}

		public bool IsEditMode
		{
			get;
		}

		public JobButtonsPageSelectedEventArgs(int page_number, bool is_edit_mode)
		{
			PageNumber = page_number;
			IsEditMode = is_edit_mode;
		}
	}
}
