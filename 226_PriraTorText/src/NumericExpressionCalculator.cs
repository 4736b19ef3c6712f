/*
 * Evaluates a text arithmetic expression and returns the formatted result in a CalculationResult.
 * The expression may use + - * / and \ (floored division), parentheses, unary minus, a leading $
 * or £ currency marker and an optional leading [format] prefix. Calculate first splits the text
 * into alternating value and operator tokens in one pass over its characters, calling itself on
 * each bracketed group. It then checks the token pattern, applies * / \ left to right, then + and
 * - left to right, and formats the one remaining value. Failures come back as Success false
 * instead of being thrown, logged at a level chosen by suppress_calculation_errors.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PriraTor.Text
{
    /// <summary>
    /// Holds no state but the logger, and bracketed groups reuse the same instance through
    /// recursion.
    /// </summary>
    public class NumericExpressionCalculator
    {
        private readonly ILogger _logger;

        public NumericExpressionCalculator(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns Success true with Value set only when the whole expression parses and evaluates;
        /// any syntax error or thrown exception gives Success false with Value left null. With
        /// suppress_calculation_errors true, syntax messages go to trace and exceptions to debug;
        /// otherwise they go to warning and error.
        /// </summary>
        public CalculationResult Calculate(string numeric_expression, bool suppress_calculation_errors)
        {
            try
            {
                Action<string> LogMessage = suppress_calculation_errors ? LogTrace : LogWarning;
                if (string.IsNullOrWhiteSpace(numeric_expression))
                {
                    LogMessage("Syntax error empty expression ''");
                    return new CalculationResult { Success = false };
                }

                // A leading [text] sets a .NET format string for the result: the first regex keeps
                // what lies between the opening bracket and the first ']', and the second keeps
                // what follows it, so "[0.0]2/3" gives format 0.0 and expression 2/3.
                string user_format = string.Empty;
                if (numeric_expression.StartsWith("["))
                {
                    user_format = Regex.Replace(numeric_expression, @"\[([^\]]+)\].*$", @"$1");
                    numeric_expression = Regex.Replace(numeric_expression, @"\[[^\]]+\](.*)$", "$1");

                    if (string.IsNullOrEmpty(user_format))
                    {
                        LogMessage("Syntax error in user format expression \"" + numeric_expression + "\" starting at first '['");
                        return new CalculationResult { Success = false};
                    }

                    // An input such as "[0.00]" with nothing after the bracket fails here.
                    if (string.IsNullOrEmpty(numeric_expression))
                    {
                        LogMessage("Syntax error missing expression after user format \"" + user_format + "\"");
                        return new CalculationResult { Success = false };
                    }
                }

                // builders collects the tokens, which must end up alternating value, operator,
                // value; curr_is_numeric is true while the last builder is a value still taking
                // characters, including a lone '-' sign or an empty builder opened by a currency
                // symbol.
                var builders = new List<StringBuilder>();
                bool curr_is_numeric = false;
                string currency_symbol = null;
                bool is_currency = false;
                for (int x = 0; x < numeric_expression.Length; x++)
                {
                    char curr_ch = numeric_expression[x];

                    // Digits, '.' and ',' extend the current value or open a new one; the comma is
                    // kept and left to the numeric parse later.
                    if (char.IsDigit(curr_ch) || curr_ch == '.' || curr_ch == ',')
                    {
                        if (!curr_is_numeric)
                        {
                            builders.Add(new StringBuilder());
                        }
                        builders.Last().Append(curr_ch);
                        curr_is_numeric = true;
                    }
                    else
                    {
                        // A '-' is either a binary operator or the sign of the next value, decided
                        // by what precedes it.
                        if (curr_ch == '-')
                        {
                            // Inside a value, a non-empty value ends and '-' becomes an operator
                            // token, as in "5-3"; an empty builder opened by a currency symbol
                            // takes the '-' as its sign, so "$-5" yields the value -5.
                            if (curr_is_numeric)
                            {
                                if (builders.Last().Length > 0)
                                {
                                    builders.Add(new StringBuilder());
                                    curr_is_numeric = false;
                                }
                                builders.Last().Append(curr_ch);
                            }
                            else
                            {
                                // After a lone operator, as in "5*-3", the '-' opens a signed
                                // value; after a value ended by a space, as in "5 -3", it is an
                                // operator and curr_is_numeric stays false.
                                if (builders.Count > 0)
                                {
                                    if (builders.Last().Length == 1 && "+/\\*-".Contains(builders.Last()[0]))
                                    {
                                        curr_is_numeric = true;
                                    }
                                    builders.Add(new StringBuilder(curr_ch.ToString()));
                                }
                                else
                                {
                                    // A '-' at the very start is a sign.
                                    builders.Add(new StringBuilder(curr_ch.ToString()));
                                    curr_is_numeric = true;
                                }
                            }
                        }
                        else if (curr_ch == '$' || curr_ch == '£')
                        {
                            // A currency symbol opens an empty value builder or follows a lone
                            // sign as in "-$5"; after digits, as in "5$", it is rejected. The last
                            // symbol seen is the one used to format the result.
                            if (!curr_is_numeric)
                            {
                                is_currency = true;
                                curr_is_numeric = true;
                                builders.Add(new StringBuilder());
                            }
                            else
                            {
                                if (builders.Last().Length == 1 && builders.Last()[0] == '-')
                                {
                                    is_currency = true;
                                }
                                else
                                {
                                    LogMessage("Syntax error in numeric expression \"" + numeric_expression + "\" - invalid character '" + curr_ch + "'" + "at position " + (x + 1).ToString());
                                    return new CalculationResult { Success = false };
                                }
                            }
                            currency_symbol = curr_ch.ToString();
                        }
                        else if ("+/\\*".Contains(curr_ch))
                        {
                            // Operators end the current value; '\' is floored division.
                            builders.Add(new StringBuilder(curr_ch.ToString()));
                            curr_is_numeric = false;
                        }
                        else if (curr_ch == '(')
                        {
                            // A bracketed group is evaluated by a recursive Calculate call on the
                            // text from after '(' up to the position FindClosingCharacter returns,
                            // and its result is spliced in as a value token.
                            var close_bracket_pos = TextUtil.FindClosingCharacter(numeric_expression, '(', ')', x + 1, false);
                            string result_value = null;
                            if (close_bracket_pos > -1)
                            {
                                var calc_result = Calculate(numeric_expression.Substring(x + 1, close_bracket_pos - (x + 1)), suppress_calculation_errors);
                                if (calc_result.Success && !string.IsNullOrEmpty(calc_result.Value))
                                {
                                    result_value = calc_result.Value;
                                    // A currency result such as "-$5.00" marks the outer
                                    // expression as currency too and loses its symbol, leaving
                                    // "-5.00" to parse as a number.
                                    if (Regex.IsMatch(result_value, @"^-?[$£]"))
                                    {
                                        is_currency = true;
                                        currency_symbol = Regex.Replace(result_value, @"^-?([$£]).*$", "$1");
                                        int pos = result_value.IndexOf(currency_symbol);
                                        result_value = result_value.Substring(0, pos) + result_value.Substring(pos + currency_symbol.Length);
                                    }
                                    // A preceding lone '-' becomes the group's sign, so "-(2+3)"
                                    // gives the value -5; otherwise the result becomes a new value
                                    // token.
                                    if (curr_is_numeric)
                                    {
                                        curr_is_numeric = builders.Last().Length == 1 && builders.Last()[0] == '-';
                                    }
                                    if (curr_is_numeric)
                                    {
                                        builders.Last().Append(result_value);
                                    }
                                    else
                                    {
                                        builders.Add(new StringBuilder(result_value));
                                    }
                                    curr_is_numeric = false;
                                    // Moving x to the ')' lets the loop's x++ resume after the
                                    // group.
                                    x = close_bracket_pos;
                                }
                            }
                            // An unmatched '(' or a failed or empty inner result ends the whole
                            // calculation.
                            if (string.IsNullOrEmpty(result_value))
                            {
                                LogMessage("Syntax error in numeric expression \"" + numeric_expression + "\" - after position " + (x + 1).ToString());
                                return new CalculationResult { Success = false };
                            }
                        }
                        else if (curr_ch == ' ')
                        {
                            // ignore
                            curr_is_numeric = false;
                        }
                        else
                        {
                            // Any other character, letters included, is a syntax error.
                            LogMessage(string.Format("Syntax error in numeric expression \"{0}\" - invalid character '{1}'at position {2}",numeric_expression,curr_ch,(x+1).ToString()));
                            return new CalculationResult { Success = false};
                        }
                    }
                }

                // max_decimal_digits becomes the largest count of digits after '.' among the
                // values and picks the arithmetic type everywhere below: under 5 uses decimal, 5
                // or more uses double.
                int max_decimal_digits = 0;
                var tokens = new List<string>();
                tokens = builders.Select(t => t.ToString()).ToList();
                // Valid input alternates value and operator and so has an odd token count: "2+3"
                // gives 3 tokens, while "2+" or "1 2" gives 2 and fails here.
                if (tokens.Count % 2 == 0)
                {
                    LogMessage("Syntax error in numeric expression \"" + numeric_expression + "\" - wrong number of values or operators");
                    return new CalculationResult { Success = false };
                }

                // Even positions must parse as numbers and odd positions must be a single operator
                // character, so the passes below can read each operator's neighbours directly.
                for (int x = 0; x < tokens.Count; x++)
                {
                    string curr_token = tokens[x];
                    if (x % 2 == 0)
                    {
                        double j;
                        if (double.TryParse(curr_token, out j))
                        {
                            // Values spliced in from brackets count too: "(1/3)" contributes its
                            // long decimal quotient when written with '.', which switches the
                            // whole expression to double.
                            max_decimal_digits = Math.Max(max_decimal_digits, GetTrailingDigitCount(curr_token));
                        }
                        else
                        {
                            LogMessage("Syntax error in numeric expression \"" + numeric_expression + "\" - value '" + curr_token + "' is not numeric");
                            return new CalculationResult { Success = false };
                        }
                    }
                    else
                    {
                        if (curr_token.Length != 1 || !("+/\\*-".Contains(curr_token)))
                        {
                            LogMessage("Syntax error in numeric expression \"" + numeric_expression + "\" - value '" + curr_token + "' is not a supported operator");
                            return new CalculationResult { Success = false };
                        }
                    }
                }

                // Gives *, / and \ precedence: each is applied to its neighbours left to right,
                // the result replaces the left operand, and the operator and right operand are
                // removed, so the index stays put for the next operator while + and - are skipped
                // two places. For "2+3*4", [2,+,3,*,4] becomes [2,+,12].
                for (int curr_token_position = 1; curr_token_position < tokens.Count;)
                {
                    string curr_token = tokens[curr_token_position];
                    bool remove = true;
                    if (curr_token == "/")
                    {
                        if (max_decimal_digits < 5)
                        {
                            // Decimal division by zero throws and the catch below turns it into a
                            // failure; the double branch does not throw.
                            curr_token = (decimal.Parse(tokens[curr_token_position - 1]) / decimal.Parse(tokens[curr_token_position + 1])).ToString();
                        }
                        else
                        {
                            double j = double.Parse(tokens[curr_token_position - 1]) / double.Parse(tokens[curr_token_position + 1]);
                            curr_token = j.ToString();
                        }
                    }
                    else if (curr_token == @"\")
                    {
                        if (max_decimal_digits < 5)
                        {
                            // Floored division rounds toward negative infinity, so 7\2 gives 3 and
                            // -7\2 gives -4.
                            curr_token = (Math.Floor(decimal.Parse(tokens[curr_token_position - 1]) / decimal.Parse(tokens[curr_token_position + 1]))).ToString();
                        }
                        else
                        {
                            double j = (Math.Floor(double.Parse(tokens[curr_token_position - 1]) / double.Parse(tokens[curr_token_position + 1])));
                            curr_token = j.ToString();
                        }
                    }
                    else if (curr_token == "*")
                    {
                        if (max_decimal_digits < 5)
                        {
                            curr_token = (decimal.Parse(tokens[curr_token_position - 1]) * decimal.Parse(tokens[curr_token_position + 1])).ToString();
                        }
                        else
                        {
                            double j = double.Parse(tokens[curr_token_position - 1]) * double.Parse(tokens[curr_token_position + 1]);
                            curr_token = j.ToString();
                        }
                    }
                    else
                    {
                        curr_token_position += 2;
                        remove = false;
                    }
                    if (remove)
                    {
                        tokens[curr_token_position - 1] = curr_token;
                        tokens.RemoveRange(curr_token_position, 2);
                    }
                }

                // Applies + and - left to right on what remains, so "10-4+1" gives 7, not 5.
                for (int curr_token_position = 1; curr_token_position < tokens.Count;)
                {
                    string curr_token = tokens[curr_token_position];
                    if (curr_token == "+")
                    {
                        if (max_decimal_digits < 5)
                        {
                            curr_token = (decimal.Parse(tokens[curr_token_position - 1]) + decimal.Parse(tokens[curr_token_position + 1])).ToString();
                        }
                        else
                        {
                            double j = double.Parse(tokens[curr_token_position - 1]) + double.Parse(tokens[curr_token_position + 1]);
                            curr_token = j.ToString();
                        }
                    }
                    else if (curr_token == "-")
                    {
                        if (max_decimal_digits < 5)
                        {
                            curr_token = (decimal.Parse(tokens[curr_token_position - 1]) - decimal.Parse(tokens[curr_token_position + 1])).ToString();
                        }
                        else
                        {
                            double j = double.Parse(tokens[curr_token_position - 1]) - double.Parse(tokens[curr_token_position + 1]);
                            curr_token = j.ToString();
                        }
                    }
                    else
                    {
                        if (suppress_calculation_errors) { _logger.LogDebug("CalculateNumericExpression: (suppressed error) Invalid token '" + curr_token + "' in expression \"" + numeric_expression + "\""); } else { _logger.LogWarning("CalculateNumericExpression: Invalid token '" + curr_token + "' in expression \"" + numeric_expression + "\""); }
                        return new CalculationResult { Success = false };
                    }
                    tokens[curr_token_position - 1] = curr_token;
                    tokens.RemoveRange(curr_token_position, 2);
                }

                if (tokens.Count == 0)
                {
                    LogMessage("Syntax error in numeric expression \"" + numeric_expression + "\" - expression is blank");
                    return new CalculationResult { Success = false };
                }

                // The single remaining token is the result; without a format or currency it is
                // returned as the arithmetic type's own string.
                string final_value = tokens[0];
                if (!string.IsNullOrEmpty(user_format))
                {
                    // The format string applies to decimal or double alike, so "[0.0]2/3" returns
                    // 0.7 under a culture that uses '.'.
                    if (max_decimal_digits < 5)
                    {
                        final_value = decimal.Parse(final_value).ToString(user_format);
                    }
                    else
                    {
                        double j = double.Parse(final_value);
                        final_value = j.ToString(user_format);
                    }
                }
                else if (is_currency)
                {
                    // In a custom format '$' and '£' are literal text, so 12.5 becomes "$12.50",
                    // and a negative value takes its sign in front, as "-$5.00".
                    if (max_decimal_digits < 5)
                    {
                        final_value = decimal.Parse(final_value).ToString(currency_symbol + "0.00");
                    }
                    else
                    {
                        double j = double.Parse(final_value);
                        final_value = j.ToString(currency_symbol + "0.00");
                    }

                    // When no value had decimals the .00 is dropped: "$5+$3" gives "$8", but
                    // "$1/$2" still gives "$0.50".
                    if (max_decimal_digits == 0)
                    {
                        // strip trailing zero decimal digits
                        final_value = Regex.Replace(final_value, @"\.00$", string.Empty);
                    }
                }

                return new CalculationResult{Success = true,Value= final_value };
            } catch (Exception ex)
            {
                // Any exception, such as a parse failure or decimal overflow, becomes a failed
                // result instead of propagating.
                if (suppress_calculation_errors) { _logger.LogDebug("CalculateNumericExpression: (suppressed error) " + ex.Message); } else { _logger.LogError(ex, ex.Message); }
                return new CalculationResult { Success =false};
            }
        }

        /// <summary>
        /// LogTrace and LogWarning let Calculate pick one level up front through its LogMessage
        /// delegate.
        /// </summary>
        private void LogTrace(string message)
        {
            _logger.LogTrace(message);
        }

        private void LogWarning(string message)
        {
            _logger.LogWarning(message);
        }

        /// <summary>
        /// Counts every character after the first '.', so "12.345" gives 3, "12" gives 0 and "5."
        /// gives 0.
        /// </summary>
        public int GetTrailingDigitCount(string numeric_value)
        {
            int pos =numeric_value.IndexOf('.');
            if (pos < 0) return 0;
            return numeric_value.Length - (pos + 1);
        }
    }
}
