/*
 * Checks that monitored directory paths lie inside a list of allowed base paths.
 * HasValidMonitorPaths passes the path of each "directory" observee to HasValidaMonitorPath. That
 * method normalises the path and tests it against each allowed path through IsWithinPath. A
 * failure throws System.Exception rather than returning false, so both public methods return true
 * whenever they return at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring;

public static class MonitorPageHelpers
{
    public static bool HasValidMonitorPaths(Observee[] observees, List<string> allowedPaths)
    {

        // are there any observed directories?
        foreach (var ob in observees.Where(ob => ob.Type == "directory"))
        { 
            var directoryObservee = ob as DirectoryObservee;
            // The result is discarded, because an invalid path ends the loop by throwing.
            HasValidaMonitorPath(directoryObservee.Path, allowedPaths);
        }

        return true;
    }
    
    public static bool HasValidaMonitorPath(string path, List<string> allowedPaths)
    {
        var validPath = false;
        // GetFullPath resolves relative segments first, so "/data/logs/../etc" is compared as
        // "/data/etc" and cannot pass on its literal prefix.
        var fullPath = Path.GetFullPath(path);
        foreach (var allowedPath in allowedPaths)
        {
            if (IsWithinPath(fullPath, allowedPath))
            {
                validPath = true;
            }
        }

        if (!validPath)
        {
            throw new System.Exception(path + " is not in the MTF Allowed Paths list");
        }
        
        return true;
    }

    private static bool IsWithinPath(string fullPath, string allowedPath)
    {
        // A null or empty entry matches every path, so one such entry lets any directory through.
        if (string.IsNullOrEmpty(allowedPath))
        {
            return true;
        }

        var fullAllowedPath = Path.GetFullPath(allowedPath);
        if (string.Equals(fullPath, fullAllowedPath, StringComparison.Ordinal))
        {
            return true;
        }

        // The trailing separator stops sibling names from matching. For an allowed path of
        // "/data/logs", the prefix is "/data/logs/", so "/data/logs/app" passes and
        // "/data/logs2/app" fails. Comparison is ordinal and therefore case-sensitive.
        var prefix = Path.EndsInDirectorySeparator(fullAllowedPath)
            ? fullAllowedPath
            : fullAllowedPath + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(prefix, StringComparison.Ordinal);
    }
}
