using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;

namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// SDK calls in the forms the DocuShare Flex connector (237) writes them; each hands on to the member of the same
    /// meaning.
    /// </summary>
    public static class DocuShareFlexExtensions
    {
        /// <summary>
        /// A progress item of <paramref name="steps"/> steps, starting at <paramref name="threshold"/>.
        /// </summary>
        public static IProgressItem CreateItem(this IProgressItems items, string title, int steps, int threshold)
            => items.CreateItem(title, title, steps, threshold);

        /// <summary>
        /// A field set whose field names come from the given types only. This SDK has no page selection of its own
        /// for a field set, so <paramref name="allowPdfPagesSelection"/> changes nothing here.
        /// </summary>
        public static IFieldSetDefinition AddFieldSet(this ICustomFields fields, string name, IEnumerable<string> field_types, bool allowPdfPagesSelection)
            => fields.AddFieldSet(name, field_types, allow_arbitrary_field_name_entry: false);
    }
}
