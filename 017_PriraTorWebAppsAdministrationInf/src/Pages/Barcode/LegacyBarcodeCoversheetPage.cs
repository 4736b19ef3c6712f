/*
 * Adapts a stored BCGPage to IBarcodeCoversheetPage. It maps the stored enums to the app's enums
 * and passes every other value straight through. Each property reads Page on every access, so a
 * change to the wrapped page shows at once.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Pages.Barcode;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Barcode
{
    /// <summary>
    /// Presents a stored barcode coversheet page (BCG) as the coversheet page the app reads.
    /// </summary>
    public class LegacyBarcodeCoversheetPage : LegacyPage<BCGPage>, IBarcodeCoversheetPage
    {
        public LegacyBarcodeCoversheetPage(BCGPage page) : base(page)
        {
        }

        public IEnumerable<Field> Fields => Page.Fields;
        public int ColumnCount => Page.ColumnCount;

        /// <summary>
        /// Only EmailAddress and UserName map to a source. Any other stored value, including an
        /// unknown one, gives None.
        /// </summary>
        public GeneratedBySource GeneratedBy => Page.GeneratedByField switch
        {
            GeneratedBySources.EmailAddress => GeneratedBySource.Email,
            GeneratedBySources.UserName => GeneratedBySource.Username,
            _ => GeneratedBySource.None
        };

        /// <summary>
        /// Only PDF yields Pdf; every other stored format becomes WebPage.
        /// </summary>
        public OutputFormat OutputFormat => Page.OutputFormat == BCGOutputFormat.PDF ? OutputFormat.Pdf : OutputFormat.WebPage;
        /// <summary>
        /// Only Value yields Value; every other stored format becomes KeyValuePair.
        /// </summary>
        public DataFormat DataFormat => Page.DataFormat == BCGDataFormat.Value ? DataFormat.Value : DataFormat.KeyValuePair;
        public string BarcodeType => Page.BarcodeType;
        public int BarcodeColumns => Page.BarcodeColumns;
        public int BarcodeDpi => Page.BarcodeDpi;
        public bool RequiresAuthentication => Page.RequiresAuthentication;
        public bool AutomaticallyPrint => Page.AutomaticallyPrint;
        /// <summary>
        /// Reads CoversheetTitle, so the stored and exposed names differ.
        /// </summary>
        public string Title => Page.CoversheetTitle;
        public string GenerateButtonText => Page.GenerateButtonText;
        public string BarcodeDataLabel => Page.BarcodeDataLabel;
        public string FooterText => Page.FooterText;
    }
}
