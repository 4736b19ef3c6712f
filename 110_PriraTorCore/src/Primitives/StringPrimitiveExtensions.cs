// Written for the build (not shipped): the string test the desktop client's (210) KFI form calls.
namespace PriraTor.Core.Primitives;

public static class StringPrimitiveExtensions
{
    /// <summary>True when the text holds at least one character.</summary>
    public static bool IsNotNullOrEmpty(this string? value) => !string.IsNullOrEmpty(value);
}
