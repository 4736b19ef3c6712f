using System.Linq;

namespace PriraTor.WebApps.Util.Filter.Runtime;

/// <summary>
/// Removes one kind of character from a text, for the "sanitiseText" filter method and metadata
/// clean-up. A null text stays null.
/// </summary>
public static class StringHelper
{
    private static readonly char[] IllegalFileSystemCharacters =
        { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

    public static string RemoveSymbols(this string input) => remove(input, char.IsSymbol);

    public static string RemoveSpaces(this string input) => remove(input, c => char.IsWhiteSpace(c) && c != '\r' && c != '\n');

    public static string RemoveLineBreaks(this string input) => remove(input, c => c == '\r' || c == '\n');

    public static string RemovePunctuation(this string input) => remove(input, char.IsPunctuation);

    public static string RemovePunctuationIgnorePeriod(this string input) => remove(input, c => char.IsPunctuation(c) && c != '.');

    public static string RemovePeriod(this string input) => remove(input, c => c == '.');

    public static string RemoveAlphaNumeric(this string input) => remove(input, char.IsLetterOrDigit);

    public static string RemoveAlpha(this string input) => remove(input, char.IsLetter);

    public static string RemoveNumeric(this string input) => remove(input, char.IsDigit);

    /// <summary>
    /// Removes the characters that no Windows or Unix file name may hold, and control characters.
    /// </summary>
    public static string RemoveIllegalFileSystem(this string input) =>
        remove(input, c => char.IsControl(c) || IllegalFileSystemCharacters.Contains(c));

    public static string RemoveQuotes(this string input) => remove(input, c => c is '"' or '\'' or '\u2018' or '\u2019' or '\u201C' or '\u201D');

    public static string RemoveCommas(this string input) => remove(input, c => c == ',');

    private static string remove(string input, System.Func<char, bool> drop) =>
        input == null ? null : new string(input.Where(c => !drop(c)).ToArray());
}
