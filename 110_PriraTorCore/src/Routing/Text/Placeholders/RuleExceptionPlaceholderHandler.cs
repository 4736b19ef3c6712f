/*
 * Resolves only the ROUTEERROR placeholder, returning FluentResults errors formatted as text; any
 * other placeholder gets null. The string and single-error constructors wrap their input into a
 * one-item list, so every path stores a list.
 */
using PriraTor.Placeholders;
using FluentResults;
using System.Collections.Generic;

namespace PriraTor.Core.Routing.Text.Placeholders
{
    public class RuleExceptionPlaceholderHandler : IPlaceholderHandler
    {
        readonly IReadOnlyList<IError> _errors;

        /// <summary>
        /// The reason text is wrapped in a new FluentResults Error.
        /// </summary>
        public RuleExceptionPlaceholderHandler(string error_reason) : this(new Error(error_reason))
        { }

        public RuleExceptionPlaceholderHandler(IError error) : this(new IError[] { error })
        { }

        public RuleExceptionPlaceholderHandler(IReadOnlyList<IError> errors)
        {
            _errors = errors;
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                case "ROUTEERROR":
                    return new ReplaceResult() { Value = FluentResultErrorsFormatter.Format(_errors) };
            }

            return null;
        }
    }
}
