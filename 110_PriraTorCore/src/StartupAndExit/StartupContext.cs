/*
 * Holds the options gathered at startup as one mutable object that is passed to startup code such
 * as StartupCompositionRoot. These cover logging, debugging, config profiles, test mode, service
 * and execution settings.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Server;
using PriraTor.Core.Tools;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public class StartupContext
{
    public bool DebugToFile { get; set; }
    public bool DebugToScreen { get; set; }
    /// <summary>
    /// Logging defaults to Information severity, keeping 10 logs and rotating daily unless startup
    /// changes them.
    /// </summary>
    public LogLevel MinSeverityLevel { get; set; } = LogLevel.Information;
    public bool MinSeverityLevelSet { get; set; }
    public int LogsToKeep { get; set; } = 10;
    public string LogFilePath { get; set; } = string.Empty;
    public bool RotateDaily { get; set; } = true;
    public int MaxLogSize { get; set; }
    public bool DebugMemoryUsage { get; set; }
    public bool DebugGdiObjectUsage { get; set; }
    public bool DebugScanner { get; set; }
    public bool DebugTwain { get; set; }
    public bool DebugIsis { get; set; }
    public bool UseLegacyTmpFix { get; set; }
    /// <summary>
    /// In the startup code here this only triggers a warning; the SmartZone OCR engine is used
    /// either way.
    /// </summary>
    public bool UseLegacyOcrEngine { get; set; }
    public string SettingsTemplateFolder { get; set; } = string.Empty;
    public string ConfigProfileServerUrl { get; set; } = string.Empty;
    public string ConfigProfileServerApiKey { get; set; } = string.Empty;
    public string ConfigProfileServerTenantId { get; set; } = string.Empty;
    public string ConfigProfilePath { get; set; } = string.Empty;
    /// <summary>
    /// A public field rather than a property, so callers can both replace the list and add to it.
    /// </summary>
    public List<string> ConfigProfiles = new();
    public bool AddMachineNameToProfiles { get; set; } = true;
    public List<string> ConfigProfilesApplied { get; set; } = new();
    /// <summary>
    /// Get-only, so each StartupContext owns one LockFile for its lifetime; callers can use it but
    /// cannot swap it.
    /// </summary>
    public LockFile CommonDataLock { get; } = new();
    public bool ConfigProfileSuccess { get; set; }
    public bool InstanceOwnsTempFolders { get; set; }
    public string TestModePath { get; set; } = string.Empty;
    public bool TestMode { get; set; }
    public bool CloseOnCompletion { get; set; }
    public bool CloseOtherInstances { get; set; }
    public bool EnableConfigOverview { get; set; }
    public bool CreatedConfig { get; set; }
    public string CommonDataFolder { get; set; } = string.Empty;
    public ExecutionMode Mode { get; set; }
    public bool RunRoutingOnceOnly { get; set; }
    public bool HideSplashScreen { get; set; }
    public bool LoadAllConnectors { get; set; }
    public AutoStartContext AutoStart { get; set; } = new();
    public ToolCommandContext Tools { get; set; } = new();
    /// <summary>
    /// Service runs default to the Routing service type.
    /// </summary>
    public AppServiceType ServiceType { get; set; } = AppServiceType.Routing;
    public string ServiceDescription { get; set; } = string.Empty;

    internal SpawnWorkerOptions SpawnWorkerOptions { get; set; } = new();
    /// <summary>
    /// Get-only list: callers add instance names but cannot replace the collection.
    /// </summary>
    public List<string> InstanceNames { get; } = new();
}
