using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;

namespace PriraTor.WebApps.Connectors.Upload
{
    internal interface ICoreFieldObject : IFieldObject
    {
        /// <summary>
        /// Returns an independent copy, so edits to the clone leave this field unchanged.
        /// </summary>
        ICoreFieldObject DeepClone();
    }
}
