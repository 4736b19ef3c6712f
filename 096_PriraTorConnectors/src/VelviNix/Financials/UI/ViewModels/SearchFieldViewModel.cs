/*
 * Holds one search criterion for a search window: a label, an operator, an input type, the entered
 * value and optional list items. Each value is stored through ObservableObject's setters.
 */
using System.Collections.Generic;
using System.Windows;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.VelviNix.Financials.UI.ViewModels
{
	public class SearchFieldViewModel : ObservableObject
	{
		private string _name;
		private string _operator;
		private SearchFieldInputTypes _inputType;
		private string _value;
		private IReadOnlyList<string> _listItems;

		public string Name
		{
			get => this._name;
			set => SetProperty(ref _name, value, nameof(Name));
		}

		public string Operator
		{
			get => this._operator;
			set => SetProperty(ref _operator, value, nameof(Operator));
		}

		public SearchFieldInputTypes InputType
		{
			get => _inputType;
			set => SetValueProperty(ref _inputType, value);
		}

		/// <summary>
		/// The presenters seed this from their default options and read it back when a search runs.
		/// </summary>
		public string Value
		{
			get => this._value;
			set => SetProperty(ref _value, value, nameof(Value));
		}

		public IReadOnlyList<string> ListItems
		{
			get => this._listItems;
			set => SetProperty(ref _listItems, value);
		}
	}
}
