using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal interface ICoreReadOnlyFieldDefinitionObject : IReadOnlyFieldDefinitionObject
    {
        /// <summary>
        /// Copies the read-only view itself, keeping the clone read-only as well.
        /// </summary>
        ICoreReadOnlyFieldDefinitionObject DeepClone();

        /// <summary>
        /// Returns an editable definition built from this read-only view.
        /// </summary>
        ICoreFieldDefinitionObject ToDefinition();
    }
}
