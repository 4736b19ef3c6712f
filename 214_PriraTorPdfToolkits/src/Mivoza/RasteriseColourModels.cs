/*
 * Defines the colour models for rasterising, with alias names sharing values, and where merged
 * content goes relative to a page's existing content.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza
{
    public enum RasteriseColourModels
    {
        Bitonal,
        Grayscale,
        Colour,
        Automatic,
        // Names Core (110) uses; new members.
        BlackAndWhite = Bitonal,
        Color = Colour,
        RGB = Colour,
    }

    public enum MergePageContentPlacement
    {
        UnderExistingContent,
        OverExistingContent
    }
}
