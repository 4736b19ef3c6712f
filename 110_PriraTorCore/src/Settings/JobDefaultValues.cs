/*
 * Builds a job's default input and output folders under the application's common data folder. It
 * also converts path settings between their stored and usable forms. A blank setting expands to
 * the default, and a path equal to the default collapses to PathSetting.Empty, so only non-default
 * paths are stored. Defaults are recomputed from AppContext on each read.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Environment.Windows;
using PriraTor.IO;

namespace PriraTor.Core.Settings;

public class JobDefaultValues
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    /// <summary>
    /// When CreateInputJobFolders is set, the default gains a "&lt;&lt;JOB&gt;&gt;" segment below
    /// Input.
    /// </summary>
    private string _defaultInputDirectoryValue => _appContext.AppConfig.CreateInputJobFolders ? "Input\\<<JOB>>" : "Input";

    public string InputDirectory => PathUtil.Combine(_appContext.CommonDataFolder, _defaultInputDirectoryValue);

    public string ExpandInputDirectoryOrDefault(string path)
    {
        return !string.IsNullOrWhiteSpace(path) ? System.Environment.ExpandEnvironmentVariables(path) : InputDirectory;
    }

    public PathSetting CollapseInputDirectoryOrEmptyIfDefault(string path)
    {
        // The comparison is ordinal and case-sensitive, so the default spelled in different case
        // is stored as an explicit path.
        return InputDirectory != path ? new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(path, true)) : PathSetting.Empty;
    }

    public JobDefaultValues(PriraTor.Core.Common.AppContext app_context)
    {
        _appContext = app_context;
    }

    private string _defaultOutputDirectoryValue => _appContext.AppConfig.CreateOutputJobFolders ? "Output\\<<JOB>>" : "Output";

    public string OutputDirectory => PathUtil.Combine(_appContext.CommonDataFolder, _defaultOutputDirectoryValue);

    public string ExpandOutputDirectoryOrDefault(string path)
    {
        return !string.IsNullOrWhiteSpace(path) ? System.Environment.ExpandEnvironmentVariables(path) : OutputDirectory;
    }

    public PathSetting CollapseOutputDirectoryOrEmptyIfDefault(string path)
    {
        return OutputDirectory != path ? new PathSetting(WindowsEnvironment.UnExpandEnvironmentVariables(path, true)) : PathSetting.Empty;
    }
}
