/*
 * Keeps the job-button menu's labels readable as the view changes size. On load and on every
 * render-size change, the view first recomputes its own margin. It then gives every button one
 * shared font size: the smallest of the per-button maximums, so that each label fits. Each maximum
 * comes from JobButtonsScaler, using the button's inner area (its actual size minus padding).
 * Buttons with no text or no room are skipped. The view model next to the view holds the menu's
 * bindable state and re-raises a change on Columns whenever that collection changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PriraTor.UI.Wpf.Framework.Extensions;
using ObservableObject = PriraTor.UI.Wpf.Framework.ObservableObject;
using Size = System.Windows.Size;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{
    /// <summary>
    /// Interaction logic for JobButtonsMenuView.xaml
    /// </summary>
    internal partial class JobButtonsMenuView
    {
        public JobButtonsMenuView()
        {
            InitializeComponent();
            AddHandler(LoadedEvent, new RoutedEventHandler(OnLoaded));
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            UpdateMargin();
            RefreshMenuButtonFontSizes();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo size_info)
        {
            base.OnRenderSizeChanged(size_info);
            UpdateMargin();  
            RefreshMenuButtonFontSizes();
        }

        private void RefreshMenuButtonFontSizes()
        {
            // Size changes can arrive before Loaded, when the buttons may not be generated yet;
            // the Loaded handler repeats the work once the view is in place.
            if(!IsLoaded)
            {
                return;
            }

            var buttons = ButtonsItemsControl.FindChildrenOfType<System.Windows.Controls.Button>();
            var maximums = buttons
                .Select(menu_button => CalculateDesiredFontSize(menu_button))
                .Where(font_size => !double.IsNaN(font_size))
                .ToList();

            // If every button gave NaN (empty text or no inner room), the font sizes are left as
            // they are.
            if(maximums.Any())
            {
                // Taking the minimum makes the tightest label decide the size, e.g. maximums 14,
                // 11 and 18 give every button 11.
                var new_font_size = maximums.Min();

                buttons.ForEach(menu_button => menu_button.FontSize = new_font_size);
            }

        }

        /// <summary>
        /// calculates the maximum font size that the menu button's text can be displayed at without being clipped
        /// </summary>
        /// <param name="menu_button"></param>
        /// <returns>Double.NaN if the result could not be calculated</returns>
        private static double CalculateDesiredFontSize(System.Windows.Controls.Button menu_button)
        {
            var result = double.NaN;
            // The label is the element named NameTextBlock, looked up through the button.
            var text_block = (System.Windows.Controls.TextBlock) menu_button.FindName("NameTextBlock");
            // Inner area, e.g. a 100x40 button with padding 5 on each side gives 90x30.
            var menu_button_size = new Size
                {
                    Height = (menu_button.ActualHeight - (menu_button.Padding.Top + menu_button.Padding.Bottom)),
                    Width = (menu_button.ActualWidth - (menu_button.Padding.Left + menu_button.Padding.Right)),
                };

            // Empty text or a non-positive inner area returns NaN, which the caller filters out.
            if(!String.IsNullOrEmpty(text_block.Text) && (menu_button_size.Height > 0) && (menu_button_size.Width > 0))
            {
                result = JobButtonsScaler.CalculateDesiredFontSize(text_block, menu_button.ActualHeight, menu_button_size);
            }

            return result;
        }

        private void UpdateMargin()
        {
            if (ActualHeight > 0)
            {
                // The current margin is passed in so the scaler can build the new one from it;
                // this is skipped while the view has no height.
                Margin = JobButtonsScaler.CalculateButtonMargin(ActualHeight, Margin);
            }
        }
    }

    internal class JobButtonsMenuViewModel : ObservableObject
    {
        private string _title = string.Empty;
        private bool _editMode;
        private ColourItemViewModel _selectedColour = ColourItemViewModel.None;
        private List<ColourItemViewModel> _colourPickerColours = new List<ColourItemViewModel>();
        private int _columnCount;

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

        public System.Collections.ObjectModel.ObservableCollection<JobButtonsMenuColumnViewModel> Columns { get; }

        public JobButtonsMenuViewModel()
        {
            Columns = new();
            // Any add, remove or replace in Columns also raises a change for the Columns property
            // itself, through the handler below.
            Columns.CollectionChanged += MenuButtons_CollectionChanged;
        }

        private void MenuButtons_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(Columns));
        }
    }
}
