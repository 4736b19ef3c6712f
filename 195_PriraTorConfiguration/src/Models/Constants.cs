using System.Collections.Generic;

namespace PriraTor.Configuration.Models;

/// <summary>
/// This class holds strings that will be used throughout the module.
/// </summary>
public class Constants
{
    /// <summary>
    /// The name of the default item.
    /// </summary>
    public const string DEFAULT_ITEM = "_Default";

    /// <summary>
    /// The name of the default profile.
    /// </summary>
    public const string DEFAULT_PROFILE_NAME = "Default";

    /// <summary>
    /// Already existing (hence retained) but deprecated version of NONE_OPTION.
    /// </summary>
    public const string NONE_OPTION_DEPRECATED = "(None)";

    /// <summary>
    /// A string for the (none) option.
    /// </summary>
    public const string NONE_OPTION = "(none)"; // for concistency sake prefer this option.

    /// <summary>
    /// Upper-case version of NONE_OPTION.
    /// </summary>
    public const string NONE_OPTION_UPPER = "(NONE)";

    /// <summary>
    /// This is the name of the rule that is automatically created and used when no other rules match.
    /// </summary>
    public const string UNMATCHED_RULE_NAME = "UNMATCHED";

    /// <summary>
    /// This section name is used as a string key, so changing it breaks lookups of the existing
    /// name.
    /// </summary>
    public const string ANNOTATIONS_SECTION = "Annotations";

    /// <summary>
    /// List of Supported Extensions on a document.
    /// </summary>
    public static readonly List<string> SUPPORTED_EXTENSION_LIST = new()
    {
        "*.tif",
        "*.tiff",
        "*.jpg",
        "*.jpeg",
        "*.jp2",
        "*.pdf",
        "*.bmp",
        "*.gif",
        "*.png"
    };

    /// <summary>
    /// SUPPORTED_EXTENSION_LIST but joined together with a pipe. Useful for document providers that need to know what
    /// file types to import.
    /// </summary>
    public static readonly string SUPPORTED_EXTENSIONS =
        string.Join("|", SUPPORTED_EXTENSION_LIST);

    /// <summary>
    /// These names are file types rather than extensions. JPEG covers both jpg and jpeg, and TIFF
    /// covers both tif and tiff, so this list is shorter than the extension list.
    /// </summary>
    public static readonly List<string> SUPPORTED_FILETYPE_LIST = new()
    {
        "TIFF",
        "JPEG",
        "JPEG2000",
        "PDF",
        "BITMAP",
        "GIF",
        "PNG"
    };
}
