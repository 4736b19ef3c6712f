/*
 * Implements IAuthorityClient over the COM interop AuthorityAPIClass. It offers the same
 * operations as the .NET client, but passes arguments by reference as the interop signatures
 * require. Initialise creates the COM object and reads the file version of the assembly its type
 * comes from. Every other member reads the _authority field that Initialise sets, so Initialise
 * must succeed first. ShowModuleXml opens the module dialog, takes one field from the returned XML
 * and fills bracketed placeholders in the description template from the same document.
 */
using Interop.AuthDRIX;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  public class AuthorityLegacyClient : IAuthorityClient
  {
    public AuthorityLegacyClient(Microsoft.Extensions.Logging.ILogger logger)
    {
      Logger = logger;
    }

    public Microsoft.Extensions.Logging.ILogger Logger { get; set; }

    public string UserName => _authority.UserName;

    public string ServerName => _authority.DBServerName;

    public string ClientVersion { get; private set; }

    public bool Connected => _authority.IsActive();

    /// <summary>
    /// A failure while reading the version is logged and leaves ClientVersion null without failing
    /// initialisation. Only a failure to create the COM object returns false.
    /// </summary>
    public bool Initialise(out string error_message)
    {
      var success = false;

      error_message = "";

      try
      {
        _authority = new AuthorityAPIClass();

        try
        {
          var location = _authority.GetType().Assembly.Location;

          ClientVersion = FileVersionInfo.GetVersionInfo(location).FileVersion;
        }
        catch (Exception ex)
        {
          Logger.LogWarning(ex, ex.ToString());

          ClientVersion = null;
        }

        success = true;
      }
      catch (Exception ex)
      {
        error_message = ex.Message;

        Logger.LogWarning(ex, ex.ToString());

        success = false;
      }

      return success;
    }

    public bool GetModuleData(string lookup_query, string data_field, out string data_value, out string error_message)
    {
      var success = false;

      error_message = "";
      data_value = "";

      try
      {
        // The interop method takes ref object parameters, so the strings are first placed in
        // object locals.
        object query_arg = lookup_query;
        object field_arg = data_field;

        data_value = _authority.GetModuleData(ref query_arg, ref field_arg);

        success = true;
      }
      catch (Exception ex)
      {
        error_message = ex.Message;

        success = false;
      }

      return success;
    }

    public bool ShowModuleXml(string prog_alias, string data_field, string description_format, out string data_value, out string description)
    {
      var success = false;

      data_value = "";
      description = description_format;

      try
      {
        // remote_id is passed by reference as an empty string, and its value after the call is not
        // read.
        var remote_id = "";

        var results = _authority.ShowModuleXML(ref prog_alias, ref remote_id);

        // Only return xml when successful.  Otherwise, return a non-xml value (ie. "1") to indicate a cancelation.

        if (int.TryParse(results, out var return_value))
        {
          Logger.LogWarning("User canceled dialog, or the dialog failed to display. Result=" + results);

          success = false;
        }
        else
        {
          Logger.LogDebug(results);

          // The match is case-insensitive against direct children of the root element only. The
          // matched text has its newlines collapsed to spaces.
          var element = FindNodeInXmlResult(results, data_field);

          if (element != null)
          {
            data_value = ReplaceNewLineCharacters(element.InnerText, " ");

            Logger.LogDebug("Found data field: " + data_field + " = " + data_value);

            success = true;
          }
          else
          {
            Logger.LogWarning("Unable to locate data field: " + data_field);
            Logger.LogWarning("XML content = " + results.ToString());

            success = false;
          }

          // Now substitute CITO descriptions with selected data if any exist

          var match_results = Regex.Matches(description_format, @"\[[A-Z0-9_]+\]", RegexOptions.IgnoreCase);

          // Each [NAME] placeholder is replaced by the text of a same-named child of root, or
          // removed when there is none. Example: "Ref [ID]" with <ID>42</ID> gives "Ref 42". This
          // happens whether or not data_field was found.
          description = description_format;

          if (match_results != null && match_results.Count > 0)
          {
            foreach (Match match_result in match_results)
            {
              var description_node = FindNodeInXmlResult(results, match_result.Value.Trim(new[] { '[', ']' }));

              if (description_node != null)
              {
                Logger.LogDebug("Found placeholder " + match_result.Value + " node");

                var node_result_text = ReplaceNewLineCharacters(description_node.InnerText, " ");

                description = description.Replace(match_result.Value, node_result_text);
              }
              else
              {
                Logger.LogWarning("Unable to find placeholder " + match_result.Value + " node");

                description = description.Replace(match_result.Value, "");
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogWarning(ex, ex.ToString());

        success = false;
      }
      return success;
    }

    private XmlNode FindNodeInXmlResult(string xml_result, string local_name)
    {
      var doc = new XmlDocument();

      // Throws on non-XML input or when there is no root element; ShowModuleXml's catch turns that
      // into a false result.
      doc.LoadXml(xml_result.ToString());

      foreach (XmlNode node in doc["root"].ChildNodes)
      {
        if (string.Compare(node.LocalName, local_name, true) == 0)
        {
          return node;
        }
      }

      return null;
    }

    /// <summary>
    /// Collapses runs of CRLF first, then runs of lone CR or LF, each run into a single space.
    /// Example: "a\r\n\r\nb" becomes "a b". Null or empty input is returned unchanged.
    /// </summary>
    internal static string ReplaceNewLineCharacters(string input_string, string replace_with)
    {
      if (!string.IsNullOrEmpty(input_string))
      {
        input_string = Regex.Replace(input_string, @"(\r\n)+", " ");
        input_string = Regex.Replace(input_string, @"(\r|\n)+", " ");
      }

      return input_string;
    }

    private Interop.AuthDRIX.AuthorityAPI _authority;
  }
}
