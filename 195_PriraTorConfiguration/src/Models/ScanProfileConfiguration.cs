/*
 * Holds one scanner profile's settings: image adjustment, paper size, feeder and duplex options,
 * driver-specific tuning and free-form driver settings lists. Properties with initializers start
 * at the values shown. The rest start at their type's default, so on a new profile those flags are
 * off, those numbers are zero and those enums are at their zero value. DefaultList supplies a
 * starting list of profiles, and DeepClone gives an editable copy whose lists are separate from
 * this instance's.
 */
namespace PriraTor.Configuration.Models;

public sealed class ScanProfileConfiguration
{
    public int Brightness { get; set; } = 128;
    public bool CloseTwainAfterScan { get; set; } = true;
    public int Contrast { get; set; } = 128;
    public double CustomHeight { get; set; } = 11.0;
    public double CustomWidth { get; set; } = 8.5;
    public int Density { get; set; } = 300;
    public bool DisplayImagesForHighSpeedQA { get; set; } = true;
    public double DoubleFeedDetectionLength { get; set; } = 11.69;
    public DoubleFeedDetectionSensitivities DoubleFeedDetectionSensitivity { get; set; } = DoubleFeedDetectionSensitivities.Medium;
    /// <summary>
    /// Dropout and HalfTones start as the literal text (None) rather than an empty string, so a
    /// test for empty treats a fresh profile as having a value set.
    /// </summary>
    public string Dropout { get; set; } = "(None)";
    public bool EnableJpegTransferScanMode { get; set; } = true;
    public string HalfTones { get; set; } = "(None)";
    public string ImprinterString { get; set; } = string.Empty;
    public double ImprinterVerticalOffset { get; set; } = 0.2;
    public string IsisConnectionName { get; set; } = string.Empty;
    /// <summary>
    /// Each of the five List&lt;string&gt; settings (IsisCustomTags, IsisIniSettings,
    /// TwainCustomCapabilities, TwainCustomDataSettings, TwainIniSettings) starts as a new empty
    /// list per instance; DeepClone copies each one, so they must stay non-null.
    /// </summary>
    public List<string> IsisCustomTags { get; set; } = new();
    public string IsisCustomTagsComments { get; set; } = string.Empty;
    /// <summary>
    /// DeepClone carries PathSetting values over by reference, so IsisIniPath and TwainIniPath are
    /// shared between a profile and its copy.
    /// </summary>
    public PathSetting IsisIniPath { get; set; } = PathSetting.Empty;
    public List<string> IsisIniSettings { get; set; } = new();
    public string IsisIniSettingsComments { get; set; } = string.Empty;
    public int IsisScannerSpeed { get; set; } = 1;
    public int CanonAutoColourSaturationLevel { get; set; } = 2;
    public int CanonAutoColourProportion { get; set; } = 2;
    public int VelnetoAutoColourAmount { get; set; } = 1;
    public VelnetoAutoColourSensitivities VelnetoAutoColourContent { get; set; } = VelnetoAutoColourSensitivities.MediumSensitivity;
    public int VelnetoAutoColourThreshold { get; set; } = 50;
    public VelnetoDocumentTypes VelnetoDocumentType { get; set; } = VelnetoDocumentTypes.TextWithGraphics;
    public VelnetoMultifeedResponseTypes VelnetoMultifeedResponse { get; set; } = VelnetoMultifeedResponseTypes.EndOfJob;
    public VelnetoColourBrightnessModes VelnetoColourBrightnessMode { get; set; } = VelnetoColourBrightnessModes.Manual;
    /// <summary>
    /// Name starts empty; DefaultList sets it to Default for the one profile it creates.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public string PaperSize { get; set; } = "Auto";
    public int QAEveryNthImage { get; set; } = 1;
    /// <summary>
    /// Scanner starts as the literal text NONE, not the (None) spelling used for Dropout and
    /// HalfTones.
    /// </summary>
    public string Scanner { get; set; } = "NONE";
    /// <summary>
    /// The ScannerHas flags in this group start true, while ScannerHasAutoColour,
    /// ScannerHasHalfTones and ScannerHasManualDuplex further down start false.
    /// </summary>
    public bool ScannerHasADF { get; set; } = true;
    public bool ScannerHasBrightness { get; set; } = true;
    public bool ScannerHasColour { get; set; } = true;
    public bool ScannerHasContrast { get; set; } = true;
    public bool ScannerHasDuplex { get; set; } = true;
    public bool ScannerHasThreshold { get; set; } = true;
    public int ScannerJpegQualityFactor { get; set; } = 75;
    public int Threshold { get; set; } = 128;
    public List<string> TwainCustomCapabilities { get; set; } = new();
    public string TwainCustomCapsComments { get; set; } = string.Empty;
    public string TwainCustomDataComments { get; set; } = string.Empty;
    public List<string> TwainCustomDataSettings { get; set; } = new();
    public PathSetting TwainIniPath { get; set; } = PathSetting.Empty;
    public List<string> TwainIniSettings { get; set; } = new();
    public string TwainIniSettingsComments { get; set; } = string.Empty;
    public bool UseADF { get; set; } = true;

