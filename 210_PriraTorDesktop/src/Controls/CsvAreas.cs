/*
 * Numbered CSV areas, from Unknown (zero, the default) to Footer.
 */
namespace PriraTor.Desktop.Controls
{
    internal enum CsvAreas
    {
        Unknown = 0,
        Header = 1,
        Data = 2,
        LineItems = 3,
        Footer = 4
    }
}
