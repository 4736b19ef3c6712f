/*
 * Code-behind for the file log user control; the constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace PriraTor.Desktop.Logging.UI.Logger
{
   /// <summary>
   /// Interaction logic for FileLogView.xaml
   /// </summary>
   internal partial class FileLogView : UserControl
   {
      public FileLogView()
      {
         InitializeComponent();
      }
   }
}
