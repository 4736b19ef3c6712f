/*
 * Wraps a CBGPage as an ICustomBarcodePage on top of LegacyPage.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Pages.Barcode;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.CustomBarcode
{
    public class LegacyCustomBarcodePage : LegacyPage<CBGPage>, ICustomBarcodePage
    {
        public LegacyCustomBarcodePage(CBGPage page) : base(page)
        {
        }

        /// <summary>
        /// Hands back the page's SupportedBarcodeTypes through the base Page property, with no
        /// filtering or copying.
        /// </summary>
        public IEnumerable<string> SupportedBarcodes => Page.SupportedBarcodeTypes;
    }
}
