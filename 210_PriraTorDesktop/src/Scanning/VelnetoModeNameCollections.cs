/*
 * Static two-way tables between the enum values of scanner and noise-filter settings and their
 * user-facing labels. All lists the labels for pick lists, ToEnum parses a label and FromEnum
 * gives the label of a value. JPEG quality is handled differently: five fixed labels map to
 * numeric qualities, and any number maps back to the nearest label by range.
 */
using System.Diagnostics;
using System.Linq;
using PriraTor.Collections;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Scanning;

internal static class VelnetoBlankPageModeNames
{
    /// <summary>
    /// Labels come out in the order Enum.GetValues returns the enum values, which is by underlying
    /// value.
    /// </summary>
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoBlankPageModes>()).ToArray();

    public static VelnetoBlankPageModes ToEnum(string input) => _map[input];
    public static string FromEnum(VelnetoBlankPageModes input) => _map[input];

    /// <summary>
    /// Each label is also the exact string ToEnum matches, so label text and parsing change
    /// together.
    /// </summary>
    private static readonly ValueMapper<VelnetoBlankPageModes, string> _map = new()
    {
        [VelnetoBlankPageModes.None] = "None",
        [VelnetoBlankPageModes.SizeAuto] = "Based on Size",
        [VelnetoBlankPageModes.SuperAuto] = "Based on Document Content",
    };
}

internal static class VelnetoColourBalanceModeNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoColourBalanceModes>()).ToArray();

    public static VelnetoColourBalanceModes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoColourBalanceModes input) => _map[input];

    private static readonly ValueMapper<VelnetoColourBalanceModes, string> _map = new()
    {
        [VelnetoColourBalanceModes.None] = "None",
        [VelnetoColourBalanceModes.ColourBalance] = "Automatic",
        [VelnetoColourBalanceModes.ColourBalanceAdvanced] = "Automatic - advanced",
    };
}

internal static class VelnetoColourBrightnessModeNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoColourBrightnessModes>()).ToArray();

    public static VelnetoColourBrightnessModes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoColourBrightnessModes input) => _map[input];

    private static readonly ValueMapper<VelnetoColourBrightnessModes, string> _map = new()
    {
        [VelnetoColourBrightnessModes.None] = "None",
        [VelnetoColourBrightnessModes.ManualColourBrightness] = "Manual",
        [VelnetoColourBrightnessModes.AutoColourBrightness] = "Automatic",
    };
}

internal static class VelnetoFeederModeNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoFeederModes>()).ToArray();

    public static VelnetoFeederModes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoFeederModes input) => _map[input];

    /// <summary>
    /// Labels here differ from the member names, so the stored enum value and the shown text must
    /// not be confused.
    /// </summary>
    private static readonly ValueMapper<VelnetoFeederModes, string> _map = new()
    {
        [VelnetoFeederModes.Favour] = "Normal",
        [VelnetoFeederModes.FavourStacking] = "Improved Stacking",
        [VelnetoFeederModes.BadForStacking] = "Best Stacking",
    };
}

internal static class VelnetoJpegQualityOptionNames
{
    public const string Draft = "Draft";
    public const string Good = "Good";
    public const string Better = "Better";
    public const string Best = "Best";
    public const string Superior = "Superior";

    /// <summary>
    /// Ordered from lowest to highest quality, matching the values in ToValue.
    /// </summary>
    public static string[] All => [Draft, Good, Better, Best, Superior];

    /// <summary>
    /// Only the five constants are accepted; any other string throws UnreachableException.
    /// </summary>
    public static int ToValue(string option) => option switch
    {
        Draft => 40,
        Good => 50,
        Better => 80,
        Best => 90,
        Superior => 100,
        _ => throw new UnreachableException(),
    };

    /// <summary>
    /// Each range boundary sits halfway between two neighbouring quality values, so every label's
    /// own value maps back to that label. For example, 80 maps to Better, 70 maps to Better because
    /// it is above 65 and at most 85, and 96 maps to Superior. Zero and negative values map to
    /// Draft.
    /// </summary>
    public static string FromValue(int value) => value switch
    {
        <= 45 => Draft,
        <= 65 => Good,
        <= 85 => Better,
        <= 95 => Best,
        _ => Superior,
    };
}

internal static class VelnetoMultifeedResponseNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoMultifeedResponseTypes>()).ToArray();

    public static VelnetoMultifeedResponseTypes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoMultifeedResponseTypes input) => _map[input];

    /// <summary>
    /// Covers stop, pause, continue and interactive responses; each label is what ToEnum expects
    /// back.
    /// </summary>
    private static readonly ValueMapper<VelnetoMultifeedResponseTypes, string> _map = new()
    {
        [VelnetoMultifeedResponseTypes.Stop] = "Stop Scanning",
        [VelnetoMultifeedResponseTypes.Continue] = "Continue Scanning",
        [VelnetoMultifeedResponseTypes.StopKeepPaperInPath] = "Stop Scanning - leave paper in path",
        [VelnetoMultifeedResponseTypes.StopGenerateImages] = "Stop Scanning - generate image(s)",
        [VelnetoMultifeedResponseTypes.StopKeepPaperAtExit] = "Stop Scanning - leave paper at exit",
        [VelnetoMultifeedResponseTypes.PauseGeneratePages] = "Pause Scanning - generate page(s)",
        [VelnetoMultifeedResponseTypes.PauseKeepPaperInPath] = "Pause Scanning - leave paper in path",
        [VelnetoMultifeedResponseTypes.PauseKeepPaperAtExit] = "Pause Scanning - leave paper at exit",
        [VelnetoMultifeedResponseTypes.Interactive] = "Interactive Multifeed Recovery",
    };
}

internal static class VelnetoOrthogonalRotationNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoOrthogonalRotation>()).ToArray();

    public static VelnetoOrthogonalRotation ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoOrthogonalRotation input) => _map[input];

    /// <summary>
    /// The fixed angles appear as bare numbers, and the automatic modes name the angle they default
    /// to.
    /// </summary>
    private static readonly ValueMapper<VelnetoOrthogonalRotation, string> _map = new()
    {
        [VelnetoOrthogonalRotation.None] = "None",
        [VelnetoOrthogonalRotation._90] = "90",
        [VelnetoOrthogonalRotation._180] = "180",
        [VelnetoOrthogonalRotation._270] = "270",
        [VelnetoOrthogonalRotation.Automatic] = "Automatic",
        [VelnetoOrthogonalRotation.AutomaticDefaultTo90] = "Automatic - default to 90",
        [VelnetoOrthogonalRotation.AutomaticDefaultTo180] = "Automatic - default to 180",
        [VelnetoOrthogonalRotation.AutomaticDefaultTo270] = "Automatic - default to 270",
    };
}

internal static class VelnetoPaperJamResponseNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoPaperJamResponseTypes>()).ToArray();

    public static VelnetoPaperJamResponseTypes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoPaperJamResponseTypes input) => _map[input];

    /// <summary>
    /// Only two responses exist for a paper jam, stopping or pausing.
    /// </summary>
    private static readonly ValueMapper<VelnetoPaperJamResponseTypes, string> _map = new()
    {
        [VelnetoPaperJamResponseTypes.StopScanning] = "Stop Scanning",
        [VelnetoPaperJamResponseTypes.PauseScanning] = "Pause Scanning",
    };
}

internal static class VelnetoSharpenModeNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoSharpenModes>()).ToArray();

    public static VelnetoSharpenModes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoSharpenModes input) => _map[input];

    private static readonly ValueMapper<VelnetoSharpenModes, string> _map = new()
    {
        [VelnetoSharpenModes.None] = "None",
        [VelnetoSharpenModes.Normal] = "Normal",
        [VelnetoSharpenModes.High] = "High",
        [VelnetoSharpenModes.Exaggerated] = "Exaggerated",
    };
}

internal static class VelnetoTransportTimeoutResponseNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<VelnetoTransportTimeoutResponseTypes>()).ToArray();

    public static VelnetoTransportTimeoutResponseTypes ToEnum(string input) => _map[input];

    public static string FromEnum(VelnetoTransportTimeoutResponseTypes input) => _map[input];

    /// <summary>
    /// The wait-for-paper response is a pause variant and has its own label.
    /// </summary>
    private static readonly ValueMapper<VelnetoTransportTimeoutResponseTypes, string> _map = new()
    {
        [VelnetoTransportTimeoutResponseTypes.StopScanning] = "Stop Scanning",
        [VelnetoTransportTimeoutResponseTypes.PauseScanning] = "Pause Scanning",
        [VelnetoTransportTimeoutResponseTypes.PauseScanningWaitForPaper] = "Pause Scanning - wait for paper",
    };
}

internal static class NoiseFilterNames
{
    public static string[] All => _map.Lookup(Enum.GetValues<NoiseFilterModes>()).ToArray();

    public static NoiseFilterModes ToEnum(string input) => _map[input];

    public static string FromEnum(NoiseFilterModes input) => _map[input];

    /// <summary>
    /// Noise filter modes use the same two-way label mapping as the scanner settings above.
    /// </summary>
    private static readonly ValueMapper<NoiseFilterModes, string> _map = new()
    {
        [NoiseFilterModes.None] = "None",
        [NoiseFilterModes.Auto] = "Auto",
        [NoiseFilterModes.SingleLonePixel] = "Lone Pixel",
        [NoiseFilterModes.MajorityRule] = "Majority Rule",
    };
}
