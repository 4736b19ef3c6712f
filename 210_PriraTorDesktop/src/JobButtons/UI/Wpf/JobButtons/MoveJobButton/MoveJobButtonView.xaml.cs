using System.Windows;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons.MoveJobButton
{
    /// <summary>
    /// Interaction logic for the move job button dialog.
    /// </summary>
    internal partial class MoveJobButtonView : Window
    {
        /// <inheritdoc cref="MoveJobButtonView"/>
        public MoveJobButtonView()
        {
            // Everything in the dialog comes from bindings to MoveJobButtonViewModel; this class
            // holds no logic.
            InitializeComponent();
        }
    }
}
