using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus;

/// <summary>
/// Defines the interface for services that provide catalogue values.
/// This interface allows for the retrieval of catalogue value details, enabling
/// integration with different data sources or ensuring testability through mocking.
/// </summary>
public interface ICatalogueValuesProvider
{
    /// <summary>
    /// Asynchronously retrieves all available catalogue values and their details.
    /// </summary>
    /// <returns>
    /// A task representing the asynchronous operation, containing a list of catalogue values and their details.
    /// The list of responses is empty if no values are returned.
    /// </returns>
    Task<IList<ResponseCatalogueValue>> GetCatalogueValues();


    /// <summary>
    /// Asynchronously retrieves the catalogue value details for a given catalogue ID.
    /// This is typically used to determine the precise path where the object resides within the Objective Connect archive.
    /// </summary>
    /// <param name="catalogue_id">The ID of the catalogue for which to retrieve the path.</param>
    /// <returns>A task representing the asynchronous operation, containing the catalogue values for the specified ID.</returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="catalogue_id"/> is null or empty.</exception>
    /// <exception cref="PriraTor.ObjectiveEcmApi.API.Exceptions.ObjectiveServerException">
    /// Thrown when the API call fails due to server-side issues, which could be a network issue,
    /// an invalid response, or a failure on the server.
    /// </exception>
    Task<ResponseCatalogueValue> GetCatalogueValueById(string catalogue_id);


    /// <summary>
    /// Asynchronously retrieves the value of a specified field within a catalogue by the catalogue ID.
    /// </summary>
    /// <param name="catalogue_id">The ID of the catalogue containing the field.</param>
    /// <param name="field_id">The ID of the field for which the value is to be retrieved.</param>
    /// <returns>
    /// A task representing the asynchronous operation, containing the catalogue field value details.
    /// This is typically used to determine the precise path where the object resides within the Objective Connect archive.
    /// </returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="catalogue_id"/> or <paramref name="field_id"/> is null or empty.</exception>
    /// <exception cref="PriraTor.ObjectiveEcmApi.API.Exceptions.ObjectiveServerException">
    /// Thrown when the API call fails due to server-side issues, which could be a network issue,
    /// an invalid response, or a failure on the server.
    /// </exception>
    Task<ResponseFieldValue> GetCatalogueFieldValueById(string catalogue_id, string field_id);


    /// <summary>
    /// Asynchronously retrieves the value of a specified field within a catalogue by the catalogue ID.
    /// </summary>
    /// <param name="catalogue_id">The ID of the catalogue containing the field.</param>
    /// <param name="field_name">The name of the field for which the value is to be retrieved.</param>
    /// <returns>
    /// A task representing the asynchronous operation, containing the catalogue field value details.
    /// This is typically used to determine the precise path where the object resides within the Objective Connect archive.
    /// </returns>
    /// <exception cref="ArgumentException">Thrown when <paramref name="catalogue_id"/> or <paramref name="field_name"/> is null or empty.</exception>
    /// <exception cref="PriraTor.ObjectiveEcmApi.API.Exceptions.ObjectiveServerException">
    /// Thrown when the API call fails due to server-side issues, which could be a network issue,
    /// an invalid response, or a failure on the server.
    /// </exception>
    Task<ResponseFieldValue> GetCatalogueFieldValueByName(string catalogue_id, string field_name);
}
