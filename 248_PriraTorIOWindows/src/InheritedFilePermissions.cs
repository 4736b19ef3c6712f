/*
 * Turns permission inheritance back on for one file: ResetOn reads its access control, unprotects
 * it and writes it back, while TryResetOn catches any failure, logs it at debug level and returns
 * false.
 */
using Microsoft.Extensions.Logging;
using System.Security.AccessControl;

namespace PriraTor.IO.Windows;

public class InheritedFilePermissions
{
    private readonly ILogger _logger;

    public InheritedFilePermissions(ILogger logger)
    {
        _logger = logger;
    }

    public void ResetOn(string file_path)
    {
        var file_info = new FileInfo(file_path);

        var file_security = file_info.GetAccessControl();

        // Unprotecting lets the parent folder's inheritable rules apply again; preserveInheritance
        // only matters when protecting.
        file_security.SetAccessRuleProtection(isProtected: false,
                                              preserveInheritance: false);

        file_info.SetAccessControl(file_security);
    }

    public bool TryResetOn(string file_path)
    {
        try
        {
            ResetOn(file_path);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogDebug($"Failed to reset inherited permissions on moved file '{file_path}' - {ex.Message}");

            return false;
        }
    }
}
