/*
 * Enumerations that map each named option to an integer; most fix their values explicitly, while
 * MFAuthType numbers its members implicitly and gives two of the values a second name.
 */
namespace CyviRel.WebApi.Models;

public enum MFACLMode
{
    Simple = 0,
    AutomaticPermissionsWithComponents = 1,
}

public enum MFAuthType
{
    /// <summary>
    /// Implicit numbering makes Unknown 0 through SpecificCyviRelUser 3; the two aliases reuse 2
    /// and 3, so either name may print.
    /// </summary>
    Unknown,
    
    LoggedOnWindowsUser,
    
    SpecificWindowsUser,
    
    SpecificCyviRelUser,

    // The names the connector's client side (129) uses for the two specific-user logins.
    MFAuthTypeSpecificWindowsUser = SpecificWindowsUser,
    MFAuthTypeSpecificCyviRelUser = SpecificCyviRelUser,
}

public enum MFAutomaticValueType
{
    None = 0,
    CalculatedWithPlaceholders = 1,
    CalculatedWithVBScript = 2,
    AutoNumberSimple = 3,
    WithVBScript = 4,
}

public enum MFCheckOutStatus
{
    CheckedIn = 0,
    CheckedOut = 1,
    CheckedOutToMe = 2,
}

public enum MFFolderContentItemType
{
    Unknown = 0,
    ViewFolder = 1,
    PropertyFolder = 2,
    TraditionalFolder = 3,
    ObjectVersion = 4,
}

public enum MFObjectVersionFlag
{
    None = 0,
    Completed = 1,
    HasRelatedObjects = 2,
}

public enum MFRefreshStatus
{
    None = 0,
    Quick = 1,
    Full = 2,
}
