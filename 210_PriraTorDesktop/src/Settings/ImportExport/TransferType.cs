namespace PriraTor.Desktop.Settings.ImportExport
{
    internal enum TransferType
    {
        Full,
        AllItems,
        SelectedItems
    }
}
