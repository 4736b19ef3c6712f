namespace PriraTor.Connectors.Sdk.Client.Entities
{
    /// <summary>
    /// The names of the document references connectors give back the same way (the Laserfiche connector (106) names its
    /// document id reference by DOCID).
    /// </summary>
    public enum StandardReferences
    {
        DOCID,
    }
}
