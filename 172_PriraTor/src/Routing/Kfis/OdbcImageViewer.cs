/*
 * Routing's headless image viewer: both methods just log a warning through the injected logger and
 * display nothing.
 */
using PriraTor.Kfis.ViewManagers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Routing.Kfis;

public class OdbcImageViewer( Microsoft.Extensions.Logging.ILogger logger ) : IOdbcImageViewer
{
    private readonly Microsoft.Extensions.Logging.ILogger _logger = logger;
    /// <summary>
    /// Returns after logging; callers get no error or other signal that nothing was opened.
    /// </summary>
    public void OpenWithDefaultProgram( string image_file_path )
    {
        _logger.LogWarning("Cannot open file in default program, UI operations are not supported in Routing");
    }

    public void ShowInSecondaryViewer( string blob_file_path )
    {
        _logger.LogWarning("Cannot show Secondary Viewer, UI operations are not supported in Routing");
    }
}
