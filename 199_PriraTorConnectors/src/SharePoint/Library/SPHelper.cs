/*
 * Static helpers for the SharePoint connector: field type names, XML-escaped column names, URL and
 * document-name checks, network credential selection, and conversion between taxonomy term lists
 * and their text forms. The hidden-field writer and HiddenFieldValueToTermInfoArray form a pair,
 * so text written by one is read back by the other.
 */
using PriraTor.Connectors.SharePoint.Library.Taxonomy;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.Connectors.SharePoint.Library
{
    public static class SPHelper
    {
        // SharePoint types
        public const string TEXT_TYPE = "Text";
        public const string MULTILINE_TYPE = "Multi-line Text";
        public const string NUMBER_TYPE = "Number";
        public const string CURRENCY_TYPE = "Currency";
        public const string DATE_TYPE = "Date";
        public const string DATETIME_TYPE = "Date & Time";
        public const string BOOLEAN_TYPE = "Yes/No";
        public const string CHOICE_TYPE = "Choice";
        public const string MULTICHOICE_TYPE = "MultiChoice";
        public const string LOOKUP_TYPE = "Lookup";
        public const string MULTILOOKUP_TYPE = "LookupMulti";
        public const string TAXONOMY_TYPE = "TaxonomyFieldType";
        public const string TAXONOMYMULTI_TYPE = "TaxonomyFieldTypeMulti";

        /// <summary>
        /// A new array is built on every read, so a caller that changes its copy does not affect
        /// other callers.
        /// </summary>
        public static string[] AllDataTypes => new string[] {
            TEXT_TYPE, MULTILINE_TYPE, NUMBER_TYPE, CURRENCY_TYPE, DATE_TYPE, DATETIME_TYPE, BOOLEAN_TYPE, CHOICE_TYPE, MULTICHOICE_TYPE, LOOKUP_TYPE, MULTILOOKUP_TYPE, TAXONOMY_TYPE, TAXONOMYMULTI_TYPE
        };

        public static string DecodeColumnName(string column_name) => XmlConvert.DecodeName(column_name);

        public static string EncodeColumnName(string column_name)
        {
            // EncodeLocalName escapes disallowed characters as _xHHHH_ with uppercase hex, and the
            // replacement lowercases each escape, so "A/B" becomes "A_x002F_B" and then
            // "A_x002f_B".
            return Regex.Replace(XmlConvert.EncodeLocalName(column_name), "_x[a-zA-Z0-9]{4}_", match =>
            {
                return match.Value.ToLowerInvariant();
            });
        }

        public static string FileRefFromURL(string document_url)
        {
            // A relative string makes the Uri constructor throw. LocalPath drops the scheme, host
            // and query and unescapes percent-encoding, so a path of /sites/a/My%20Doc.docx gives
            // "sites/a/My Doc.docx".
            var uri = new Uri(document_url);
            return uri.LocalPath.TrimStart('/');
        }

        public static string UrlJoin(string part1, string part2)
        {
            // Every trailing slash of part1 and every leading slash of part2 is removed before one
            // slash is inserted, so "a/b//" and "/c" give "a/b/c".
            part1 = Regex.Replace(part1, "/*$", "");
            part2 = Regex.Replace(part2, "^/*", "");

            return string.Format("{0}/{1}", part1, part2);
        }

        // No backslash here! Backslashes are permitted in SPOnline
        public static bool IsDocumentNameValid(string document_name)
        {
            // Update regex here to copy SharePoint constraints
            // https://support.microsoft.com/en-us/office/invalid-file-names-and-file-types-in-onedrive-onedrive-for-business-and-sharepoint-64883a5d-228e-48f5-b3d2-eb39e07630fa
            // https://docs.rackspace.com/support/how-to/restrictions-for-object-names-in-sharepoint/

            if (Regex.IsMatch(document_name, @"[#%&*:<>?\/{|}~]+"))
            {
                return false;
            }

            // No leading or trailing '.'
            if (Regex.IsMatch(document_name, @"^\.|\.$"))
            {
                // ".hidden" and "name." are rejected here.
                return false;
            }

            // No consecutive dots
            if (Regex.IsMatch(document_name, @"\.{2,}"))
            {
                // "a..b" is rejected here, while "a.b" passes all three checks.
                return false;
            }

            // Permit valid names
            return true;
        }

        public static bool IsUrlEqual(string url1, string url2)
        {
            // TrimEnd removes every trailing slash and the comparison ignores case under the
            // current culture, so "/Site/" matches "/site".
            url1 = url1.TrimEnd('/');
            url2 = url2.TrimEnd('/');

            return string.Equals(url1, url2, System.StringComparison.CurrentCultureIgnoreCase);
        }

        public static NetworkCredential CreateNetworkCredential(ConnectionSettings connection_options, ILogger logger)
        {
            NetworkCredential sharepoint_credential = null;

            // The concatenation is empty only when all three settings are empty, and that case
            // selects the process's default network credentials.
            if (connection_options.Username + connection_options.Password + connection_options.Domain == "")
            {
                logger.LogInformation("Using default credentials");
                sharepoint_credential = CredentialCache.DefaultNetworkCredentials;
            }

            // These checks are independent rather than else-if. A username with an empty password
            // matches none of them, so null is returned.
            if (connection_options.Username != "" && connection_options.Password != "" && connection_options.Domain == "")
            {
                logger.LogInformation("Creating credentials from username & password");
                sharepoint_credential = new NetworkCredential(connection_options.Username, connection_options.Password);
            }

            if (connection_options.Username != "" && connection_options.Password != "" && connection_options.Domain != "")
            {
                logger.LogInformation("Creating credentials from username, password & domain");
                sharepoint_credential = new NetworkCredential(connection_options.Username, connection_options.Password, connection_options.Domain);
            }

            return sharepoint_credential;
        }

        public static string TermInfoArrayToUserFieldValue(IEnumerable<SPTerm> terms)
        {
            var renderArray = new List<string>();
            if (terms != null)
            {
                foreach (var term in terms)
                {
                    renderArray.Add(term.Name);
                }
            }

            // Only the names are joined with semicolons; null or empty input yields an empty
            // string.
            return string.Join(";", renderArray);
        }

        public static string TermInfoArrayToHiddenFieldValue(IEnumerable<SPTerm> terms)
        {
            var renderArray = new List<string>();
            if (terms != null)
            {
                foreach (var term in terms)
                {
                    // Each term is written as "-1;#Name|TermId", so two terms give
                    // "-1;#A|id1;-1;#B|id2".
                    renderArray.Add($"-1;#{term.Name}|{term.TermId}");
                }
            }

            return string.Join(";", renderArray);
        }

        // Takes a string with the format:
        // -1;#term_1|term_id_1;-1;#term_2|term_id_2;...-1;#term_n|term_id_n or -1;#term|term_id
        public static IEnumerable<SPTerm> HiddenFieldValueToTermInfoArray(string field_value, Guid term_set_id)
        {
            var terms = new List<SPTerm>();

            if (!string.IsNullOrEmpty(field_value))
            {
                // Removing every "-1;#" first leaves "A|id1;B|id2", which then splits on ';'.
                field_value = field_value.Replace("-1;#", "");
                // Split 'term|term_id;term_2|term_id_2' into ['term|term_id', 'term_2|term_id_2']
                var split_fields = field_value.Split(';');
                foreach (var term_string in split_fields)
                {
                    // Split 'term|term_id'
                    var split_term = term_string.Split('|');
                    // Names must not contain ';' or '|', and a TermId that is not a GUID makes the
                    // Guid constructor throw; null or empty input returns an empty list.
                    if (split_term.Length != 2)
                    {
                        throw new Exception("Term value is invalid. Expecting format '-1;#TermName|TermId'");
                    }
                    // TermSetId is not stored in the text, so every parsed term gets the set ID
                    // passed in.
                    terms.Add(new SPTerm() { Name = split_term[0], TermId = new Guid(split_term[1]), TermSetId = term_set_id });
                }
            }

            return terms;
        }

    }
}
