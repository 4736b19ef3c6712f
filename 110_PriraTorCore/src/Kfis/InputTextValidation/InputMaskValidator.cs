/*
 * Checks captured text against a simple input mask and repairs text before it is formatted.
 * ValidateValue turns the mask into an anchored, case-insensitive regular expression through
 * MaskTextToRegex and fails when the text does not match; a pattern that throws is logged and
 * counted as a mismatch. The static CleanseCapturedTextBeforeFormat walks the text position by
 * position against a mask of the same kind and swaps look-alike characters for the kind the mask
 * expects. It then cuts the text to the mask's length and returns a warning when anything was
 * replaced or left invalid. The validator holds no state between calls.
 */
using System.Text.RegularExpressions;
using PriraTor.Kfis;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.InputTextValidation;

public class InputMaskValidator : IInputTextValidator
{
    private readonly ILogger _logger;

    public InputMaskValidator(string mask, ILogger logger)
    {
        Mask = mask;
        _logger = logger;
    }

    public string Name => "ValidationMask";
    public string Mask { get; }

    public IInputTextValidatorState? CreateInitialState()
    {
        return null;
    }

    public InputTextValidationResult ValidateValue(string? input_text, IInputTextValidatorState? state, IInputTextValidationContext context)
    {
        // Empty text is checked only when the field is mandatory. In that case the empty string
        // itself is matched, so any mask that needs at least one character fails it, while an
        // empty mask or a mask like "*" lets it pass.
        if (!string.IsNullOrEmpty(input_text) || context.Field.IsMandatory)
        {
            if (!string.IsNullOrEmpty(Mask))
            {
                if (!ValueMatchesMask(input_text ?? string.Empty, Mask, _logger))
                {
                    return InputTextValidationResult.Failure("Data format does not match validation mask " + Mask, ValidationErrorCodes.Fail);
                }
            }
        }

        return InputTextValidationResult.Success();
    }

