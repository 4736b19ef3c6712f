/*
 * Holds connector-wide string constants. Declares delegates for deferred asynchronous calls that
 * return a ClientResult with or without a value, plus one that takes file and download paths.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

internal static class AltusEcmConstants
{
    public const string CLIENT_ID = "PriraTor";
    public const string DOCUMENT_ID = "documentId";
    internal const string MULTIPLE_DELIMITER = " || ";
}

public delegate Task<ClientResult<T>> ParamsAction<T>();

public delegate Task<ClientResult> ParamsAction();

public delegate Task<ClientResult> ParamsActionAmend<T>(string file_path, string download_path);
