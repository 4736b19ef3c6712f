namespace PriraTor.Connectors.Sdk.Service.Actions.Upload
{
    public enum ValueRequiredTypes
    {
        /// <summary>
        /// Optional is value 0, so an unset requirement is optional.
        /// </summary>
        Optional, 
        UserMandatory,
        SystemMandatory
    }
}