    private static bool ValueMatchesMask(string input_value, string mask_text, ILogger logger)
    {
        try
        {
            // Because of IgnoreCase, the ranges built for 'A' and 'Z' also accept lower case. For
            // example, mask "AA99" becomes "^[A-Z][A-Z][0-9][0-9]$" and accepts "ab12".
            return Regex.IsMatch(input_value, MaskTextToRegex(mask_text), RegexOptions.IgnoreCase);
        }
        catch (System.Exception ex)
        {
            // Any exception from building or running the pattern ends here and returns false, so
            // the caller reports it as a format mismatch rather than an exception.
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Each mask character becomes one regex piece, and the whole is wrapped in ^ and $, so the
    /// text must match the full mask and not just contain it. Example: "99-A*" gives
    /// "^[0-9][0-9]-[A-Z].*$".
    /// </summary>
    private static string MaskTextToRegex(string mask_text)
    {
        var regex = new System.Text.StringBuilder();
        regex.Append('^');
        foreach (var c in mask_text)
        {
            switch (c)
            {
                case 'A':
                    // A character is just a char in a special range
                    regex.Append("[A-Z]");
                    break;
                case '9':
                    regex.Append("[0-9]");
                    break;
                case 'Z':
                    regex.Append("[0-9A-Z]");
                    break;
                // '?' stands for exactly one character of any kind, and '*' stands for any run of
                // characters, including an empty one.
                case '?':
                    regex.Append(".");
                    break;
                case '*':
                    regex.Append(".*");
                    break;
                // Some special symbols need escaping since we are just *using* regex not building a regex.
                case '$':
                case '+':
                case '.':
                case '\\':
                case '^':
                case '|':
                case '(':
                case ')':
                case '[':
                case ']':
                case '{':
                case '}':
                    regex.Append('\\');
                    regex.Append(c);
                    break;
                // Untreated characters
                default:
                    // These match themselves literally. A lower-case mask letter such as 'a' is
                    // therefore a literal, not the letter range that 'A' produces.
                    regex.Append(c);
                    break;
            }
        }

        // The closing anchor stops trailing extra characters from matching.
        regex.Append('$');
        return regex.ToString();
    }

    /// <summary>
    /// Remove Any Invalid Characters From The String According To The Supplied Mask
    /// </summary>
    public static CleanseCaptureTextResult CleanseCapturedTextBeforeFormat(string? validation_mask, string input_value)
    {
        // The flag records both replaced characters and characters that break the mask but have no
        // replacement. Either one makes the result carry a QA warning.
        var characters_were_changed = false;

        // The builder starts as a copy of the input so that positions line up one to one.
        // Replacements overwrite in place, and the length changes only in the final truncation.
        var output_string = new System.Text.StringBuilder(input_value);

        for (var current_position = 0; current_position < input_value.Length; current_position++)
        {
            // Character might get replaced
            var new_character = output_string[current_position];
            // Original character to be checked
            var old_character = input_value[current_position];

            string mask_symbol;
            // Positions past the end of the mask, and every position when there is no mask, get an
            // empty symbol. That symbol matches no case below, so those characters are neither
            // changed nor flagged.
            if (validation_mask != null && validation_mask.Length > current_position)
            {
                mask_symbol = validation_mask.Substring(current_position, 1);
            }
            else
            {
                mask_symbol = string.Empty;
            }

            // Only the symbols A, 9, comma, period, slash, backslash, space and pipe are handled.
            // Any other mask symbol, such as Z, ?, * or a literal letter, leaves the character as
            // it is without flagging it.
            switch (mask_symbol)
            {
                // In a letter position, digits that look like letters become lower-case letters;
                // for example, mask "AA" with "0K" gives "oK". Other digits and symbols stay as
                // they are but set the warning flag.
                case "A":
                    switch (old_character)
                    {
                        case '0':
                            new_character = 'o';
                            break;
                        case '1':
                            new_character = 'i';
                            break;
                        case '2':
                            new_character = 'z';
                            break;
                        case '5':
                            new_character = 's';
                            break;
                        case '7':
                            new_character = 't';
                            break;
                        case '8':
                            new_character = 'b';
                            break;
                        case '9':
                            new_character = 'g';
                            break;
                        default:
                            if (!char.IsLetter(old_character))
                            {
                                characters_were_changed = true;
                            }

                            break;
                    }

                    break;
                // In a digit position, letters that look like digits become digits; for example,
                // mask "999" with "1O5" gives "105". Anything else that is not a digit stays as it
                // is and sets the flag.
                case "9":
                    switch (old_character)
                    {
                        //Small & Capital o's
                        case 'O':
                        case 'o':
                            //Capital Q is often mapped as located at the same place as Capital O
                        case 'Q':
                            //Capital C is often mapped as located at the same place as Capital O
                        case 'C':
                            //Small c is often mapped as located at the same place as Small O
                        case 'c':
                            //Capital D is sometimes mapped as located at the same place as the Zero
                        case 'D':
                            //Small e is often mapped as located at the same place as Capital O
                        case 'e':
                        case 'a':
                            new_character = '0';
                            break;
                        //Small & Capital L and i's
                        case 'l':
                        case 'L':
                        case 'I':
                        case 'i':
                            new_character = '1';
                            break;
                        //Capital Z
                        case 'Z':
                        case 'z':
                            new_character = '2';
                            break;
                        //Capital A
                        case 'A':
                            new_character = '4';
                            break;
                        //Small & Capital S
                        case 'S':
                        case 's':
                            new_character = '5';
                            break;
                        //Capital G & Small b
                        case 'G':
                        case 'b':
                            new_character = '6';
                            break;
                        //Capital T
                        case 'T':
                            new_character = '7';
                            break;
                        //Capital B
                        case 'B':
                            new_character = '8';
                            break;
                        //Small g and Small q is often mapped as located at the same place as 9
                        case 'g':
                        case 'q':
                            new_character = '9';
                            break;
                        default:
                            if (!char.IsDigit(old_character))
                            {
                                characters_were_changed = true;
                            }

                            break;
                    }

                    break;
                // A comma position turns a period into a comma, so "1.5" against "9,9" gives
                // "1,5". Anything other than a period or comma is flagged.
                case ",":
                    if (old_character == '.')
                    {
                        new_character = ',';
                    }
                    else if (old_character == ',')
                    {
                        // Nothing To Do
                    }
                    else
                    {
                        characters_were_changed = true;
                    }

                    break;
                // A period position accepts a comma or a space and turns either one into a period.
                // Anything else except a period is flagged.
                case ".":
                    if (old_character == ',')
                    {
                        new_character = '.';
                    }
                    else if (old_character == ' ')
                    {
                        new_character = '.';
                    }
                    else if (old_character == '.')
                    {
                        // Nothing To Do
                    }
                    else
                    {
                        characters_were_changed = true;
                    }

                    break;
                // A slash position treats '7' and '1' as misread slashes. For example, mask
                // "99/99" with "12705" gives "12/05".
                case "/":
                    if (old_character == '7')
                    {
                        new_character = '/';
                    }
                    else if (old_character == '1')
                    {
                        new_character = '/';
                    }
                    else if (old_character == '/')
                    {
                        // Nothing To Do
                    }
                    else
                    {
                        characters_were_changed = true;
                    }

                    break;
                // Backslash and space positions accept only that same character. Anything else is
                // kept and flagged.
                case "\\":
                    if (old_character == '\\')
                    {
                        // Nothing To Do
                    }
                    else
                    {
                        characters_were_changed = true;
                    }

                    break;
                case " ":
                    if (old_character == ' ')
                    {
                        // Nothing To Do
                    }
                    else
                    {
                        characters_were_changed = true;
                    }

                    break;
                // A pipe position turns the upright look-alikes l, L, I, i and 1 into '|'.
                case "|":
                    switch (old_character)
                    {
                        //Small & Capital L and i's
                        case 'l':
                        case 'L':
                        case 'I':
                        case 'i':
                        case '1':
                            new_character = '|';
                            break;
                        case '|':
                            // Nothing To Do
                            break;
                        default:
                            characters_were_changed = true;
                            break;
                    }

                    break;
            }

            // Every real substitution sets the flag here, so the cases above only need to set it
            // for characters they leave unchanged.
            if (new_character != old_character)
            {
                output_string[current_position] = new_character;
                characters_were_changed = true;
            }
        }

        // Truncate The String To Mask's Length
        var mask_length = validation_mask?.Length ?? input_value.Length;
        // Example: mask "99" and input "123" gives "12"; with no mask nothing is cut. Shortening
        // alone does not raise the warning.
        if (output_string.Length > mask_length)
        {
            output_string.Remove(mask_length, output_string.Length - mask_length);
        }

        // Errors stays null when nothing was flagged, so callers receive no list at all rather
        // than an empty one.
        List<FieldError>? errors = null;
        if (characters_were_changed)
        {
            errors = new List<FieldError> { new FieldError { Level = ErrorLevels.Warning, Code = FieldErrorCodes.QA_Warning, Message = "Invalid characters were replaced" } };
        }

        return new CleanseCaptureTextResult
        {
            CleansedText = output_string.ToString(),
            Errors = errors
        };
    }
}
