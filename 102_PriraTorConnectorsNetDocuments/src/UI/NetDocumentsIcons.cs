/*
 * Loads the icon resources, then freezes every value as an ImageSource so each image becomes
 * read-only and usable from any thread.
 */
using System.Linq;
using System.Windows.Media;

namespace PriraTor.Connectors.NetDocuments.UI
{
    /// <summary>
    /// Interaction logic for NetDocumentsIcons.xaml
    /// </summary>
    public partial class NetDocumentsIcons
    {
        public NetDocumentsIcons()
        {
            InitializeComponent();

            foreach (var image in this.Values.Cast<ImageSource>())
                image.Freeze();
        }
    }
}
