/*
 * Translates between the Velneto scanner-option enums and their display names, with one group each
 * for protection level, background smoothing, foreground boldness, auto colour sensitivity,
 * document type and paper source. Each group has a ToName switch and a FromName switch that
 * inverts it over the same private constants, plus a getter for the list of names. Four of the
 * lists are built by running Enum.GetValues through the ToName switch, while the boldness and
 * protection lists are fixed arrays. Unknown enum values and unmatched strings, including null,
 * throw ArgumentException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// Suppresses the named static-analysis rule for the whole class; it changes nothing at run
    /// time.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1450:Private fields only used as local variables in methods should become local variables", Justification = "<Pending>")]
    internal static class Velneto
    {
        #region Private Constants

        // Auto Color Detection sensitivity values
        private const string AUTO_COLOUR_SENSITIVITY_LOW = "Low";
        /// <summary>
        /// AutoColourSensitivityFromName matches these strings exactly and case-sensitively, so
        /// "Medium" maps to Medium, but "medium", " Medium" or null fall to the discard arm and
        /// throw ArgumentException.
        /// </summary>
        private const string AUTO_COLOUR_SENSITIVITY_MEDIUM = "Medium";
        /// <summary>
        /// The sensitivity error message does not include the value that failed, unlike the
        /// boldness and protection-level messages.
        /// </summary>
        private const string AUTO_COLOUR_SENSITIVITY_HIGH = "High";
        /// <summary>
        /// Custom must stay in both sensitivity switches, because GetAutoColourSensitivityOptions
        /// passes every enum value from Enum.GetValues through AutoColourSensitivityToName, so an
        /// enum member without an arm makes the whole list call throw. Enum.GetValues orders the
        /// values by their underlying numbers, which sets the order of the returned names.
        /// </summary>
        private const string AUTO_COLOUR_SENSITIVITY_CUSTOM = "Custom";

        // Background Smoothing values
        private const string BACKGROUND_SMOOTHING_MODE_NONE = "None";
        /// <summary>
        /// Smoothing mode Normal is shown as "Automatic", so the constant name, the enum member and
        /// the display text all differ; BackgroundSmoothingModeFromName("Automatic") returns
        /// VelnetoBkgdSmoothingModes.Normal.
        /// </summary>
        private const string BACKGROUND_SMOOTHING_MODE_BASIC = "Automatic";
        /// <summary>
        /// The smoothing list comes from Enum.GetValues through BackgroundSmoothingModeToName, so
        /// adding a VelnetoBkgdSmoothingModes member needs a new constant and arms in both
        /// switches, or GetBackgroundSmoothingModeNames throws.
        /// </summary>
        private const string BACKGROUND_SMOOTHING_MODE_ADVANCED = "Automatic - advanced";

        // Foreground Boldness values
        private const string FOREGROUND_BOLDNESS_MODE_NONE = "None";
        /// <summary>
        /// These texts equal the background smoothing ones but are separate constants feeding
        /// separate switches, so editing one group leaves the other's names and parsing unchanged.
        /// </summary>
        private const string FOREGROUND_BOLDNESS_MODE_BASIC = "Automatic";
        /// <summary>
        /// GetForegroundBoldnessModeNames returns a fixed array of these three constants rather
        /// than enumerating VelnetoForegroundBoldnessModes, so a new enum member is not listed
        /// until it is added to that array as well as to both switches.
        /// </summary>
        private const string FOREGROUND_BOLDNESS_MODE_ADVANCED = "Automatic - advanced";

        // Document Type values
        private const string DOCUMENT_TYPE_NONE = "(ignore)";
        /// <summary>
        /// The document type None is shown as "(ignore)" rather than "None", and
        /// DocumentTypeFromName accepts only that bracketed text for it.
        /// </summary>
        private const string DOCUMENT_TYPE_PHOTO = "Photograph";
        /// <summary>
        /// Within one group every text must differ, since a repeated constant in a FromName switch
        /// leaves a later arm unreachable, which the compiler reports as an error for switch
        /// expressions.
        /// </summary>
        private const string DOCUMENT_TYPE_TEXT = "Text";
        /// <summary>
        /// Text with Graphics maps to the abbreviated enum member TxGr in both directions.
        /// </summary>
        private const string DOCUMENT_TYPE_TEXT_GRAPHICS = "Text with Graphics";
        /// <summary>
        /// Text with Photographs maps to TxPt; GetDocumentTypeOptions returns one name per
        /// VelnetoDocumentTypes value, in the order Enum.GetValues yields them.
        /// </summary>
        private const string DOCUMENT_TYPE_TEXT_PHOTO = "Text with Photographs";

        // Paper Source values
        private const string PAPER_SOURCE_DEFAULT = "(default)";
        /// <summary>
        /// PAPER_SOURCE_DEFAULT, shown as "(default)", and "Auto" are separate choices that map to
        /// VelnetoPaperSources.Default and Auto respectively.
        /// </summary>
        private const string PAPER_SOURCE_AUTO = "Auto";
        /// <summary>
        /// ADF is shown as "Document Feeder", so PaperSourceFromName("Document Feeder") returns
        /// VelnetoPaperSources.ADF.
        /// </summary>
        private const string PAPER_SOURCE_ADF = "Document Feeder";
        /// <summary>
        /// PaperSourceToName and PaperSourceFromName have one arm per constant in this group,
        /// fourteen each, and invert each other, so converting any listed enum value to a name and
        /// back gives the same value.
        /// </summary>
        private const string PAPER_SOURCE_FLATBED = "Flatbed";
        /// <summary>
        /// The plain sheet-count names belong to the ElevatorManual members, so "100 Sheets" maps
        /// to ElevatorManual100.
        /// </summary>
        private const string PAPER_SOURCE_ELEVATOR_100_SHEETS = "100 Sheets";
        /// <summary>
        /// Each elevator capacity appears twice, once manual and once automatic, and only the
        /// "Automatic - " prefix tells them apart when parsing.
        /// </summary>
        private const string PAPER_SOURCE_ELEVATOR_250_SHEETS = "250 Sheets";
        /// <summary>
        /// The sheet count is part of the text, so adding a capacity needs a constant and arms in
        /// both switches for each of its manual and automatic forms.
        /// </summary>
        private const string PAPER_SOURCE_ELEVATOR_300_SHEETS = "300 Sheets";
        private const string PAPER_SOURCE_ELEVATOR_500_SHEETS = "500 Sheets";
        private const string PAPER_SOURCE_ELEVATOR_750_SHEETS = "750 Sheets";
        /// <summary>
        /// "Automatic - 100 Sheets" maps to ElevatorAutomatic100, the automatic counterpart of "100
        /// Sheets".
        /// </summary>
        private const string PAPER_SOURCE_AUTOMATIC_100_SHEETS = "Automatic - 100 Sheets";
        /// <summary>
        /// As with every name here, matching is ordinal and case-sensitive, so "automatic - 250
        /// sheets" throws ArgumentException.
        /// </summary>
        private const string PAPER_SOURCE_AUTOMATIC_250_SHEETS = "Automatic - 250 Sheets";
        private const string PAPER_SOURCE_AUTOMATIC_300_SHEETS = "Automatic - 300 Sheets";
        private const string PAPER_SOURCE_AUTOMATIC_500_SHEETS = "Automatic - 500 Sheets";
        /// <summary>
        /// GetPaperSourceOptions runs every VelnetoPaperSources value through PaperSourceToName, so
        /// any enum member lacking a constant here and an arm in both switches makes the whole
        /// option list throw ArgumentException.
        /// </summary>
        private const string PAPER_SOURCE_AUTOMATIC_750_SHEETS = "Automatic - 750 Sheets";

        // Intelligent Document Protection Level values
        private const string INTELLIGENT_PROTECTION_LEVEL_NONE = "None";
        /// <summary>
        /// The protection levels are listed from a fixed array in None, Minimum, Normal, Maximum
        /// order, independent of the enum's numeric values.
        /// </summary>
        private const string INTELLIGENT_PROTECTION_LEVEL_MINIMUM = "Minimum";
        /// <summary>
        /// IntelligentDocumentProtectionLevelFromName returns Normal only for exactly "Normal"; any
        /// other text, including empty or null, throws ArgumentException with the input quoted in
        /// the message.
        /// </summary>
        private const string INTELLIGENT_PROTECTION_LEVEL_NORMAL = "Normal";
        /// <summary>
        /// Renaming any of these constants changes both the text produced and the text accepted, so
        /// a name produced under the old spelling no longer parses.
        /// </summary>
        private const string INTELLIGENT_PROTECTION_LEVEL_MAXIMUM = "Maximum";

        #endregion Private Constants

        #region Internal Methods

        /// <summary>
        /// Get the available intelligent document protection levels
        /// </summary>
        internal static string[] GetIntelligentDocumentProtectionLevelNames() => new string[]
        {
            INTELLIGENT_PROTECTION_LEVEL_NONE,
            INTELLIGENT_PROTECTION_LEVEL_MINIMUM,
            INTELLIGENT_PROTECTION_LEVEL_NORMAL,
            INTELLIGENT_PROTECTION_LEVEL_MAXIMUM
        };

        /// <summary>
        /// Lookup the enum value against an intelligent document protection level
        /// </summary>
        internal static string IntelligentDocumentProtectionLevelToName(VelnetoIntelligentDocumentProtectionLevels input) => input switch
        {
            VelnetoIntelligentDocumentProtectionLevels.None => INTELLIGENT_PROTECTION_LEVEL_NONE,
            VelnetoIntelligentDocumentProtectionLevels.Minimum => INTELLIGENT_PROTECTION_LEVEL_MINIMUM,
            VelnetoIntelligentDocumentProtectionLevels.Normal => INTELLIGENT_PROTECTION_LEVEL_NORMAL,
            VelnetoIntelligentDocumentProtectionLevels.Maximum => INTELLIGENT_PROTECTION_LEVEL_MAXIMUM,
            _ => throw new ArgumentException($"Invalid intelligent document protection level '{input}'")
        };

        /// <summary>
        /// Lookup the integer value against an intelligent document protection level
        /// taken from the profile file.
        /// </summary>
        internal static VelnetoIntelligentDocumentProtectionLevels IntelligentDocumentProtectionLevelFromName(string input) => input switch
        {
            INTELLIGENT_PROTECTION_LEVEL_NONE => VelnetoIntelligentDocumentProtectionLevels.None,
            INTELLIGENT_PROTECTION_LEVEL_MINIMUM => VelnetoIntelligentDocumentProtectionLevels.Minimum,
            INTELLIGENT_PROTECTION_LEVEL_NORMAL => VelnetoIntelligentDocumentProtectionLevels.Normal,
            INTELLIGENT_PROTECTION_LEVEL_MAXIMUM => VelnetoIntelligentDocumentProtectionLevels.Maximum,
            _ => throw new ArgumentException($"Invalid intelligent document protection level '{input}'")
        };

        /// <summary>
        /// Get the names of the supported background smoothing modes
        /// </summary>
        internal static string[] GetBackgroundSmoothingModeNames() => Array.ConvertAll(
            (VelnetoBkgdSmoothingModes[])Enum.GetValues(typeof(VelnetoBkgdSmoothingModes)),
            enum_value => BackgroundSmoothingModeToName(enum_value));

        /// <summary>
        /// Lookup the name value against a background smoothing mode
        /// </summary>
        internal static string BackgroundSmoothingModeToName(VelnetoBkgdSmoothingModes smoothing_mode) => smoothing_mode switch
        {
            VelnetoBkgdSmoothingModes.None => BACKGROUND_SMOOTHING_MODE_NONE,
            VelnetoBkgdSmoothingModes.Normal => BACKGROUND_SMOOTHING_MODE_BASIC,
            VelnetoBkgdSmoothingModes.Advanced => BACKGROUND_SMOOTHING_MODE_ADVANCED,
            _ => throw new ArgumentException("Invalid background smoothing mode")
        };

        /// <summary>
        /// Lookup the mode against a background smoothing mode name
        /// </summary>
        internal static VelnetoBkgdSmoothingModes BackgroundSmoothingModeFromName(string smoothing_mode) => smoothing_mode switch
        {
            BACKGROUND_SMOOTHING_MODE_NONE => VelnetoBkgdSmoothingModes.None,
            BACKGROUND_SMOOTHING_MODE_BASIC => VelnetoBkgdSmoothingModes.Normal,
            BACKGROUND_SMOOTHING_MODE_ADVANCED => VelnetoBkgdSmoothingModes.Advanced,
            _ => throw new ArgumentException("Invalid background smoothing mode")
        };

        /// <summary>
        /// Get the names of the supported foreground boldness modes
        /// </summary>
        internal static string[] GetForegroundBoldnessModeNames() => new string[]
        {
            FOREGROUND_BOLDNESS_MODE_NONE,
            FOREGROUND_BOLDNESS_MODE_BASIC,
            FOREGROUND_BOLDNESS_MODE_ADVANCED
        };

        /// <summary>
        /// Lookup the name value against a foreground boldness mode
        /// </summary>
        internal static string ForegroundBoldnessModeToName(VelnetoForegroundBoldnessModes input) => input switch
        {
            VelnetoForegroundBoldnessModes.None => FOREGROUND_BOLDNESS_MODE_NONE,
            VelnetoForegroundBoldnessModes.Normal => FOREGROUND_BOLDNESS_MODE_BASIC,
            VelnetoForegroundBoldnessModes.Advanced => FOREGROUND_BOLDNESS_MODE_ADVANCED,
            _ => throw new ArgumentException($"Invalid foreground boldness mode '{input}'")
        };

        /// <summary>
        /// Lookup the mode against a foreground boldness mode name
        /// </summary>
        internal static VelnetoForegroundBoldnessModes ForegroundBoldnessModeFromName(string input) => input switch
        {
            FOREGROUND_BOLDNESS_MODE_NONE => VelnetoForegroundBoldnessModes.None,
            FOREGROUND_BOLDNESS_MODE_BASIC => VelnetoForegroundBoldnessModes.Normal,
            FOREGROUND_BOLDNESS_MODE_ADVANCED => VelnetoForegroundBoldnessModes.Advanced,
            _ => throw new ArgumentException($"Invalid foreground boldness mode '{input}'")
        };

        /// <summary>
        /// Get the names of the supported auto colour sensitivities
        /// </summary>
        internal static string[] GetAutoColourSensitivityOptions() => Array.ConvertAll(
            (VelnetoAutoColourSensitivities[])Enum.GetValues(typeof(VelnetoAutoColourSensitivities)),
            enum_value => AutoColourSensitivityToName(enum_value));

        /// <summary>
        /// Lookup the name of an auto colour sensitivity
        /// </summary>
        internal static string AutoColourSensitivityToName(VelnetoAutoColourSensitivities acd_sensitivity) => acd_sensitivity switch
        {
            VelnetoAutoColourSensitivities.Low => AUTO_COLOUR_SENSITIVITY_LOW,
            VelnetoAutoColourSensitivities.Medium => AUTO_COLOUR_SENSITIVITY_MEDIUM,
            VelnetoAutoColourSensitivities.High => AUTO_COLOUR_SENSITIVITY_HIGH,
            VelnetoAutoColourSensitivities.Custom => AUTO_COLOUR_SENSITIVITY_CUSTOM,
            _ => throw new ArgumentException("Invalid auto colour sensitivity value")
        };

        /// <summary>
        /// Lookup the mode against an auto colour sensitivity name
        /// </summary>
        internal static VelnetoAutoColourSensitivities AutoColourSensitivityFromName(string acd_sensitivity) => acd_sensitivity switch
        {
            AUTO_COLOUR_SENSITIVITY_LOW => VelnetoAutoColourSensitivities.Low,
            AUTO_COLOUR_SENSITIVITY_MEDIUM => VelnetoAutoColourSensitivities.Medium,
            AUTO_COLOUR_SENSITIVITY_HIGH => VelnetoAutoColourSensitivities.High,
            AUTO_COLOUR_SENSITIVITY_CUSTOM => VelnetoAutoColourSensitivities.Custom,
            _ => throw new ArgumentException("Invalid auto colour sensitivity value")
        };

        /// <summary>
        /// Get the names of the supported document types
        /// </summary>
        internal static string[] GetDocumentTypeOptions() => Array.ConvertAll(
            (VelnetoDocumentTypes[])Enum.GetValues(typeof(VelnetoDocumentTypes)),
            enum_value => DocumentTypeToName(enum_value));

        /// <summary>
        /// Lookup the name of a document type
        /// </summary>
        internal static string DocumentTypeToName(VelnetoDocumentTypes document_type) => document_type switch
        {
            VelnetoDocumentTypes.None => DOCUMENT_TYPE_NONE,
            VelnetoDocumentTypes.Photo => DOCUMENT_TYPE_PHOTO,
            VelnetoDocumentTypes.Text => DOCUMENT_TYPE_TEXT,
            VelnetoDocumentTypes.TxGr => DOCUMENT_TYPE_TEXT_GRAPHICS,
            VelnetoDocumentTypes.TxPt => DOCUMENT_TYPE_TEXT_PHOTO,
            _ => throw new ArgumentException("Invalid VelnetoDocumentTypes value")
        };

        /// <summary>
        /// Lookup the value of a document type name
        /// </summary>
        internal static VelnetoDocumentTypes DocumentTypeFromName(string document_type) => document_type switch
        {
            DOCUMENT_TYPE_NONE => VelnetoDocumentTypes.None,
            DOCUMENT_TYPE_PHOTO => VelnetoDocumentTypes.Photo,
            DOCUMENT_TYPE_TEXT => VelnetoDocumentTypes.Text,
            DOCUMENT_TYPE_TEXT_GRAPHICS => VelnetoDocumentTypes.TxGr,
            DOCUMENT_TYPE_TEXT_PHOTO => VelnetoDocumentTypes.TxPt,
            _ => throw new ArgumentException("Invalid VelnetoDocumentTypes value")
        };

        /// <summary>
        /// Get the names of the supported paper sources
        /// </summary>
        internal static string[] GetPaperSourceOptions() => Array.ConvertAll(
            (VelnetoPaperSources[])Enum.GetValues(typeof(VelnetoPaperSources)),
            enum_value => PaperSourceToName(enum_value));

        /// <summary>
        /// Lookup the name of a paper source
        /// </summary>
        internal static string PaperSourceToName(VelnetoPaperSources paper_source) => paper_source switch
        {
            VelnetoPaperSources.Default => PAPER_SOURCE_DEFAULT,
            VelnetoPaperSources.Auto => PAPER_SOURCE_AUTO,
            VelnetoPaperSources.ADF => PAPER_SOURCE_ADF,
            VelnetoPaperSources.Flatbed => PAPER_SOURCE_FLATBED,
            VelnetoPaperSources.ElevatorManual100 => PAPER_SOURCE_ELEVATOR_100_SHEETS,
            VelnetoPaperSources.ElevatorManual250 => PAPER_SOURCE_ELEVATOR_250_SHEETS,
            VelnetoPaperSources.ElevatorManual300 => PAPER_SOURCE_ELEVATOR_300_SHEETS,
            VelnetoPaperSources.ElevatorManual500 => PAPER_SOURCE_ELEVATOR_500_SHEETS,
            VelnetoPaperSources.ElevatorManual750 => PAPER_SOURCE_ELEVATOR_750_SHEETS,
            VelnetoPaperSources.ElevatorAutomatic100 => PAPER_SOURCE_AUTOMATIC_100_SHEETS,
            VelnetoPaperSources.ElevatorAutomatic250 => PAPER_SOURCE_AUTOMATIC_250_SHEETS,
            VelnetoPaperSources.ElevatorAutomatic300 => PAPER_SOURCE_AUTOMATIC_300_SHEETS,
            VelnetoPaperSources.ElevatorAutomatic500 => PAPER_SOURCE_AUTOMATIC_500_SHEETS,
            VelnetoPaperSources.ElevatorAutomatic750 => PAPER_SOURCE_AUTOMATIC_750_SHEETS,
            _ => throw new ArgumentException("Invalid VelnetoPaperSources value"),
        };

        /// <summary>
        /// Lookup the value of a paper source name
        /// </summary>
        internal static VelnetoPaperSources PaperSourceFromName(string paper_source) => paper_source switch
        {
            PAPER_SOURCE_DEFAULT => VelnetoPaperSources.Default,
            PAPER_SOURCE_AUTO => VelnetoPaperSources.Auto,
            PAPER_SOURCE_ADF => VelnetoPaperSources.ADF,
            PAPER_SOURCE_FLATBED => VelnetoPaperSources.Flatbed,
            PAPER_SOURCE_ELEVATOR_100_SHEETS => VelnetoPaperSources.ElevatorManual100,
            PAPER_SOURCE_ELEVATOR_250_SHEETS => VelnetoPaperSources.ElevatorManual250,
            PAPER_SOURCE_ELEVATOR_300_SHEETS => VelnetoPaperSources.ElevatorManual300,
            PAPER_SOURCE_ELEVATOR_500_SHEETS => VelnetoPaperSources.ElevatorManual500,
            PAPER_SOURCE_ELEVATOR_750_SHEETS => VelnetoPaperSources.ElevatorManual750,
            PAPER_SOURCE_AUTOMATIC_100_SHEETS => VelnetoPaperSources.ElevatorAutomatic100,
            PAPER_SOURCE_AUTOMATIC_250_SHEETS => VelnetoPaperSources.ElevatorAutomatic250,
            PAPER_SOURCE_AUTOMATIC_300_SHEETS => VelnetoPaperSources.ElevatorAutomatic300,
            PAPER_SOURCE_AUTOMATIC_500_SHEETS => VelnetoPaperSources.ElevatorAutomatic500,
            PAPER_SOURCE_AUTOMATIC_750_SHEETS => VelnetoPaperSources.ElevatorAutomatic750,
            _ => throw new ArgumentException("Invalid VelnetoPaperSources value")
        };
        #endregion
    }
}
