/*
 * Turns one raw upload value into the request field values for a catalogue field, reshaping the
 * text according to the upload field type name. FormatValue splits multi-keyword input on "||" and
 * sends each piece through FormatSingleValue. That method picks a per-type helper and wraps the
 * result in a RequestFieldValue. The date helpers fall back to the raw text when parsing fails or
 * throws, logging why. The logger is the only state, and it is shared by the helpers.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.ObjectiveEcmApi.Common;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class CatalogueFieldValueFormatter : ICatalogueFieldValueFormatter
{
    private readonly ILogger _logger;

    public CatalogueFieldValueFormatter(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Returns an already completed task, since all the work is synchronous. For example, "red ||
    /// blue" yields two values, "red" and "blue". A value without "||" yields exactly one entry.
    /// </summary>
    public Task<IReadOnlyList<RequestFieldValue>> FormatValue(CatalogueFieldReference catalogue_field,
                                                              string input_value,
                                                              string? upload_field_type)
    {
        IReadOnlyList<RequestFieldValue> values;
        // Only the split pieces are trimmed. A single value keeps its surrounding spaces unless
        // its own type formatter removes them.
        if (input_value.Contains("||"))
        {
            // Multi-keyword need to be set as separate fields
            values = input_value.Split(["||"], StringSplitOptions.None)
                                .Select(v => FormatSingleValue(v.Trim(), upload_field_type))
                                .ToArray();
        }
        else
        {
            // Single field does not need to be split
            var value = FormatSingleValue(input_value, upload_field_type);
            values = new[] { value };
        }

        return Task.FromResult(values);
    }

    private RequestFieldValue FormatSingleValue(string input_value,
                                                string? upload_field_type)
    {
        // Type names are matched case-sensitively, and unknown or null types pass the text through
        // unchanged. "Number" uses int.Parse, so " 007" becomes "7", while non-integer text throws
        // out of this method uncaught. "Currency" only strips dollar signs, so "$1,200" becomes
        // "1,200".
        var formatted_value = upload_field_type switch
                              {
                                  "Number"    => int.Parse(input_value).ToString(),
                                  "Boolean"   => FormatBooleanString(input_value),
                                  "Object"    => FormatObjectReferenceValue(input_value),
                                  "Currency"  => input_value.Replace("$", ""),
                                  "Date"      => FormatDateValue(input_value),
                                  "Date/Time" => FormatDateTimeValue(input_value),

                                  _           => input_value
                              };

        var request_value = new RequestFieldValue { Value = formatted_value };

        return request_value;
    }

    /// <summary>
    /// Gives "true" when the text starts with T, Y or 1 in any case, so "Yes" and "1" both become
    /// "true". Any other non-blank text, such as "no", gives "false". Blank or whitespace-only text
    /// gives an empty string.
    /// </summary>
    private string FormatBooleanString(string boolean_string)
    {
        var value = "";
        if (!string.IsNullOrEmpty(boolean_string.Trim())) {
            value = Regex.IsMatch(boolean_string, "^(T|Y|1)", RegexOptions.IgnoreCase)
                        ? "true"
                        : "false";
        }
        _logger.LogDebug("Boolean string = {FormattedValue}", value);
        return value;
    }

    /// <summary>
    /// Produces a date-only string in year-month-day order. Parsing first uses the current
    /// culture's rules, and only on failure tries the fixed day-first and year-first patterns.
    /// </summary>
    private string FormatDateValue(string date_string)
    {
        try
        {
            DateTime parsed_date;
            if (!DateTime.TryParse(date_string, out parsed_date))
            {
                // Fallback to try and parse specific formats for Australian dates
                var provider = CultureInfo.DefaultThreadCurrentCulture;
                var formats = new[]
                              {
                                  "yyyy-MM-dd",
                                  "yyyy-MM-dd HH:mm:ss",

                                  "dd-MM-yyyy",
                                  "dd-MM-yyyy HH:mm:ss",

                                  "dd/MM/yyyy",
                                  "dd/MM/yyyy HH:mm:ss"
                              };

                // If neither parse succeeds, the original text is returned unchanged so the upload
                // still carries a value.
                if (!DateTime.TryParseExact(date_string, formats, provider, DateTimeStyles.AssumeLocal, out parsed_date))
                {
                    _logger.LogWarning("Unable to parse date value '" + date_string + "' to apply formatting");
                    return date_string;
                }
            }
            // The quoted separators keep the dashes literal, so the output does not depend on the
            // culture's date separator.
            var formatted_date = parsed_date.ToString("yyyy'-'MM'-'dd");
            _logger.LogDebug("Date after conversion = {FormattedDate}", formatted_date);
            return formatted_date;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
            return date_string;
        }
    }

    /// <summary>
    /// Parses the same way as FormatDateValue, but keeps the time part. Exact-format matches are
    /// assumed to be local time, and a plain TryParse result with no offset is also treated as
    /// local by ToUniversalTime. Both are converted to UTC and written as an ISO-style timestamp
    /// with milliseconds and a trailing Z.
    /// </summary>
    private string FormatDateTimeValue(string date_string)
    {
        try
        {
            DateTime parsed_date;
            if (!DateTime.TryParse(date_string, out parsed_date))
            {
                // Fallback to try and parse specific formats for Australian dates
                var provider = CultureInfo.DefaultThreadCurrentCulture;
                var formats = new[]
                              {
                                  "yyyy-MM-dd",
                                  "yyyy-MM-dd HH:mm:ss",

                                  "dd-MM-yyyy",
                                  "dd-MM-yyyy HH:mm:ss",

                                  "dd/MM/yyyy",
                                  "dd/MM/yyyy HH:mm:ss"
                              };

                if (!DateTime.TryParseExact(date_string, formats, provider, DateTimeStyles.AssumeLocal, out parsed_date))
                {
                    _logger.LogWarning("Unable to parse date value '" + date_string + "' to apply formatting");
                    return date_string;
                }
            }
            var formatted_date = parsed_date.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffZ");
            _logger.LogDebug("Date after conversion = {FormattedDate}", formatted_date);
            return formatted_date;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, exception.ToString());
            return date_string;
        }
    }

    /// <summary>
    /// When the helper recognises the input as a delimited object id string, only the object id
    /// part is returned and the external id is discarded. Any other input is returned as is.
    /// </summary>
    private string FormatObjectReferenceValue(string input_value)
    {
        // If the object id has been delimited with an external id and a database then extract the object id
        if (ObjectiveHelper.IsObjectIdString(input_value))
        {
            _logger.LogInformation("Extracting object id from delimited string: {InputValue}", input_value);
            ObjectiveHelper.SplitObjectIdString(_logger, input_value, out var external_id, out var object_id);
            return object_id;
        }
        return input_value;
    }
}
