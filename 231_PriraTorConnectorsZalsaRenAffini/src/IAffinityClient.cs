using System.Threading.Tasks;
using PriraTor.Connectors.ZalsaRen.Affinity.Models;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Apis;

/// <summary>
/// Interface describing Affinity APIs
/// </summary>
public interface IAffinityClient
{
    #region Documents API

    /// <summary>
    /// Returns all document types from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedDocumentTypesList>> ListAllDocumentTypesAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns clients from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedClientsList>> ListClientsAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns documents from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedDocumentsList>> ListDocumentsAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns document profiles from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedDocumentProfilesList>> ListDocumentProfilesAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns employees from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedEmployeesList>> ListEmployeesAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns matters from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedMattersList>> ListMattersAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns phone book contacts from a specified paginated collection.
    /// </summary>
    /// <typeparam name="TRequest">the type of request model</typeparam>
    /// <param name="request">the paginated filter information</param>
    public Task<ClientResult<PaginatedPhoneBooksList>> ListPhoneBooksAsync<TRequest>(TRequest request = null)
        where TRequest : BasePaginatedRequest, new();

    /// <summary>
    /// Returns a client's data.
    /// </summary>
    public Task<ClientResult<ListClients>> ReadClientAsync(string NClient);

    /// <summary>
    /// Returns a document's data.
    /// </summary>
    public Task<ClientResult<ListDocuments>> ReadDocumentAsync(string DocId);

    /// <summary>
    /// Returns a document profile's data.
    /// </summary>
    public Task<ClientResult<ListDocumentProfiles>> ReadDocumentProfileAsync(string Nprofile);

    /// <summary>
    /// Returns a matter's data.
    /// </summary>
    public Task<ClientResult<ListMatters>> ReadMatterAsync(string NMatter);

    /// <summary>
    /// Returns a phone book contact's data.
    /// </summary>
    public Task<ClientResult<ListPhoneBook>> ReadPhoneBookAsync(string NPhoneBook);

    /// <summary>
    /// Searches a list of existing clients.
    /// </summary>
    public Task<ClientResult<PaginatedClientsList>> SearchClientsAsync(SearchClientsRequest request);

    /// <summary>
    /// Searches a list of existing documents.
    /// </summary>
    public Task<ClientResult<PaginatedDocumentsList>> SearchDocumentsAsync(SearchDocumentsRequest request);

    /// <summary>
    /// Searches a list of existing matters.
    /// </summary>
    public Task<ClientResult<PaginatedMattersList>> SearchMattersAsync(SearchMattersRequest request);

    /// <summary>
    /// Searches a list of existing phone book records.
    /// </summary>
    public Task<ClientResult<PaginatedPhoneBooksList>> SearchPhoneBooksAsync(SearchPhoneBooksRequest request);

    /// <summary>
    /// Creates a new document.
    /// </summary>
    public Task<ClientResult<CreateDocumentResponse>> CreateDocumentAsync(CreateDocumentRequest request, string document_path);

    /// <summary>
    /// Updates an existing document.
    /// </summary>
    public Task<ClientResult<UpdateDocumentResponse>> UpdateDocumentAsync(UpdateDocumentRequest request);

    #endregion
}

/// <summary>
/// Every ClientResult carries exactly one of these values. Callers branch on it to tell a success
/// from an ordinary error and from an authorisation failure.
/// </summary>
public enum StatusCodes
{
    /// <summary>
    /// This is the first member and so the default value of the enum. A ClientResult built with new
    /// and no status set therefore reports Success, with no message and no value. Keep Success
    /// first unless every construction path sets the status explicitly.
    /// </summary>
    Success,
    /// <summary>
    /// Used for any failure that is not about authorisation. The Error factories always pair this
    /// code with the message they are given.
    /// </summary>
    Error,
    /// <summary>
    /// Kept apart from Error so callers can react differently, for example by trying to sign in
    /// again, when access is refused. Like Error, this code always comes with a message, and
    /// Success is false for it.
    /// </summary>
    Unauthorised,
    /// <summary>
    /// The name the connector (124) checks a refused sign-in by: the Unauthorised code.
    /// </summary>
    BadRequest = Unauthorised
}
