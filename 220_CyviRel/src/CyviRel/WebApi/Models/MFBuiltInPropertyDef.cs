namespace CyviRel.WebApi.Models;

/// <summary>
/// The vault's built-in property definitions that an upload sets on a new object (written for the build from its
/// callers: 129's service upload names them, and its client upload sends the same ids as the literals 0, 100 and 22).
/// </summary>
public enum MFBuiltInPropertyDef
{
    MFBuiltInPropertyDefNameOrTitle = 0,
    MFBuiltInPropertyDefSingleFile = 22,
    MFBuiltInPropertyDefClass = 100,
}
