namespace PriraTor.WebApps.Connectors.Sdk.Actions.Upload
{
    /// <summary>
    /// Common to ITargetField and IFieldSet; Root and Parent are both field sets.
    /// </summary>
    public interface IFieldObject
    {
        string Name { get; }

        bool IsIgnored { get; }

        IFieldSet Root { get; }

        IFieldSet Parent { get; }
    }
}
