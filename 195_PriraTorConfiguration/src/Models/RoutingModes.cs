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
        RoutePdfDocumentForOcr
    }
}
