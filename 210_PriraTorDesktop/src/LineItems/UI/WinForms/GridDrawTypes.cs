namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal enum GridDrawTypes
    {
        None,
        Full,
        NoHeader,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        DataRow = 3,
        HasHeader = 4,
        HeaderRow = 5,
        Headerless = NoHeader,
    }
}
