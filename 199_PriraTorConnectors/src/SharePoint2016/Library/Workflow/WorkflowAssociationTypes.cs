namespace PriraTor.Connectors.SharePoint2016.Library.Workflow
{
    /// <summary>
    /// Workflow associations can either be lists or content types.
    /// </summary>
    public enum WorkflowAssociationTypes
    {
        /// <summary>
        /// Association to a list.
        /// </summary>
        List,
        ContentType
    }
}
