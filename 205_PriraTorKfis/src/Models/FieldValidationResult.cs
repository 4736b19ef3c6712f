/*
 * Wraps a field's error list and derives its validity, error and warning flags from that list.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Kfis.Models;

/// <summary>
/// Container for the field-level validation result of a single field.
/// </summary>
public class FieldValidationResult
{
    public List<FieldError> Errors { get; set; }

    /// <summary>
    /// Any entry, warnings included, makes this false; e.g. one Warning gives IsValid false,
    /// HasErrors false, HasWarnings true.
    /// </summary>
    public bool IsValid
    {
        get { return (Errors == null) || (Errors.Count == 0); }
    }

    public bool HasErrors
    {
        get { return Errors?.Any(error => error.Level is ErrorLevels.Error) == true; }
    }

    public bool HasWarnings
    {
        get { return Errors?.Any(error => error.Level is ErrorLevels.Warning) == true; }
    }

    /// <summary>
    /// Leaves Errors null, which IsValid treats as valid.
    /// </summary>
    public static FieldValidationResult Valid()
    {
        return new FieldValidationResult();
    }

    public static FieldValidationResult FromError(FieldError error)
    {
        return new FieldValidationResult()
        {
            Errors = [error]
        };
    }
}
