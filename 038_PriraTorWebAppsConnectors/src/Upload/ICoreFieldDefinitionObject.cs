using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal interface ICoreFieldDefinitionObject : IFieldDefinitionObject
    {
        /// <summary>
        /// Returns an independent copy, so changes to the clone never reach this definition.
        /// </summary>
        ICoreFieldDefinitionObject DeepClone();

        ICoreReadOnlyFieldDefinitionObject AsReadOnly();
    }
}
