/*
 * Supplies the default folders a route uses under the application's common data folder: source,
 * audit, error, barcode exceptions and target. It converts route path settings between stored and
 * usable forms. For each folder, a blank setting expands to the default, and a setting equal to
 * the default collapses to PathSetting.Empty so it is not stored. Defaults are recomputed from
 * AppContext on each read, so they follow any change to the common data folder.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Environment.Windows;
using PriraTor.IO;

namespace PriraTor.Core.Settings;

public class RouteDefaultValues
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly string _defaultSourcePathValue = "Routing\\Input";
    /// <summary>
    /// The "&lt;&lt;ROUTE&gt;&gt;" segment is kept in the returned path. Audit, error and barcode
    /// exception defaults carry it, while the source and target defaults have no such segment and
    /// are shared by all routes.
    /// </summary>
    private readonly string _defaultAuditFolderValue = "Routing\\Audit\\<<ROUTE>>";
    private readonly string _defaultErrorFolderValue = "Routing\\Errors\\<<ROUTE>>";
    /// <summary>
    /// This default lies under Output rather than Routing, unlike the other route defaults.
    /// </summary>
    private readonly string _defaultBarcodeRouteExceptionsDirectoryValue = @"Output\<<ROUTE>>\Barcode1_Exceptions";
    private readonly string _defaultTargetPath = @"Routing\Output";

    public RouteDefaultValues(PriraTor.Core.Common.AppContext app_context)
    {
        _appContext = app_context;
    }

    public string SourcePath => PathUtil.Combine(_appContext.CommonDataFolder, _defaultSourcePathValue);

    public string ExpandSourcePathOrDefault(string path)
    {
        return !string.IsNullOrWhiteSpace(path) ? System.Environment.ExpandEnvironmentVariables(path) : SourcePath;
    }

    public PathSetting CollapseSourcePathOrEmptyIfDefault(string path)
    {
        // The comparison is ordinal and case-sensitive and is made against the expanded default. A
        // path that still holds unexpanded variables therefore never matches it.
        return SourcePath != path ? new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(path, true)) : PathSetting.Empty;
    }

    public string AuditFolder => PathUtil.Combine(_appContext.CommonDataFolder, _defaultAuditFolderValue);

    public string ExpandAuditFolderOrDefault(string path)
    {
        return !string.IsNullOrWhiteSpace(path) ? System.Environment.ExpandEnvironmentVariables(path) : AuditFolder;
    }

    public PathSetting CollapseAuditFolderOrEmptyIfDefault(string path)
    {
        return AuditFolder != path ? new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(path, true)) : PathSetting.Empty;
    }

    public string ErrorFolder => PathUtil.Combine(_appContext.CommonDataFolder, _defaultErrorFolderValue);

    public string ExpandErrorFolderOrDefault(string path)
    {
        return !string.IsNullOrWhiteSpace(path) ? System.Environment.ExpandEnvironmentVariables(path) : ErrorFolder;
    }

    public PathSetting CollapseErrorFolderOrEmptyIfDefault(string path)
    {
        return ErrorFolder != path ? new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(path, true)) : PathSetting.Empty;
    }

    public string BarcodeRouteExceptionsDirectory => PathUtil.Combine(_appContext.CommonDataFolder, _defaultBarcodeRouteExceptionsDirectoryValue);

    public string ExpandBarcodeRouteExceptionsDirectoryOrDefault(string path)
    {
        return !string.IsNullOrWhiteSpace(path) ? System.Environment.ExpandEnvironmentVariables(path) : BarcodeRouteExceptionsDirectory;
    }

    public PathSetting CollapseBarcodeRouteExceptionsDirectoryOrEmptyIfDefault(string path)
    {
        return BarcodeRouteExceptionsDirectory != path ? new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(path, true)) : PathSetting.Empty;
    }

    public string TargetPath => PathUtil.Combine(_appContext.CommonDataFolder, _defaultTargetPath);

    public string ExpandTargetPathOrDefault(string path)
    {
        // Unlike the other folders, the target path is returned as given, with no environment
        // variable expansion.
        return !string.IsNullOrWhiteSpace(path) ? path : TargetPath;
    }

    public PathSetting CollapseTargetPathOrEmptyIfDefault(string path)
    {
        // The target path is likewise stored verbatim rather than passed through
        // UnExpandEnvironmentVariables.
        return TargetPath != path ? new PathSetting(path) : PathSetting.Empty;
    }
}
