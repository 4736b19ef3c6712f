/*
 * Supplies the ROUTEERROR placeholder with the formatted text of one or more rule errors held from
 * construction; every other name gives null.
 */
using PriraTor.Placeholders;
using FluentResults;
using System.Collections.Generic;

namespace PriraTor.Core.Routing.Placeholders;

public class RuleExceptionPlaceholderHandler : IPlaceholderHandler
{
    private readonly IReadOnlyList<IError> _errors;

    /// <summary>
    /// A plain reason string is wrapped in an Error and then in a one-item list, so every
    /// constructor ends in the list form.
    /// </summary>
    public RuleExceptionPlaceholderHandler(string error_reason) : this(new Error(error_reason))
    {
    }

    public RuleExceptionPlaceholderHandler(IError error) : this(new[] { error })
    {
    }

    public RuleExceptionPlaceholderHandler(IReadOnlyList<IError> errors)
    {
        _errors = errors;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        return uppercase_placeholder_text switch
        {
            "ROUTEERROR" => new() { Value = FluentResultErrorsFormatter.Format(_errors) },
            _ => null
        };
    }
}
