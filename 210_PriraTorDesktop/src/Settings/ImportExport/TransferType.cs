namespace PriraTor.Desktop.Settings.ImportExport
{
    internal enum TransferType
    {
        Full,
        AllItems,
        SelectedItems,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AllSettings = Full,
        WholeSystem = Full,
        TransferLeavingAllExisting = AllItems,
    }
}
