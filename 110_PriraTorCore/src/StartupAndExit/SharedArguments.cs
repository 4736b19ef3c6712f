/*
 * Declares the command-line options shared across start-up and registers each one with the parser
 * passed in, keeping the ArgumentDetails handle that comes back so later code can query that
 * option. Every property is get-only and is set only in the constructor, so all handles are fixed
 * once the object exists. Options fall under heading strings: blank, "Config Profile Options" or
 * "Debug Options". Some options list several spellings for one handle.
 */
using PriraTor.Environment.CommandLine;

namespace PriraTor.Core.StartupAndExit;

/// <summary>
/// Holds one ArgumentDetails per shared option and adds no behaviour beyond registering them.
/// </summary>
public class SharedArguments
{
    public ArgumentDetails LegacyTwain { get; }
    public ArgumentDetails UseLegacyTmpFix { get; }
    public ArgumentDetails UseLegacyOcrEngine { get; }
    public ArgumentDetails SettingsTemplateFolder { get; }
    public ArgumentDetails CommonData { get; }
    public ArgumentDetails TempFolder { get; }
    public ArgumentDetails CloseOnCompletion { get; }
    public ArgumentDetails EnableConfigOverview { get; }
    public ArgumentDetails LoadAllConnectors { get; }
    public ArgumentDetails ConfigProfileUrl { get; }
    public ArgumentDetails ConfigProfileApiKey { get; }
    public ArgumentDetails ConfigProfileTenantId { get; }
    public ArgumentDetails ConfigProfilePath { get; }
    public ArgumentDetails ConfigProfiles { get; }
    public ArgumentDetails Debug { get; }
    public ArgumentDetails DebugFile { get; }
    public ArgumentDetails DebugFileOnly { get; }
    public ArgumentDetails DebugDetail { get; }
    public ArgumentDetails LogTrace { get; }
    public ArgumentDetails DebugMemory { get; }
    public ArgumentDetails DebugGdiObjects { get; }
    public ArgumentDetails DebugScan { get; }
    public ArgumentDetails DebugTwain { get; }
    public ArgumentDetails DebugIsis { get; }
    public ArgumentDetails RotateLogs { get; }
    public ArgumentDetails NoRotateLogs { get; }
    public ArgumentDetails RotateDaily { get; }
    public ArgumentDetails NoRotateDaily { get; }
    public ArgumentDetails LogsToKeep { get; }
    public ArgumentDetails MaxLogSize { get; }
    public ArgumentDetails LogFilePath { get; }
    public ArgumentDetails TestMode { get; }
    public ArgumentDetails HideSplashScreen { get; }
    /// <summary>
    /// Each registration goes through the parser given here, so the returned handles belong to that
    /// parser instance.
    /// </summary>
    public SharedArguments(ArgumentParser parser)
    {
        // Plain switches take a name, a description, a heading string and a boolean flag. Empty
        // strings here leave the description and the heading blank.
        LegacyTwain = parser.AddSwitch("-LegacyTwain", "Use TWAIN 1.9", "", true);
        UseLegacyTmpFix = parser.AddSwitch("-UseLegacyTmpFix", "", "", false);
        UseLegacyOcrEngine = parser.AddSwitch("-UseLegacyOcrEngine", "", "", false);
        // Parameter switches take a name, a label for the value they expect, a description, a
        // heading and a boolean flag.
        SettingsTemplateFolder = parser.AddParameterSwitch("-SettingsTemplateFolder", "folder path", "", "", true);
        CommonData = parser.AddParameterSwitch("-CommonData", "folder path", "", "", true);
        TempFolder = parser.AddParameterSwitch("-TempFolder", "folder path", "", "", true);
        // Complex options take a key, a list of alternative names from ArgumentSwitch.CreateList,
        // a description and a heading. Here both "-CloseAfter" and "-ExitAfter" are given in one
        // comma-separated string for this single handle.
        CloseOnCompletion = parser.AddComplex(
            "closeoncompletion",
            ArgumentSwitch.CreateList(null, "-CloseAfter,-ExitAfter"),
            "Close the application when processing is complete",
            string.Empty);
        HideSplashScreen = parser.AddSwitch("-HideSplashScreen", "Hide the splash screen during application start-up", "", true);
        // The And call adds "-ConfigOverview" to the details that AddSwitch returned, and the
        // property stores whatever And returns.
        EnableConfigOverview = parser.AddSwitch("-EnableConfigOverview", "", "", false).And("-ConfigOverview");
        LoadAllConnectors = parser.AddSwitch("-LoadAllConnectors", "", "", false);
        // This heading string is reused by the five profile options below so they share one group;
        // each expects a value (url, api key, tenant id, path, profiles).
        var configProfiles = "Config Profile Options";
        ConfigProfileUrl = parser.AddParameterSwitch("-ConfigProfileUrl", "url", "", configProfiles, true);
        ConfigProfileApiKey = parser.AddParameterSwitch("-ConfigProfileApiKey", "api key", "", configProfiles, true);
        ConfigProfileTenantId = parser.AddParameterSwitch("-ConfigProfileTenantId", "tenant id", "", configProfiles, true);
        ConfigProfilePath = parser.AddParameterSwitch("-ConfigProfilePath", "path", "", configProfiles, true);
        ConfigProfiles = parser.AddParameterSwitch("-ConfigProfiles", "profiles", "", configProfiles, true);
        // This heading string is shared by every option from here to LogFilePath except
        // LogsToKeep, which passes an empty heading.
        var debugHeading = "Debug Options";
        // The name list includes the bare word "Debug" next to "-Debug", so either spelling is
        // registered for this option.
        Debug = parser.AddComplex("debug", ArgumentSwitch.CreateList(null, "-Debug,Debug"), "Start screen debugging", debugHeading);
        DebugFile = parser.AddSwitch("-DebugFile", "Start file and screen debugging", debugHeading, true);
        DebugFileOnly = parser.AddSwitch("-DebugFileOnly", "Start file debugging", debugHeading, true);
        DebugDetail = parser.AddSwitch("-DebugDetail", "Set Debug level logging", debugHeading, true);
        LogTrace = parser.AddSwitch("-LogTrace", "Set Trace level logging", debugHeading, true);
        DebugMemory = parser.AddSwitch("-DebugMemory", "Enable memory debugging", debugHeading, true);
        DebugGdiObjects = parser.AddSwitch("-DebugGdiObjects", "Enable GDI object debugging", debugHeading, true);
        DebugScan = parser.AddSwitch("-DebugScan", "Enable scanner debugging", debugHeading, true);
        DebugTwain = parser.AddSwitch("-DebugTwain", "Enable twain scanner debugging", debugHeading, true);
        DebugIsis = parser.AddSwitch("-DebugIsis", "Enable isis scanner debugging", debugHeading, true);
        // Singular and plural spellings are both listed for one handle. RotateLogs and
        // NoRotateLogs are registered as separate options, so each is queried on its own.
        RotateLogs = parser.AddComplex(
            "rotatelogs",
            ArgumentSwitch.CreateList(null, "-RotateLogs,-RotateLog"),
            "Rotate the debug logs to preserve previous log history (on by default)",
            debugHeading);
        NoRotateLogs = parser.AddComplex(
            "norotatelogs",
            ArgumentSwitch.CreateList(null, "-NoRotateLogs,-NoRotateLog"),
            "Only keep a single debug log",
            debugHeading);
        // RotateDaily and NoRotateDaily are likewise two independent switches rather than one
        // on/off value.
        RotateDaily = parser.AddSwitch("-RotateDaily", "Rotate the debug logs at the end of each day", debugHeading, true);
        NoRotateDaily = parser.AddSwitch("-NoRotateDaily", "Disable daily log rotation", debugHeading, true);
        LogsToKeep = parser.AddParameterSwitch("-LogsToKeep", "log count", 
            "Set the number of logs to keep when rotating logs", "", true);
        MaxLogSize = parser.AddParameterSwitch("-MaxLogSize", "log size",
            "Set the maximum log size (in MB) to use when rotating logs", debugHeading, true);
        LogFilePath = parser.AddParameterSwitch("-LogFilePath", "path",
            "Write the debug log to a custom file path (rotation options will be ignored)", debugHeading, true);
        // TestMode expects a file path value and has both its description and heading left empty.
        TestMode = parser.AddParameterSwitch("-TestMode", "file path", "", "", false);
    }
}