    public string UseEnhancementProfile { get; set; } = "Default";
    public bool UseScannerScanAhead { get; set; } = true;
    public bool UseTwainSettings { get; set; } = true;

    public string VendorProfileId { get; set; } = string.Empty;

    /// <summary>
    /// No initializers from here on: each bool starts false, each number 0 and each enum at its
    /// zero value, which need not be a declared member.
    /// </summary>
    public bool AutoAppend { get; set; }
    public bool AutoBrightness { get; set; }
    public bool AutoDiscardBlankPages { get; set; }
    public bool AutomaticRotate { get; set; }
    public bool AutoSenseMedium { get; set; }
    public double CustomX { get; set; }
    public double CustomY { get; set; }
    public bool DisplayScanCount { get; set; }
    public bool DisplayScanFormIfUsingJobButtons { get; set; }
    public DoubleFeedDetectionTypes DoubleFeedDetectionType { get; set; }
    public bool DuplexFlipRearPage { get; set; }
    public bool EnableMicr { get; set; }
    public int FujitsuAutoColourSensitivity { get; set; }
    public bool CanonBackgroundSmoothing { get; set; }
    public int VelnetoBkgdSmoothingAggressiveness { get; set; }
    public VelnetoBkgdSmoothingModes VelnetoBkgdSmoothingMode { get; set; }
    public int VelnetoForegroundBoldnessAggressiveness { get; set; }
    public VelnetoForegroundBoldnessModes VelnetoForegroundBoldnessMode { get; set; }
    public VelnetoFeederModes VelnetoFeederMode { get; set; }
    public VelnetoIntelligentDocumentProtectionLevels VelnetoIntelligentDocumentProtectionLevel { get; set; }
    public VelnetoOrthogonalRotation VelnetoOrthogonalRotation { get; set; }
    public VelnetoPaperJamResponseTypes VelnetoPaperJamResponse { get; set; }
    public VelnetoPaperSources VelnetoPaperSource { get; set; }
    public VelnetoTransportTimeoutResponseTypes VelnetoTransportTimeoutResponse { get; set; }
    public VelnetoColourBalanceModes VelnetoColourBalanceMode { get; set; }
    public int VelnetoColourBalanceAutomaticAggressiveness { get; set; }
    public VelnetoSharpenModes VelnetoSharpen { get; set; }
    public VelnetoBlankPageModes VelnetoBlankPageMode { get; set; }
    public int VelnetoBlankPageCompressedSize { get; set; }
    public int VelnetoBlankPageContentPercent { get; set; }
    public bool VelnetoStreakRemoval { get; set; }
    public int VelnetoStreakRemovalAggressiveness { get; set; }
    /// <summary>
    /// LastDensity starts at 0 while Density starts at 300, so the two differ on a new profile.
    /// </summary>
    public int LastDensity { get; set; }
    public NoiseFilterModes NoiseFilter { get; set; }
    public PunchHoleRemovalModes PunchHoleRemovalMode { get; set; }
    public int ScanDelaySeconds { get; set; }
    public ScannerDriverTypes ScannerDriverType { get; set; }
    public bool ScannerHasAutoColour { get; set; }
    public bool ScannerHasHalfTones { get; set; }
    public bool ScannerHasManualDuplex { get; set; }
    public int ScannerTransportTimeoutSeconds { get; set; }
    public TwainDsmVersions TwainDsmVersion { get; set; }
    public ScanColourModes UseColour { get; set; }
    public bool UseCustomScannerSettings { get; set; }
    public bool UseDuplex { get; set; }
    public bool UseFastQARendering { get; set; }
    public bool UseImprinter { get; set; }
    public bool UseISISNetworkServer { get; set; }
    public bool UseLandscape { get; set; }
    public bool UseManualDuplex { get; set; }
    public bool UseScannerDeskew { get; set; }
    public bool UseScannerDynamicThreshold { get; set; }
    public bool UseScannerNegateImage { get; set; }
    public bool UseScannerTransportTimeout { get; set; }
    public bool UseTWAINMemoryTransferMode { get; set; }

    /// <summary>
    /// Each call builds a new list holding one new profile named Default, so a caller can change
    /// the result without touching any other caller's copy.
    /// </summary>
    public static List<ScanProfileConfiguration> DefaultList()
    {
        return new List<ScanProfileConfiguration> { new ScanProfileConfiguration { Name = "Default" } };
    }

    public ScanProfileConfiguration DeepClone()
    {
        // MemberwiseClone copies every value and reference. Strings are immutable, and enums,
        // numbers and bools are values, so at this point only the lists and the two PathSetting
        // properties are still shared.
        var copy = (ScanProfileConfiguration)MemberwiseClone();

        // Each list is replaced by a ToList copy, so adding or removing items on the clone leaves
        // this profile's lists unchanged; a null list here makes ToList throw
        // ArgumentNullException.
        copy.IsisCustomTags = this.IsisCustomTags.ToList();
        copy.IsisIniSettings = this.IsisIniSettings.ToList();
        copy.TwainCustomCapabilities = this.TwainCustomCapabilities.ToList();
        copy.TwainCustomDataSettings = this.TwainCustomDataSettings.ToList();
        copy.TwainIniSettings = this.TwainIniSettings.ToList();

        return copy;
    }
}
