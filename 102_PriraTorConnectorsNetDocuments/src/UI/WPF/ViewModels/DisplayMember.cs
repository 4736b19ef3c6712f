namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
using PriraTor.UI.Wpf.Framework;
using System.Windows.Forms;

    /// <summary>
    /// Provides display members.
    /// </summary>
    public class DisplayMember : ObservableObject
    {
        /// <summary>
        /// Uses the Windows Forms SortOrder enum; its default value is None.
        /// </summary>
        private SortOrder _sortOrder;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayMember"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="caption">The caption.</param>
        public DisplayMember(string name, string caption)
        {
            // Name identifies the column for matching SortField in form settings, and Caption is
            // the header text.
            Name = name;
            Caption = caption;
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>
        /// The caption.
        /// </value>
        public string Caption { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the sort order.
        /// </summary>
        /// <value>
        /// The sort order.
        /// </value>
        public SortOrder SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                // Notifies only on a real change, so reassigning the same order raises no event.
                if (value != _sortOrder)
                {
                    _sortOrder = value;
                    NotifyPropertyChanged();
                }
            }
        }

    }
}
