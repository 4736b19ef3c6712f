/*
 * Service contract that turns input text into text with its placeholders replaced, returned in a
 * Result<string>.
 */
using PriraTor.PluginHost.Shared.ApplicationServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.ApplicationServices
{
    [ServiceContract(Name = "ReplacePlaceholderService")]
    public interface IReplacePlaceholderService
    {
        Result<string> ReplacePlaceholders(ReplacePlaceholdersRequest request);
    }
}
