/*
 * Loads the icon resources and freezes every image, which makes them read-only and shareable
 * across threads.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI
{
    public partial class OutlookIcons : ResourceDictionary
    {
        public OutlookIcons()
        {
            InitializeComponent();

            // Cast throws if any resource value is not an ImageSource.
            foreach (var icon in Values.Cast<ImageSource>())
            {
                icon.Freeze();
            }
        }
    }
}
