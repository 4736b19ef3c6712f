/*
 * Shared constants for the result limit, the requested OAuth scopes, the document model codes and
 * the endpoint path suffixes.
 */
namespace PriraTor.Connectors.NetDocuments.Common;

public static class Constants
{
  public const int MAX_RESULTS = 200;

  public static readonly string[] SCOPE = ["read", "edit", "organize"];

  public const string DOCUMENT_MODEL_WORKSPACE_CONSTANT = "ndws";

  public const string DOCUMENT_MODEL_FOLDER_CONSTANT = "ndfld";

  public static string AUTHORISATION_ENDPOINT_SUFFIX = "neWeb2/OAuth.aspx";

  public static string TOKEN_ENDPOINT_SUFFIX = "v1/OAuth";
}
