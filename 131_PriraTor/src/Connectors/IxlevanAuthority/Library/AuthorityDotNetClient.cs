/*
 * Wraps the .NET AuthDRIX.AuthorityAPI object behind IAuthorityClient and loads the AuthDRIX
 * executable and its dependencies at runtime from folders on PATH. Initialise attaches
 * AssemblyResolve only while the API object is created: the first request for AuthDRIX records the
 * folder it was found in, and later dependency requests are loaded from that folder. Every other
 * member reads the _authority field that Initialise sets, so Initialise must succeed first.
 * ShowModuleXml opens the module dialog, takes one field from the returned XML and fills bracketed
 * placeholders in a description template from the same XML.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  public class AuthorityDotNetClient : IAuthorityClient
  {
    public AuthorityDotNetClient(ILogger logger)
    {
      Logger = logger;
    }

    public ILogger Logger { get; set; }

    public string UserName => _authority.UserName;

    public string ServerName => _authority.DBServerName;

    public string ClientVersion { get; private set; }

    public bool Connected => _authority.IsActive();

    /// <summary>
    /// Returns false with the exception message instead of throwing when the API object can't be
    /// created. The resolver is removed in finally, so it never stays attached for later unrelated
    /// assembly loads.
    /// </summary>
    public bool Initialise(out string error_message)
    {
      error_message = "";

      try
      {
        AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;

        Initialise();

        return true;
      }
      catch (Exception ex)
      {
        Logger.LogWarning(ex, ex.ToString());

        error_message = ex.Message;

        return false;
      }
      finally
      {
        AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;
      }
    }

    /// <summary>
    /// Returns null for any assembly it doesn't handle or can't find, so that load fails as it
    /// would without the handler. A dependency request that arrives before AuthDRIX has been
    /// located has no folder to search and also gets null.
    /// </summary>
    private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
    {
      try
      {
        Logger.LogDebug("AssemblyResolve(): Name='" + args.Name + "' RequestingAssembly='" + args.RequestingAssembly?.FullName + "'");

        var requested_assembly = new AssemblyName(args.Name);

        if (requested_assembly.Name == "AuthDRIX")
        {
          // Try to resolve the requested assembly from the current PATH.

          var paths = Environment.GetEnvironmentVariable("PATH").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

          foreach (var path in paths)
          {
            // PATH entries are tried in order. Example: for the entry C:\Client the candidate is
            // C:\Client\AuthDRIX.exe, and entries that lack that file are skipped.
            var application_path = Path.Combine(path, requested_assembly.Name + ".exe");

            if (!File.Exists(application_path))
            {
              continue;
            }

            Logger.LogInformation("Loading assembly: " + application_path);

            // Correlate any referenced assemblies back to this location by caching its path.

            _authorityClientFolder = path;

            return Assembly.LoadFrom(application_path);
          }
        }
        else if (!string.IsNullOrEmpty(_authorityClientFolder))
        {
          // Correlate any referenced assemblies back to the client installation folder.

          var referenced_assembly_file = Path.Combine(_authorityClientFolder, requested_assembly.Name + ".dll");

          if (File.Exists(referenced_assembly_file))
          {
            Logger.LogInformation("Loading dependency assembly: " + referenced_assembly_file);

            return Assembly.LoadFrom(referenced_assembly_file);
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogWarning(ex, ex.ToString());
      }

      return null;
    }

    private void Initialise()
    {
      _authority = new AuthDRIX.AuthorityAPI();

      try
      {
        Logger.LogDebug("Getting file version info");

        // The version is read from the file the API type was loaded from. If this fails,
        // ClientVersion stays null, which GetClientVersionOrDefault turns into 0.0.
        var location = _authority.GetType().Assembly.Location;

        ClientVersion = FileVersionInfo.GetVersionInfo(location).FileVersion;
      }
      catch (Exception ex)
      {
        Logger.LogWarning(ex, ex.ToString());

        ClientVersion = null;
      }
    }

    /// <summary>
    /// Any exception from the API is returned through error_message, and data_value stays the empty
    /// string.
    /// </summary>
    public bool GetModuleData(string lookup_query, string data_field, out string data_value, out string error_message)
    {
      var success = false;

      error_message = "";
      data_value = "";

      try
      {
        data_value = _authority.GetModuleData(lookup_query, data_field);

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
        var remote_id = "";

        var results = _authority.ShowModuleXML(prog_alias, remote_id);

        // Only return xml when successful.  Otherwise, return a non-xml value (ie. "1") to indicate a cancelation.

        if (int.TryParse(results, out var return_value))
        {
          Logger.LogWarning("User canceled dialog, or the dialog failed to display. Result=" + results);

          success = false;
        }
        else
        {
          Logger.LogDebug(results);

          // The match is case-insensitive and only checks direct children of the root element.
          // Newlines in the matched text are collapsed to single spaces.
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

          // A placeholder is a bracketed run of letters, digits or underscores. Each one is
          // replaced by the text of a same-named child of root, or removed if there is none.
          // Example: "Name: [SURNAME]" with <SURNAME>Smith</SURNAME> becomes "Name: Smith". This
          // runs even when data_field was not found, so description can be filled while success is
          // false.
          description = description_format;

          if (match_results != null && match_results.Count > 0)
          {
            foreach (Match match_result in match_results)
            {
              var description_node = FindNodeInXmlResult(results, match_result.Value.Trim(new[] { '[', ']' }));

              if (description_node != null)
              {
                Logger.LogInformation("Found placeholder " + match_result.Value + " node");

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

    /// <summary>
    /// Parses the XML again on every call, so ShowModuleXml parses once for the field and once per
    /// placeholder. It throws on non-XML input or when there is no root element, and
    /// ShowModuleXml's catch turns that into a false result.
    /// </summary>
    private XmlNode FindNodeInXmlResult(string xml_result, string local_name)
    {
      var doc = new XmlDocument();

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
    /// Works in two passes: first runs of CRLF pairs, then any remaining runs of lone CR or LF,
    /// with each run becoming one replacement. Example with " ": "a\r\n\r\nb\nc" becomes "a b c".
    /// Null or empty input is returned unchanged.
    /// </summary>
    internal static string ReplaceNewLineCharacters(string input_string, string replace_with)
    {
      if (!string.IsNullOrEmpty(input_string))
      {
        input_string = Regex.Replace(input_string, @"(\r\n)+", replace_with);
        input_string = Regex.Replace(input_string, @"(\r|\n)+", replace_with);
      }

      return input_string;
    }

    private AuthDRIX.AuthorityAPI _authority;
    /// <summary>
    /// Holds the folder where AuthDRIX.exe was found. It stays null until then, and while it is
    /// null dependency requests are not resolved.
    /// </summary>
    private string _authorityClientFolder;
  }
}
