/*
 * Static helpers that convert between the forms SharePoint and .NET use for column names, URLs,
 * document names and managed metadata field values. Column names round-trip through XML name
 * encoding. The term helpers write and read two semicolon-joined formats: a plain list of names,
 * and a hidden form where each term is "-1;#Name|TermId". No method keeps state, so they can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using PriraTor.Connectors.SharePointOnline.Client.Taxonomy;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client;

public static class SpHelper
{
    public const string TextType = "Text";
    public const string MultilineType = "Multi-line Text";
    public const string NumberType = "Number";
    public const string CurrencyType = "Currency";
    public const string DateType = "Date";
    public const string DatetimeType = "Date & Time";
    public const string BooleanType = "Yes/No";
    public const string ChoiceType = "Choice";
    public const string MultichoiceType = "MultiChoice";
    public const string LookupType = "Lookup";
    public const string MultilookupType = "LookupMulti";
    public const string TaxonomyType = "TaxonomyFieldType";
    public const string TaxonomymultiType = "TaxonomyFieldTypeMulti";

    /// <summary>
    /// Builds a new array on each access, so a caller that changes the returned array does not
    /// affect other callers.
    /// </summary>
    public static string[] AllDataTypes => new[] { TextType, MultilineType, NumberType, CurrencyType, DateType, DatetimeType, BooleanType, ChoiceType, MultichoiceType, LookupType, MultilookupType, TaxonomyType, TaxonomymultiType };

    public static string DecodeColumnName(string columnName)
    {
        return XmlConvert.DecodeName(columnName);
    }

    public static string EncodeColumnName(string columnName)
    {
        var name = columnName;
        name = XmlConvert.EncodeLocalName(name);

        // SharePoint uses lowercase 'x', .NET uses uppercase as per https://www.w3.org/TR/2006/WD-xml-entity-names-20060706/#sec-import
        name = Regex.Replace(name, "_x[a-zA-Z0-9]{4}_", x => x.Value.ToLowerInvariant());

        return name;
    }

    public static string FileRefFromUrl(string documentUrl)
    {
        var absoluteUrl = new Uri(documentUrl);

        // LocalPath drops the scheme, host and query and unescapes percent-encoding, so the result
        // is a server-relative path with no leading slash.
        return absoluteUrl.LocalPath.TrimStart('/');
    }

    public static string UrlJoin(string part1, string part2)
    {
        part1 = Regex.Replace(part1, "/*$", "");
        part2 = Regex.Replace(part2, "^/*", "");

        // Trimming every trailing slash from part1 and every leading slash from part2 leaves
        // exactly one separator: "a//" and "/b" give "a/b".
        return $"{part1}/{part2}";
    }

    public static bool IsDocumentNameValid(string documentName)
    {
        // Rejects the name if it contains any of these characters anywhere.
        if (Regex.IsMatch(documentName, @"[#%&*:<>?\/{|}~]+"))
        {
            return false;
        }

        // Rejects a name that starts or ends with a dot.
        if (Regex.IsMatch(documentName, @"^\.|\.$"))
        {
            return false;
        }

        // Rejects two or more dots in a row, such as "a..b".
        if (Regex.IsMatch(documentName, @"\.{2,}"))
        {
            return false;
        }

        return true;
    }

    public static bool IsUrlEqual(string url1, string url2)
    {
        url1 = url1.TrimEnd('/');
        url2 = url2.TrimEnd('/');

        // Trailing slashes are ignored, and letter case is compared under the current culture.
        return string.Equals(url1, url2, StringComparison.CurrentCultureIgnoreCase);
    }

    public static string TermInfoArrayToUserFieldValue(IEnumerable<SpTerm> terms)
    {
        var termValues = new List<string>();

        if (terms != null)
        {
            foreach (var term in terms)
            {
                termValues.Add(term.Name);
            }
        }

        // Gives an empty string when terms is null or empty.
        return string.Join(";", termValues);
    }

    public static string TermInfoArrayToHiddenFieldValue(IEnumerable<SpTerm> terms)
    {
        var termValues = new List<string>();

        if (terms != null)
        {
            foreach (var term in terms)
            {
                // Two terms give "-1;#A|id1;-1;#B|id2", which is the input
                // HiddenFieldValueToTermInfoArray expects.
                termValues.Add($"-1;#{term.Name}|{term.TermId}");
            }
        }

        return string.Join(";", termValues);
    }

    public static IEnumerable<SpTerm> HiddenFieldValueToTermInfoArray(string fieldValue, Guid termSetId)
    {
        var termInfos = new List<SpTerm>();

        if (!string.IsNullOrEmpty(fieldValue))
        {
            // Removing every "-1;#" marker turns "-1;#A|id1;-1;#B|id2" into "A|id1;B|id2", so
            // splitting on ';' yields one "Name|Id" segment per term.
            fieldValue = fieldValue.Replace("-1;#", "");

            var splitValues = fieldValue.Split(';');

            foreach (var splitValue in splitValues)
            {
                var splitTerm = splitValue.Split('|');

                if (splitTerm.Length != 2)
                {
                    throw new Exception("Term value is invalid. Expecting format '-1;#TermName|TermId'");
                }

                // The Guid constructor throws FormatException when the id part is not a valid
                // GUID.
                termInfos.Add(new SpTerm { Name = splitTerm[0], TermId = new Guid(splitTerm[1]), TermSetId = termSetId });
            }
        }

        return termInfos;
    }
}
