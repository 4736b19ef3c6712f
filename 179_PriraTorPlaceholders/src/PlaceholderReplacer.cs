/*
 * Finds every distinct <<...>> placeholder in a string, substitutes a value for it, and then runs
 * any whole-string mutations over the result. Placeholders whose trimmed text starts with "=" are
 * calculations. Their names are wrapped as placeholders, resolved by a recursive Replace, and the
 * expression is handed to NumericExpressionCalculator. Other placeholders go to the handlers in
 * list order until one returns a result. A placeholder that cannot be resolved stays in the text
 * unchanged. Clone copies the handler and mutation lists so that a copy can be changed on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Primitives.Extensions;
using PriraTor.Text;
using Microsoft.Extensions.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace PriraTor.Placeholders;

public class PlaceholderReplacer : IPlaceholderReplacer
{
    /// <summary>
    /// Matches "&lt;&lt;", then one or more characters other than "&gt;", then "&gt;&gt;". The
    /// shortest possible match is five characters long, such as &lt;&lt;a&gt;&gt;.
    /// </summary>
    static Regex _placeholderRegex = new Regex("<<[^>]+>>", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    private readonly ILogger _logger;

    /// <summary>
    /// Gets or sets the replace handlers.
    /// </summary>
    /// <value>The handlers.</value>
    public List<IPlaceholderHandler> Handlers { get; set; }

    public PlaceholderReplacer(ILogger logger)
    {
        _logger = logger;
        Handlers = new List<IPlaceholderHandler>();
    }

    /// <summary>
    /// Appends the handler, so it is asked after every handler already registered. Returns this so
    /// that calls can be chained.
    /// </summary>
    public PlaceholderReplacer RegisterLowPriorityHandler(IPlaceholderHandler handler)
    {
        Handlers.Add(handler);
        return this;
    }

    /// <summary>
    /// Inserts the handler at the front, so the handler registered last is asked first and can
    /// override earlier ones.
    /// </summary>
    public PlaceholderReplacer RegisterHandler(IPlaceholderHandler handler)
    {
        Handlers.Insert(0, handler);
        return this;
    }
    
    /// <summary>
    /// These run in list order over the whole string after all its placeholders are handled, and
    /// they do so in every Replace call, recursive ones included.
    /// </summary>
    public List<Func<string, string>>? CrossPlaceholderMutations { get; set; }

    /// <summary>
    /// Support recursive replaces, allow specifying a mutation of Replace's output value
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    [return: NotNullIfNotNull("value")]
    public string
        Replace(string value, Func<ReplaceResult, string>? value_mutate = null, ReplaceOptions? options = null)
    {
        // Fast exit
        if (string.IsNullOrEmpty(value) || !value.Contains("<<"))
            return value;
        // Duplicates are collapsed ignoring case, so "<<Name>> and <<NAME>>" yields one entry, and
        // the case-insensitive Replace below then rewrites both.
        foreach (var placeholder in ExtractPlaceholders(value))
        {
            // Strips the two-character delimiter at each end; because every match is at least five
            // characters long, this stays in range.
            var placeholder_internals = placeholder.Substring(2, placeholder.Length - 4).Trim();
            // Check all calculated placeholders first, as embedded placeholders can cause problems
            if (placeholder_internals.StartsWith("="))
            {
                // Wraps each name, including its name@ and name{{...}} forms, in << >> and drops
                // the leading "=". For example, "= price * 2" becomes " <<price>> * 2". A name
                // needs at least two characters to be wrapped.
                var calcReplace =
                    Regex.Replace(placeholder_internals,
                            "[a-z][a-z0-9_]+@(\"[^\"]\"|[^ *+\\-/)]*)|[a-z][a-z0-9_]+{{.+?}}|[a-z][a-z0-9_]+",
                            "<<$&>>", RegexOptions.IgnoreCase)
                        .Substring(1);
                // By default a blank value becomes "0". With FailCalculationsMissingValues set,
                // the mutation throws PlaceholderCalculationException instead, and the catch below
                // receives it.
                var calcReplaceOptions = options?.FailCalculationsMissingValues == true
                    ? (Func<ReplaceResult, string>?)ThrowCalculationExceptionOnEmpty
                    : ValueOrZero;
                try
                {
                    // Only the log-suppression flag is passed down; the handling of missing values
                    // reaches the inner call through the mutation.
                    var replaceResult = Replace(calcReplace, calcReplaceOptions,
                        new ReplaceOptions
                        {
                            SuppressCalculationErrorLogMessages = options?.SuppressCalculationErrorLogMessages ?? false
                        });
                    var exprResult = new NumericExpressionCalculator(_logger)
                        .Calculate(replaceResult, options?.SuppressCalculationErrorLogMessages ?? false);
                    // If the calculator reports failure, the placeholder text is left as it was.
                    if (exprResult.Success)
                    {
                        var mutation = value_mutate ?? NoMutate;
                        value = value.Replace(placeholder,
                            mutation(new ReplaceResult { Value = exprResult.Value }),
                            StringComparison.CurrentCultureIgnoreCase);
                    }

                    continue;
                }
                catch (PlaceholderCalculationException)
                {
                    // Without ThrowWhenCalculationFails, a calculation that throws leaves its
                    // placeholder unreplaced.
                    if (options?.ThrowWhenCalculationFails == true)
                        throw;
                    continue;
                }
            }

            // Standard replacements come last
            var placeholder_lookup_text = placeholder_internals.ToUpper();
            // Select is lazy, so no handler after the first non-null result is called. Each
            // handler receives the trimmed text and its upper-case form.
            var result = Handlers
                .Select(handler => handler.GetValue(placeholder_internals,
                    placeholder_lookup_text))
                .FirstOrDefault(result => result != null);
            if (result != null)
            {
                // The value is expanded by a recursive Replace that uses default options and no
                // mutation; only Value is carried into the new result.
                if (result.ValueContainsPlaceholders)
                {
                    result = new ReplaceResult
                    {
                        Value = Replace(result.Value)
                    };
                }
            
                var replacement_value = (value_mutate ?? NoMutate).Invoke(result);
                try
                {
                    // A null replacement is written as an empty string, which removes the
                    // placeholder from the text.
                    value = value.Replace(placeholder, replacement_value ?? string.Empty,
                        StringComparison.CurrentCultureIgnoreCase
                    );
                    continue;
                }
                catch (PlaceholderCalculationException)
                {
                    var error_message =
                        "Calculation failed due to missing value for placeholder <<" + placeholder_internals + ">>";
                    if (options?.SuppressCalculationErrorLogMessages == true)
                        _logger.LogDebug(error_message);
                    else
                        _logger.LogWarning(error_message);
                    if (options?.ThrowWhenCalculationFails == true)
                        throw;
                }
            }
            else
            {
                // No handler answered, so the placeholder stays in the text; it is logged as a
                // warning, or as a debug message when suppressed.
                var unmatched_message = "Unable to replace placeholder '" + placeholder +
                                        "' - It is either an invalid placeholder name or the placeholder is not supported in the current context";
                if (options?.SuppressUnmatchedPlaceholderLogMessages == true)
                    _logger.LogDebug(unmatched_message);
                else
                    _logger.LogWarning(unmatched_message);
            }
        }

        if (CrossPlaceholderMutations?.Any() == true)
        {
            foreach (var mutation in CrossPlaceholderMutations)
            {
                value = mutation(value);
            }
        }
        return value;
    }

    private static string NoMutate(ReplaceResult result) => result.Value;
    /// <summary>
    /// A missing value counts as zero, so " &lt;&lt;price&gt;&gt; * 2" with no price becomes " 0 *
    /// 2".
    /// </summary>
    private static string ValueOrZero(ReplaceResult result) => !string.IsNullOrWhiteSpace(result.Value) ? result.Value : "0";

    /// <summary>
    /// Used when FailCalculationsMissingValues is set, so that a null or blank value aborts the
    /// calculation.
    /// </summary>
    private static string ThrowCalculationExceptionOnEmpty(ReplaceResult result)
    {
        if (string.IsNullOrWhiteSpace(result.Value))
            throw new PlaceholderCalculationException();
        return result.Value;
    }

    /// <summary>
    /// Returns the distinct placeholder texts, delimiters included, in order of first appearance.
    /// By default, duplicates are compared ignoring case under the current culture.
    /// </summary>
    public static IEnumerable<string> ExtractPlaceholders(string text, StringComparer? comparer = null)
    {
        try
        {
            return _placeholderRegex.Matches(text)
                .Cast<Match>()
                .Select(match => match.Value)
                .Distinct(comparer ?? StringComparer.CurrentCultureIgnoreCase);
        }
        catch (Exception)
        {
            return Enumerable.Empty<string>().ToList();
        }
    }
    
    public PlaceholderReplacer Clone()
    {
        // The shallow copy shares the logger and the handler instances. Both lists are copied
        // next, so registering a handler on one replacer leaves the other unchanged.
        var clone = (PlaceholderReplacer)MemberwiseClone();
        clone.Handlers = Handlers.ToList();
        clone.CrossPlaceholderMutations = CrossPlaceholderMutations?.ToList();
        return clone;
    }
}
