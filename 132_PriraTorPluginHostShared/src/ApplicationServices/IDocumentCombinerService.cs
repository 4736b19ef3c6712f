/*
 * Service contract with one call that merges documents as a MergeDocumentsRequest describes,
 * returning a Result<bool>.
 */
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.ApplicationServices
{
    [ServiceContract(Name = "DocumentCombinerService")]
    public interface IDocumentCombinerService
    {
        Result<bool> MergeDocuments(MergeDocumentsRequest request);
    }
}
