/*
 * Keeps the mode selector's buttons, one per root item, in step with the current browse mode.
 * Picking a button sets BrowseMode, which refreshes the buttons' Active flags and publishes
 * ModeChanged. A deep navigation sets the mode through the backing field instead, which updates
 * the buttons without publishing ModeChanged.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters
{
	internal class ModeSelectorPresenter : Presenter
	{
		public ModeSelectorViewModel VM { get; }

		public ModeSelectorPresenter(PresenterEvents event_manager) : base(event_manager)
		{
			VM = new ModeSelectorViewModel
			{
				Buttons = new List<ModeSelectorButton>()
			};
			VM.PropertyChanged += VM_PropertyChanged;
			PresenterEvents.ViewerNavigateDeep.Subscribe(ViewerNavigateDeepHandler);
		}

		public void BuildModesFromRootItems(IList<IViewerItem> modes)
		{
			// Each button's command captures its own root item x, so clicking it sets that root as
			// the browse mode.
			VM.Buttons = modes.Select(x => new ModeSelectorButton(x)
			{
				BrowseModeSetCommand = new DelegateCommand(() =>
				{
					VM.BrowseMode = x;
				})
			}).ToList();
		}

		private void VM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ModeSelectorViewModel.BrowseMode):
					UpdateModeButtons();
					PresenterEvents.ModeChanged.PublishAsync(VM.BrowseMode);
					break;
			}
		}

		public void ViewerNavigateDeepHandler(List<IViewerItem> items)
		{
			VM._browseMode = items.First(); // _browseMode deliberately to avoid event PropertyChanged being hit
			UpdateModeButtons();
		}

		private void UpdateModeButtons()
		{
			foreach (var button in VM.Buttons)
			{
				// Matching uses container type and id rather than the reference, so a navigated
				// item equal to a root in both fields lights that root's button.
				button.Active = (VM.BrowseMode.ContainerType == button.BrowseMode.ContainerType &&
					VM.BrowseMode.Id == button.BrowseMode.Id);
			}
		}
	}
}
