using System.Windows;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks {
  /// <summary>
  /// Interaction logic for ChooseRecordLinksView.xaml
  /// </summary>
  public partial class ChooseRecordLinksView : Window {

    /// <summary>
    /// Window for choosing record links; its presenter supplies the view model.
    /// </summary>
    public ChooseRecordLinksView() {
      InitializeComponent();
    }

  }
}
