using PriraTor.Connectors.Therefore.Library.Models;

namespace PriraTor.Connectors.Therefore.Library;

/// <summary>
/// Operations return a ClientResult instead of a bare value. Callers check Success first. For the
/// selection forms they then check Cancelled, so the user closing the form is not reported as an
/// error, and otherwise they read ErrorMessage, as the import action does. The tuples are unnamed,
/// so their order matters. SelectDocument yields (document ID, stream number), and DownloadDocument
/// takes them in that same order. SelectCategory yields (name, ID), which is the reverse of the
/// (ID, name) order SearchDocuments uses. The document and category IDs are ints throughout.
/// CreateDocument takes both the category name and the category ID, so callers keep both, as
/// DocumentUploadFields does. Connect takes ConnectionParams and returns a bool result, so a failed
/// connection shows up as a result and not only as IsConnected.
/// </summary>
public interface IThereforeClient
{
    string Username { get; }
    string Password { get; }
    bool IsConnected { get; }

    /// <summary>
    /// Connects to Therefore server with the provided connection parameters.
    /// </summary>
    /// <param name="connection_info">Connection parameters including server URI, credentials, and authentication mode.</param>
    /// <returns>Client result indicating success or failure of the connection attempt.</returns>
    ClientResult<bool> Connect(ConnectionParams connection_info);

    /// <summary>
    /// Counterpart to Connect; it takes no arguments and returns nothing.
    /// </summary>
    void Disconnect();

    /// <summary>
    /// Opens a document selection form for the user to choose a document.
    /// </summary>
    /// <returns>Client result containing the selected document ID and stream number, or indicating cancellation.</returns>
    ClientResult<(int, int)> SelectDocument();

    /// <summary>
    /// Downloads a document from Therefore by its ID and stream number to the specified local folder.
    /// </summary>
    /// <param name="document_id">The unique identifier of the document to download.</param>
    /// <param name="stream_no">The stream number of the document to download.</param>
    /// <param name="output_folder">The local folder path where the document will be saved.</param>
    /// <returns>Client result containing the path to the downloaded file, or indicating failure.</returns>
    ClientResult<string> DownloadDocument(int document_id, int stream_no, string output_folder);

    /// <summary>
    /// Retrieves the names of all categories in Therefore.
    /// </summary>
    /// <returns>Client result containing a list of category names, or indicating failure.</returns>
    ClientResult<List<string>> GetCategoryNames();

    /// <summary>
    /// Opens a category selection form for the user to choose a category.
    /// </summary>
    /// <returns>Client result containing the selected category name and ID, or indicating cancellation.</returns>
    ClientResult<(string, int)> SelectCategory();

    /// <summary>
    /// Retrieves category metadata by name, including field definitions and keyword lists.
    /// </summary>
    /// <param name="category_name">The name of the category to retrieve.</param>
    /// <returns>Client result containing the category metadata, or indicating failure.</returns>
    ClientResult<ICategoryClient> GetCategory(string category_name);

    /// <summary>
    /// Retrieves category metadata by ID, including field definitions and keyword lists.
    /// </summary>
    /// <param name="category_id">The unique identifier of the category to retrieve.</param>
    /// <returns>Client result containing the category metadata, or indicating failure.</returns>
    ClientResult<ICategoryClient> GetCategory(int category_id);

    /// <summary>
    /// Retrieves metadata for all categories in Therefore, including field definitions and keyword lists.
    /// </summary>
    /// <returns>Client result containing a list of all category metadata, or indicating failure.</returns>
    ClientResult<List<ICategoryClient>> GetCategories();

    /// <summary>
    /// Opens a case definition selection form for the user to choose a case definition.
    /// </summary>
    /// <returns>Client result containing the selected case number, or indicating cancellation.</returns>
    ClientResult<int> SelectCaseDefinition();

    /// <summary>
    /// Retrieves all case definitions from Therefore.
    /// </summary>
    /// <returns>Client result containing a list of case definitions, or indicating failure.</returns>
    ClientResult<List<ICategoryClient>> GetCaseDefinitions();

    /// <summary>
    /// Retrieves a specific case definition by its case number.
    /// </summary>
    /// <param name="case_definition_no">The unique case number of the case definition to retrieve.</param>
    /// <returns>Client result containing the case definition information, or indicating failure.</returns>
    ClientResult<ICategoryClient> GetCaseDefinition(int case_definition_no);

    /// <summary>
    /// Creates a new document in Therefore with the specified file path and metadata.
    /// </summary>
    /// <param name="file_path">The local file path to the document to upload.</param>
    /// <param name="category_name">The name of the category to assign to the document.</param>
    /// <param name="category_id">The ID of the category to assign to the document.</param>
    /// <param name="comments">Optional comments to associate with the document.</param>
    /// <param name="field_values">The metadata field values to assign to the document.</param>
    /// <param name="show_profile_form">Whether to show the profile form during document creation.</param>
    /// <returns>Client result containing the new document ID, or indicating failure.</returns>
    ClientResult<int> CreateDocument(string file_path, string category_name, int category_id,
        string? comments, List<CategoryFieldValue> field_values, bool show_profile_form);

    /// <summary>
    /// Adds a new version to an existing document in Therefore.
    /// </summary>
    /// <param name="file_path">The local file path to the new version of the document.</param>
    /// <param name="document_id">The unique identifier of the document to add a version to.</param>
    /// <param name="comments">Optional comments to associate with the new version.</param>
    /// <returns>Client result containing the version number, or indicating failure.</returns>
    ClientResult<int> AddVersion(string file_path, int document_id, string? comments);

    /// <summary>
    /// Searches for documents in Therefore using the provided query and optional filters.
    /// </summary>
    /// <param name="query">The search query string.</param>
    /// <param name="category_ids">Optional list of category IDs to filter the search results.</param>
    /// <param name="search_index">Whether to search document index data (default: true).</param>
    /// <param name="search_content">Whether to search document content (default: false).</param>
    /// <returns>Client result containing a list of document IDs and names matching the search criteria, or indicating failure.</returns>
    ClientResult<List<(int DocNo, string Title)>> SearchDocuments(string query, List<int>? category_ids = default, bool search_index = true
        , bool search_content = false);
}
