using PriraTor.ObjectiveEcmApi.Models.Responses;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus;

/// <summary>
/// Fetches one catalogue by its id together with its field definitions, returned as a single
/// response.
/// </summary>
internal interface IGetCatalogue
{
    /// <summary>
    /// Gets a catalogue instance and associated field definitions
    /// </summary>
    /// <param name="id">The id of the catalogue to retrieve</param>
    Task<ResponseCatalogue> GetCatalogueById (string id);
}
