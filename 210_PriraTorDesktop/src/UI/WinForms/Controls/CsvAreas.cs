/*
 * CSV sections: header, data, line items and footer; Unknown is 0.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal enum CsvAreas
    {
        Unknown,
        Header,
        Data,
        LineItems,
        Footer
    }
}
