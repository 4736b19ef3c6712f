namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal enum GridDrawTypes
    {
        None,
        Full,
        NoHeader
    }
}
