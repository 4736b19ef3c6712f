namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// RouteToFax_Deprecated keeps value 4; removing it would shift later members.
    /// </summary>
    public enum RoutingModes
    {
        RouteUsingBcr,
        RouteUsingOcr,
        RouteUsingFolders,
        RouteUsingKfi,
        RouteToFax_Deprecated,
        RouteUsingFormsRecognition,
        RouteUsingUpload,
        RoutePdfDocumentForOcr,
        // Names Core (110) uses: an alias where RouteLoop's switch shows the same state (its seven cases are the seven
        // routing modes above), else a new member.
        BarcodeRouting = RouteUsingBcr,
        ContentMatching = 9,
        FormsRecognition = RouteUsingFormsRecognition,
        ImportToBatchesAndAssumeEmpty = 11,
        IndexFile = RouteUsingUpload,
        KFI = RouteUsingKfi,
        KfiDataMatching = 14,
        KfiIndexed = 15,
        KnowledgeBase = RouteUsingKfi,
        MultipleDestinations = 17,
        OutputViaRecognition = RouteUsingOcr,
        PdfProperties = RoutePdfDocumentForOcr,
        ThirdPartyUpload = RouteUsingUpload,
        UseFolderNameForDocumentType = RouteUsingFolders,
        WildcardMatching = 22,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        BCR = RouteUsingBcr,
        Barcode = RouteUsingBcr,
        ByFolder = RouteUsingFolders,
        ByUpload = RouteUsingUpload,
        CascadedRoute = 23,
        Fax = RouteToFax_Deprecated,
        File = 24,
        KfiProcessing = RouteUsingKfi,
        NoIndexing = 25,
        OCR = RouteUsingOcr,
        ProcessCascadeWhenNoRuleMatched = 26,
        ProcessOneFlatMultiDocuments = 27,
        RegoRouting = 28,
        VerifyKfiRouting = 29,
    }
}
