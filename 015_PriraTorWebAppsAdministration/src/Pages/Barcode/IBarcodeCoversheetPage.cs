/*
 * Describes a barcode coversheet page: the fields it lays out in ColumnCount columns, what
 * identifies who generated it, its output and data formats, the barcode's type, column count and
 * DPI, whether it needs sign-in and prints automatically, and the texts it shows.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.Pages.Barcode
{
    public interface IBarcodeCoversheetPage : IPage
    {
        IEnumerable<Field> Fields { get; }

        int ColumnCount { get; }

        GeneratedBySource GeneratedBy { get; }

        OutputFormat OutputFormat { get; }

        DataFormat DataFormat { get; }

        string BarcodeType { get; }

        int BarcodeColumns { get; }

        int BarcodeDpi { get; }

        bool RequiresAuthentication { get; }

        bool AutomaticallyPrint { get; }

        string Title { get; }

        string GenerateButtonText { get; }

        string BarcodeDataLabel { get; }

        string FooterText { get; }
    }
}
