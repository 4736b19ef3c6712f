/*
 * Holds shared constants for the Drive connector. They cover the folder MIME type and the root id
 * used as the default parent. They also cover the separators that split a sub folder path, the
 * OAuth endpoints and client registration values, and the requested full Drive scope.
 */
using Google.Apis.Drive.v3;

namespace PriraTor.Connectors.Google.Drive.Library;

public class Constants
{
	public static readonly string FOLDER_MIMETYPE = "application/vnd.google-apps.folder";
	public static readonly string DEFAULT_ID = "root";

	/// <summary>
	/// Both slash kinds split a sub folder path, so "a\b/c" yields three levels.
	/// </summary>
	public static readonly char[] FOLDER_PATH_SEPARATORS = ['/', '\\'];
	public static readonly string AUTHORISATION_ENDPOINT = "https://accounts.google.com/o/oauth2/v2/auth";
	public static readonly string TOKEN_ENDPOINT = "https://www.googleapis.com/oauth2/v3/token";
	public static readonly string CLIENT_ID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
	public static readonly string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
	public static readonly string DESKTOP_REDIRECT_URL = "http://localhost/";
	public static readonly string[] SCOPES = [DriveService.Scope.Drive];
}
