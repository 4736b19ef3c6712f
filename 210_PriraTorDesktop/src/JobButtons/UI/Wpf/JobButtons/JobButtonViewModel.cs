using System.Windows.Controls;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{
    /// <summary>
    /// View model for the <see cref="JobButtonView"/> user control.
    /// </summary>
    internal class JobButtonViewModel : ObservableObject
    {
        /// <summary>
        /// Backing field for the <see cref="Name"/>
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// Backing field for the <see cref="ShowDescription"/>
        /// </summary>
        private bool _showDescription = false;

        /// <summary>
        /// Backing field for the <see cref="Description"/>
        /// </summary>
        private string _description = string.Empty;

        /// <summary>
        /// Backing field for the <see cref="FontSize"/>
        /// </summary>
        private int _fontSize = 0;

        /// <summary>
        /// Backing field for the <see cref="Colour"/>
        /// </summary>
        private string _colour = string.Empty;

        /// <summary>
        /// Backing field for the <see cref="ButtonImage"/>
        /// </summary>
        private JobButtonImages _buttonImage;

        /// <summary>
        /// Backing field for the <see cref="IsFocused"/>
        /// </summary>
        private bool _isFocused = false;

        /// <summary>
        /// Backing field for the <see cref="ShowFileCount"/>
        /// </summary>
        private bool _showFileCount = false;

        /// <summary>
        /// Backing field for the <see cref="FileCount"/>
        /// </summary>
        private int _fileCount = 0;

        /// <inheritdoc cref="InEditMode"/>
        public bool _inEditMode = false;

        #region Bound to View

        /// <summary>
        /// The name of the job button.
        /// </summary>
        public string Name
        {
            // Never null by default; the view reads the bound Name through NameTextBlock.Text and
            // treats empty as "no size".
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets a value indicating whether to show the description or to show
        /// the name.
        /// </summary>
        public bool ShowDescription
        {
            get => _showDescription;
            // Value-type properties use SetValueProperty and reference-type ones use SetProperty;
            // keep that split when adding properties.
            set => SetValueProperty(ref _showDescription, value);
        }

        /// <summary>
        /// The description of the job button.
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// The fone size of the job button.
        /// </summary>
        public int FontSize
        {
            // Whole points only, while the view computes its shared FontSize as a double.
            get => _fontSize;
            set => SetValueProperty(ref _fontSize, value);
        }

        /// <summary>
        /// The background colour of the job button.
        /// </summary>
        public string Colour
        {
            get => _colour;
            set => SetProperty(ref _colour, value);
        }

        /// <summary>
        /// Gets the special image for this job button.
        /// </summary>
        public JobButtonImages ButtonImage
        {
            get => _buttonImage;
            set => SetValueProperty(ref _buttonImage, value);
        }

        /// <summary>
        /// Gets the boolen indicating whether the button is currently focused.
        /// </summary>
        public bool IsFocused
        {
            get => _isFocused;
            set => SetValueProperty(ref _isFocused, value);
        }

        /// <summary>
        /// Gets a valie indicating whether to display the file ocunt.
        /// </summary>
        public bool ShowFileCount
        {
            get => _showFileCount;
            set => SetValueProperty(ref _showFileCount, value);
        }

        /// <summary>
        /// The number of exported files in the temp folder.
        /// </summary>
        public int FileCount
        {
            // Shown only when ShowFileCount is true; starts at zero.
            get => _fileCount;
            set => SetValueProperty(ref _fileCount, value);
        }

        #endregion

        #region Allow changes

        /// <summary>
        /// Gets or sets a value indicating whether the job button is in edit mode.
        /// </summary>
        public bool InEditMode
        {
            // Backed by the public field _inEditMode, so writing the field directly skips the
            // change notification.
            get => _inEditMode;
            set => SetValueProperty(ref _inEditMode, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets or sets the command that is executed when the job button is clicked.
        /// </summary>
        public IDelegateCommand Click { get; set; } = default!;

        /// <summary>
        /// Gets or sets the command that is executed when the move button option is clicked.
        /// </summary>
        public IDelegateCommand MoveButton { get; set; } = default!;

        #endregion
    }
}
