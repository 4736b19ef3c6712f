namespace PriraTor.Pdf
{
    /// <summary>Holds common, standard resolutions to help make image conversions more portable.</summary>
    public static class PdfDefaultResolution
    {
        /// <summary>The screen resolution at which PDF pages will be rasterized to extract images within them.</summary>
        public const int ImportDpi = 200;
        /// <summary>A commonly used resolution for small images (e.g. an icon or logo).</summary>
        public const int SmallImageDpi = 300;
    }
}
