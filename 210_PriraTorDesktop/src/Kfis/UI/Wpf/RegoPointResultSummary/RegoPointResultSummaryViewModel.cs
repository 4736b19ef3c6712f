/*
 * Holds the summary window's bindable state: the title, one row per registration point, the
 * selected row and the OK command. Each setter goes through SetProperty, so the view and the
 * presenter can react when a value changes.
 */
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;

namespace PriraTor.Desktop.Kfis.UI.Wpf.RegoPointResultSummary
{
    internal class RegoPointResultSummaryViewModel : ObservableObject
    {
        private string _title = string.Empty;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private List<RegoPointResultViewModel> results = new List<RegoPointResultViewModel>();

        public List<RegoPointResultViewModel> Results
        {
            get { return results; }
            set { SetProperty(ref results, value); }
        }

        /// <summary>
        /// The presenter watches this property by name and generates the selected row's crop images
        /// on demand.
        /// </summary>
        private RegoPointResultViewModel? _selectedResult;
        public RegoPointResultViewModel? SelectedResult
        {
            get => _selectedResult;
            set => SetProperty(ref _selectedResult, value);
        }

        public IDelegateCommand OkCommand { get; set; }
    }
}
