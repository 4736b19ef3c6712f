/*
 * Gives access to a document's properties as an extended parameter set.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface IDocumentInfo
    {
        IExtendedParameters DocumentProperties { get; }
    }
}
