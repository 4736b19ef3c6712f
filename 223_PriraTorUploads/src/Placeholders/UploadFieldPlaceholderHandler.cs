/*
 * Resolves upload field placeholders through a ReplaceUploadFieldValuePlaceholdersSource. IF
 * followed by digits reads a CSV value by one-based position. IXX, IXN or IXR followed by a path
 * in double braces reads an XML value using the matching UploadFieldSources lookup. Text matching
 * neither pattern returns null.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using System;
using System.Text.RegularExpressions;

namespace PriraTor.Uploads.Placeholders;

public class UploadFieldPlaceholderHandler : IPlaceholderHandler
{
    private readonly ReplaceUploadFieldValuePlaceholdersSource _valueSource;

    public UploadFieldPlaceholderHandler(ReplaceUploadFieldValuePlaceholdersSource value_source)
    {
        _valueSource = value_source;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (Regex.Match(uppercase_placeholder_text, "^(IF)([0-9]+)") is { Success: true } csv_placeholder_match)
        {
            // The number is one-based, so IF1 reads index 0 and IF0 asks for -1, which CsvValue
            // answers with null; a digit run too large for int makes int.Parse throw
            // OverflowException.
            var value = int.Parse(csv_placeholder_match.Groups[2].Value) - 1;

            return new ReplaceResult
            {
                Value = _valueSource.CsvValue(value)
            };
        }
        else if (Regex.Match(placeholder_text, "^(IX[XNR]){{(.+?)}}", RegexOptions.IgnoreCase) is { Success: true } xml_placeholder_match)
        {
            var placeholder = xml_placeholder_match.Groups[1].Value;
            // The lazy capture stops at the first "}}", so "IXN{{a/b}}" gives path "a/b" and any
            // text after that pair is ignored.
            var xml_path = xml_placeholder_match.Groups[2].Value;

            return new ReplaceResult
            {
                Value = _valueSource.XmlValue(XmlPlaceholderPrefixToFieldSource(placeholder), xml_path)
            };
        }

        return null;
    }

    private static UploadFieldSources XmlPlaceholderPrefixToFieldSource(string placeholder_prefix)
        => placeholder_prefix.ToUpperInvariant() switch
        {
            "IXX" => UploadFieldSources.XPath,
            "IXN" => UploadFieldSources.NodeValue,
            "IXR" => UploadFieldSources.AttributeReference,
            _ => throw new ArgumentException($"placeholder_prefix has an unsupported value of {placeholder_prefix}", nameof(placeholder_prefix)),
        };
}
