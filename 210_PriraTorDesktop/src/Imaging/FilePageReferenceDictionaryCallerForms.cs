using PriraTor.Documents;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Desktop
{
    /// <summary>The store the document properties use to keep a page's density details (added, or put over the page's old entry).</summary>
    internal static class FilePageReferenceDictionaryCallerForms
    {
        public static void Store<TValue>(this FilePageReferenceDictionary<TValue> dictionary, IFilePageReference key, TValue value)
            => dictionary[key] = value;
    }
}
