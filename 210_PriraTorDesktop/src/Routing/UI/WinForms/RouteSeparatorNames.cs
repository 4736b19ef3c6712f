namespace PriraTor.Desktop.Routing.UI.WinForms
{
    // A route's SeparatorType is stored as a number: 0 splits by a fixed page count, 1 at separator pages,
    // 2 at barcodes, 3 not at all (the default). The route form reads it under two sets of names: the
    // constants below where it compares the stored number, the enum where it casts one back to it.

    internal static class SeparatorTypes
    {
        public const int SeparateFixedPageCounts = 0;
        public const int SeperatorPages = 1;
        public const int Barcode = 2;
        public const int None = 3;
    }

    internal enum DocumentDetectionMode
    {
        PagesPerDocument = SeparatorTypes.SeparateFixedPageCounts,
        SeparatorPage = SeparatorTypes.SeperatorPages,
        Barcode = SeparatorTypes.Barcode,
        DetectionDisabled = SeparatorTypes.None,
    }
}
