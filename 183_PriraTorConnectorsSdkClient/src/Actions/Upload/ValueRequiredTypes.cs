namespace PriraTor.Connectors.Sdk.Client.Actions.Upload
{
    /// <summary>
    /// Values are ordered from least to most strict.
    /// </summary>
    public enum ValueRequiredTypes
    {
        Optional = 0,

        UserMandatory = 1,

        SystemMandatory = 2,

        // The name connectors and the host use for Optional.
        None = Optional,
    }
}
