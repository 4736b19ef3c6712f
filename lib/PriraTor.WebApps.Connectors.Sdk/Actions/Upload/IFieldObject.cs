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

        /// <summary>
        /// The value of a field (a target field's value; a field set has none), as the TalnoRel connector's web-app
        /// uploads (142) read it while walking a field set.
        /// </summary>
        string? Value => (this as ITargetField)?.Value;
    }
}
