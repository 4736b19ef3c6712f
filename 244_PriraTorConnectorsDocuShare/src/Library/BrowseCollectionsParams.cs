/*
 * Holds the options for a collection browsing form. They cover its caption, the root collection it
 * starts from, whether collections or files can be picked, the allowed file types, whether
 * collections can be created, and the return kind.
 */
namespace PriraTor.Connectors.DocuShare.Library
{
    public class BrowseCollectionsParams
    {
        public string FormCaption { get; set; }

        public string RootCollectionTitle { get; set; }

        public string RootCollectionHandle { get; set; }

        public bool CanSelectCollections { get; set; }

        public bool CanSelectFiles { get; set; }

        public string[] AllowedFileTypes { get; set; }

        public bool CanCreateCollections { get; set; }

        public SearchFormReturnType SearchFormReturnType { get; set; }
    }
}
