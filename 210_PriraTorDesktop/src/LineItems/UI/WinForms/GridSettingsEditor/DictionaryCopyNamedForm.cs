namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

/// <summary>
/// The named form the grid columns editor copies connector settings in (overwrite: values already in the target are
/// replaced); it hands on to the collections library's copy.
/// </summary>
internal static class DictionaryCopyNamedForm
{
    public static void CopyItemsTo<TKey, TValue>(this IDictionary<TKey, TValue> source, IDictionary<TKey, TValue> target, bool overwrite)
        => PriraTor.Collections.Extensions.DictionaryExtensions.CopyItemsTo(source, target, overwrite_existing: overwrite);
}
