/*
 * Print scope: whole document, current page, or a page range.
 */
namespace PriraTor.Desktop.Printing
{
    enum PrintingPages
    {
        WholeDocument,
        CurrentPage,
        PageRange
    }
}
