namespace CyviRel.WebApi.Models;

/// <summary>
/// Data type of a property definition or typed value (written for the build from its callers: the
/// upload actions map field types from it). FloatingPoint is the name the client actions use for Floating.
/// </summary>
public enum MFDataType
{
    Text,
    Integer,
    Floating,
    FloatingPoint = Floating,
    Date,
    Time,
    Boolean,
    Lookup,
    MultiSelectLookup,
    Integer64,
}
