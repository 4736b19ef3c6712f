/*
 * Page model for custom barcodes; the constructor sets the page kind and starts the barcode type
 * list empty, so the list is non-null on a new page.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode
{
    public class CBGPage : AppPage
    {
        /// <summary>
        /// Get-only, so only the constructor can assign it.
        /// </summary>
        public IEnumerable<AvailableFieldModel> AvailableFields { get; }
        public List<string> SupportedBarcodeTypes { get; set; }

        public CBGPage()
        {
            AvailableFields = Enumerable.Empty<AvailableFieldModel>();
            SupportedBarcodeTypes = new List<string>();
            PageType = PageType.CBG;
        }
    }
}
