/*
 * Owns the navigation bar view model. Back, forward and refresh commands publish navigation
 * events, and the sort and display menus hold one option per enum value. Changes to the view model
 * are republished: a new sort or display option goes out as ViewerSort or ViewerDisplay. This
 * presenter also subscribes to those events to mark the matching option Active. Back and forward
 * permission comes from the BreadCrumbs events, is stored in the view model, and, through
 * PropertyChanged, raises CanExecuteChanged so the bound buttons re-query it.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters
{
	internal class NavigationBarPresenter : Presenter
	{
		public NavigationBarViewModel VM { get; }

		public NavigationBarPresenter(PresenterEvents event_manager) : base(event_manager)
		{
			VM = new NavigationBarViewModel
			{
				ForwardCommand = new DelegateCommand(ForwardCommand, ForwardPermitted),
				BackCommand = new DelegateCommand(BackCommand, BackPermitted),
				RefreshCommand = new DelegateCommand(RefreshCommand),
				SortSelectCommand = new DelegateCommand(SortSelectCommand),
				DisplaySelectCommand = new DelegateCommand(DisplaySelectCommand),
				SortOptions = Enum.GetValues(typeof(SortTypes)).Cast<SortTypes>().Select(x => 
				new ViewerOptionSort(x)
				{
					SetOptionCommand = new DelegateCommand(() =>
					{
						VM.CurrentSortOption = x;
					})
				}).ToList(),
				DisplayOptions = Enum.GetValues(typeof(DisplayTypes)).Cast<DisplayTypes>().Select(x => 
				new ViewerOptionDisplay(x)
				{
					SetOptionCommand = new DelegateCommand(() =>
					{
						VM.CurrentDisplayOption = x;
					})
				}).ToList()
			};

			PresenterEvents.ViewerDisplay.Subscribe(DisplayOptionHandler);
			PresenterEvents.ViewerSort.Subscribe(SortOptionHandler);
			PresenterEvents.BreadCrumbsBackPermitted.Subscribe(UpdateBackPermitted);
			PresenterEvents.BreadCrumbsForwardPermitted.Subscribe(UpdateForwardPermitted);

			// Attached after the initializer, so building the initial options publishes nothing.
			// Later changes to these properties are republished by the handler.
			VM.PropertyChanged += VM_PropertyChanged;
		}

		private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(NavigationBarViewModel.CurrentSortOption):
					PresenterEvents.ViewerSort.PublishAsync(VM.CurrentSortOption);
					break;
				case nameof(NavigationBarViewModel.CurrentDisplayOption):
					PresenterEvents.ViewerDisplay.PublishAsync(VM.CurrentDisplayOption);
					break;
				case nameof(NavigationBarViewModel.NavigateBackPermitted):
					(VM.BackCommand as DelegateCommand)?.RaiseCanExecuteChanged(); break;
				case nameof(NavigationBarViewModel.NavigateForwardPermitted):
					(VM.ForwardCommand as DelegateCommand)?.RaiseCanExecuteChanged(); break;
			}
		}

		public void DisplayOptionHandler(DisplayTypes type)
		{
			foreach(var option in VM.DisplayOptions)
			{
				// Exactly the option whose Type equals the published value ends up Active; all
				// others are reset.
				option.Active = (type == option.Type);
			}
		}

		public void SortOptionHandler(SortTypes type)
		{
			foreach (var option in VM.SortOptions)
			{
				option.Active = (type == option.Type);
			}
		}

		public void UpdateBackPermitted(bool permitted)
		{
			VM.NavigateBackPermitted = permitted;
		}

		public void BackCommand()
		{
			PresenterEvents.NavigateBack.PublishAsync(null);
		}

		public bool BackPermitted()
		{
			return VM.NavigateBackPermitted;
		}

		public void UpdateForwardPermitted(bool permitted)
		{
			VM.NavigateForwardPermitted = permitted;
		}

		public void ForwardCommand()
		{
			PresenterEvents.NavigateForward.PublishAsync(null);
		}

		public bool ForwardPermitted()
		{
			return VM.NavigateForwardPermitted;
		}

		public void RefreshCommand()
		{
			PresenterEvents.NavigateRefresh.PublishAsync(null);
		}

		public void SortSelectCommand()
		{
			// Opens the sort menu by setting a view model flag, which the view binds to.
			VM.SortContextMenuOpen = true;
		}

		public void DisplaySelectCommand()
		{
			VM.DisplayContextMenuOpen = true;
		}
	}
}
