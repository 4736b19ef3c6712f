/*
 * Holds the bindable state of one search-and-redact profile. Each settable property raises a
 * change notification only when its value differs. The presenter assigns the colour, page and
 * connector-action lists, shared across profiles. The connector ids are read from the selected
 * action instead of being stored separately.
 */
using System.Collections.ObjectModel;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact
{
	internal class SearchAndRedactProfileViewModel : ObservableObject
	{
		private IEnumerable<SearchAndRedactColourItem> _availableColours = Array.Empty<SearchAndRedactColourItem>();
		private IEnumerable<SearchAndRedactPageItem> _availablePages = Array.Empty<SearchAndRedactPageItem>();

		/// <summary>
		/// Stays null until the presenter assigns its shared list.
		/// </summary>
		private ObservableCollection<ConnectorActionItem> _connectorActions;

		private string _name = string.Empty;
		private RedactPages _pages = RedactPages.Current;
		private RedactColour _colour = RedactColour.Red;
		private string _pattern = string.Empty;

		private bool _isRegex;
		private string _reasonCode = string.Empty;

		/// <summary>
		/// Starts at the enum's default value until the presenter stamps or copies a trigger.
		/// </summary>
		private RedactTriggers _trigger;


		private ConnectorActionItem _selectConnectorAction;
		private ConnectorSettings _connectorSettings = new();

		public IEnumerable<SearchAndRedactColourItem> AvailableColours
		{
			get => _availableColours;
			set => SetProperty(ref _availableColours, value);
		}

		public IEnumerable<SearchAndRedactPageItem> AvailablePages
		{
			get => _availablePages;
			set => SetProperty(ref _availablePages, value);
		}

		public ObservableCollection<ConnectorActionItem> ConnectorActions
		{
			get => _connectorActions;
			set => SetProperty(ref _connectorActions, value);
		}

		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		public RedactPages Pages
		{
			get => _pages;
			set => SetValueProperty(ref _pages, value);
		}

		public RedactColour Colour
		{
			get => _colour;
			set => SetValueProperty(ref _colour, value);
		}

		public string Pattern
		{
			get => _pattern;
			set => SetProperty(ref _pattern, value);
		}

		public bool IsRegex
		{
			get => _isRegex;
			set => SetValueProperty(ref _isRegex, value);
		}

		public string ReasonCode
		{
			get => _reasonCode;
			set => SetProperty(ref _reasonCode, value);
		}

		public RedactTriggers Trigger
		{
			get => _trigger;
			set => SetValueProperty(ref _trigger, value);
		}

		public ConnectorActionItem SelectedConnectorAction
		{
			get => _selectConnectorAction;
			set
			{
				// Compares by reference, so a different item with the same ids still counts as a
				// change.
				if (value != _selectConnectorAction)
				{
					_selectConnectorAction = value;
					NotifyPropertyChanged(nameof(SelectedConnectorAction));
				}
			}
		}

		/// <summary>
		/// Returns an empty string when no action is selected or the selected item has a null id,
		/// as the "(none)" item does; it does not raise its own change notification.
		/// </summary>
		public string ConnectorId => _selectConnectorAction?.ConnectorId ?? string.Empty;

		public string ConnectorActionId => _selectConnectorAction?.ActionId ?? string.Empty;

		public ConnectorSettings ConnectorSettings
		{
			get => _connectorSettings;
			set => SetProperty(ref _connectorSettings, value);
		}
	}
}
