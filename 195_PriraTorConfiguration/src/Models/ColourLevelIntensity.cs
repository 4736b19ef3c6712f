/*
 * Holds a red, green and blue intensity adjustment, each limited to -255..255, and converts it to
 * and from a comma-separated text form.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;

namespace PriraTor.Configuration.Models;

/// <summary>
/// This class represents the adjustment to colour intensity of an scanned/imported image.
/// </summary>
public sealed class ColourLevelIntensity
{
    public ColourLevelIntensity()
    {
    }

    public ColourLevelIntensity(int red, int green, int blue)
    {
        Red = ThrowWhenInvalid(red);
        Green = ThrowWhenInvalid(green);
        Blue = ThrowWhenInvalid(blue);
    }

    /// <summary>
    /// Returns the value unchanged so the constructor can validate and assign in one step; values
    /// outside -255..255 throw.
    /// </summary>
    private int ThrowWhenInvalid(int colour, [CallerMemberName] string? argument_name = null)
    {
        if (colour is < -255 or > 255)
            throw new ArgumentOutOfRangeException(nameof(colour),
                $"{argument_name ?? nameof(colour)} value of {colour} is outside the range of -255 to 255");

        return colour;
    }

    public int Red { get; }
    public int Green { get; }
    public int Blue { get; }

    /// <summary>
    /// An all-zero adjustment, such as the Empty instance, counts as not set.
    /// </summary>
    public bool IsSet => Red != 0 || Green != 0 || Blue != 0;

    public override string ToString() =>
        $"{Red},{Green},{Blue}";

    public static ColourLevelIntensity Empty { get; } = new ColourLevelIntensity();

    /// <summary>
    /// Inverse of ToString: "10,-20,5" gives Red 10, Green -20, Blue 5; null or empty text returns
    /// Empty, and a non-numeric part makes int.Parse throw.
    /// </summary>
    public static ColourLevelIntensity Parse(string value)
    {
        if (string.IsNullOrEmpty(value)) return Empty;

        var parsed_values = value.Split(new[] { ',' }, 3).Select(v => int.Parse(v)).ToArray();

        // All-zero input returns the shared Empty instance instead of a new object.
        if (parsed_values[0] is 0 && parsed_values[1] is 0 && parsed_values[2] is 0)
            return Empty;

        return new ColourLevelIntensity(parsed_values[0], parsed_values[1], parsed_values[2]);
    }
}
