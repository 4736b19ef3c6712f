using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.VelviNix.Ecm.Client
{
    // 
    // Constant strings for the document reference type names used by most actions.
    //
    internal static class DocumentReferenceTypeNames
    {
        public const string DOCUMENT = "Document";
        public const string DOCUMENT_SET = "Document Set";

        /// <summary>
        /// Returns a new array on each call, so a caller can change the result without touching the
        /// constants.
        /// </summary>
        public static string[] All()
        {
            return new string[]
            {
                DocumentReferenceTypeNames.DOCUMENT,
                DocumentReferenceTypeNames.DOCUMENT_SET
            };
        }
    }
}
