/*
 * Defines three string constants, each naming one action.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Service
{
    internal static class Actions
    {
        /// <summary>
        /// nameof makes each value equal the constant's own name, so renaming a constant also
        /// changes its string value.
        /// </summary>
        public const string FolderBrowse = nameof(FolderBrowse);
        public const string FolderSearch = nameof(FolderSearch);
        public const string DocumentCreate = nameof(DocumentCreate);
    }
}
