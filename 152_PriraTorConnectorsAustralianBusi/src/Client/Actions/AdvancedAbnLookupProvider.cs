/*
 * Looks up one Australian Business Number through the ABR search client and fills a browse field's
 * display list with formatted entity names. SettingDefinitions registers five settings and hooks
 * OnSettingBrowsing so the two format settings get a placeholder picker. GetFieldValuesAsync hands
 * off to ShowBrowseDialogAsync, which authenticates, runs the search, serialises the returned
 * business entity to XML and pulls organisation names out with XPath, while names of individuals
 * are built from the Individual object through the placeholder replacer. Every name goes through
 * the local ProcessResult, which applies the display format and the optional duplicate check;
 * hidden_values is only ever cleared.
 */
using System.Xml;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AustralianBusinessRegister.Client.Actions;

/// <summary>
///     The browse operation provider
/// </summary>
// ReSharper disable once UnusedType.Global
internal class AdvancedAbnLookupProvider : IAsyncKfiBrowse
{
  /// <summary>
  /// Setting ids shared by SettingDefinitions and the kfi_field_settings[...] lookups in
  /// ShowBrowseDialogAsync, so both sides stay in step only while these constants are used.
  /// </summary>
  private const string SEARCH_FOR_NUMBER = "SearchForNumber";
  private const string RETURN_ALL_NAMES = "ReturnAllNames";
  private const string REMOVE_DUPLICATES = "RemoveDuplicates";
  private const string INDIVIDUAL_NAME_FORMAT = "IndividualNameFormat";
  private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";

  private readonly Connector _connector;

  /// <summary>
  ///     Initializes a new instance of the <see cref="AdvancedAbnLookupProvider" /> class.
  /// </summary>
  /// <param name="connector">The connector instance</param>
  public AdvancedAbnLookupProvider(Connector connector)
  {
     _connector = connector;
  }

  /// <summary>
  ///     Gets the setting definitions.
  /// </summary>
  /// <param name="context">The context instance.</param>
  /// <param name="setting_definitions">The setting definitions instance.</param>
  /// <returns>
  ///     <c>true</c> If the context has been changed, otherwise <c>false</c>.
  /// </returns>
  /// <seealso cref="PriraTor.Connectors.Sdk.Client.ISettings" />
  public bool SettingDefinitions(IContext context, ISettings setting_definitions)
  {
    // The entered text is passed through context.ReplacePlaceholders and stripped of spaces before
    // searching, so "12 345 678 901" is sent as "12345678901".
    setting_definitions.AddTextSetting(SEARCH_FOR_NUMBER, "Search For Number",
      "Enter the ABN or ACN number to search for.");

    setting_definitions.AddCheckBoxSetting(RETURN_ALL_NAMES, "Return All Names",
      "Return all names, otherwise the main name.", "true", "false", false);

    setting_definitions.AddCheckBoxSetting(REMOVE_DUPLICATES, "Remove Duplicates",
      "Remove duplicate names from results.", "true", "false", false);

    // Placeholders here resolve against AbrXmlSearch.Individual; if otherGivenName comes out
    // empty, the trailing space it leaves is removed by the TrimEnd calls in
    // ShowBrowseDialogAsync.
    setting_definitions.AddBrowseSetting(INDIVIDUAL_NAME_FORMAT, "Individual Name Format",
      "Format to use for Individual/Sole Trader name.", ConnectorBrowseButtons.Text, ConnectorEditModes.None,
      "{familyName}, {givenName} {otherGivenName}");

    // Only {Abn} and {FormattedName} are substituted, by plain string Replace in ProcessResult;
    // any other braced text stays in the display value as typed.
    setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
      "Format to use for display, default is \"{FormattedName}\".", ConnectorBrowseButtons.Text,
      ConnectorEditModes.None, "{FormattedName}");

    setting_definitions.SettingBrowsing += OnSettingBrowsing;
    return true;
  }

  /// <summary>
  /// Runs when the browse button of a setting is pressed; only the two format settings react, and
  /// every other setting id falls through the switch unchanged.
  /// </summary>
  private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
  {
    try
    {
      switch (e.CurrentSetting.Id)
      {
        // Individual has to be handled differently to resolve "familyName" placeholder.
        case INDIVIDUAL_NAME_FORMAT:
        {
          // Get all possible property names to allow user to choose
          e.Context.Logger.LogInformation("Getting all possible property names for Individual");
          // Placeholder names are found by inspecting the Individual type itself, so the picker
          // offers exactly the names the replacer can resolve.
          var placeholder_names = Common.ObjectPropertyInspector.GetObjectPlaceholderNames(typeof(AbrXmlSearch.Individual), "");
          if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Placeholder Names", "", placeholder_names, (IEnumerable<string>)null, true, out var selected_items,
            null, e.Context.OwnerWindowHandle) == ActionResult.Success)
          {
            // Chosen names are wrapped in braces, joined by single spaces and appended straight
            // onto the current value with no separator, e.g. picking familyName and givenName adds
            // "{familyName} {givenName}".
            e.NewValue += string.Join(" ", selected_items.Select(item => "{" + item + "}"));
          }

          break;
        }

        // For Display Value Format extend the standard list of pre-defined "placeholder" names that the
        // user can choose from.
        case DISPLAY_VALUE_FORMAT:
        {
          // Offers only the two tokens that ProcessResult actually replaces.
          var placeholder_names = PlaceholderNames.All;
          if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Placeholder Names", "", placeholder_names, (IEnumerable<string>)null, true, out var selected_items,
            null, e.Context.OwnerWindowHandle) == ActionResult.Success)
          {
            e.NewValue += string.Join(" ", selected_items.Select(item => "{" + item + "}"));
          }
          break;
        }
      }
    }
    catch (Exception ex)
    {
      // Failures are only logged, so the setting keeps whatever value it had when the exception
      // was thrown.
      e.Context.Logger.LogWarning(ex, ex.ToString());
    }
  }

  /// <summary>
  ///     Determines whether the field returns hidden data.
  /// </summary>
  /// <param name="context">The context instance.</param>
  /// <param name="connection_settings">The connection settings instance.</param>
  /// <param name="kfi_field_settings">The KFI field settings instance.</param>
  /// <param name="returns_hidden_data">Returns_hidden_data value.</param>
  /// <returns>
  ///     <see cref="PriraTor.Connectors.Sdk.Client.ActionResult" /> instance.
  /// </returns>
  public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
  {
    returns_hidden_data = false;
    return ActionResult.Success;
  }

  /// <summary>
  ///     Gets the KFI field type for the
  ///     <see>
  ///       <cref>IKfiBrowse</cref>
  ///     </see>
  ///     interface.
  /// </summary>
  /// <param name="context">The context instance.</param>
  /// <param name="connection_settings">The connection settings instance.</param>
  /// <param name="kfi_field_settings">The KFI field settings instance.</param>
  /// <param name="field_type">The KFI field type.</param>
  /// <returns>
  ///     <see cref="PriraTor.Connectors.Sdk.Client.ActionResult" /> instance.
  /// </returns>
  public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
  {
    field_type = KfiFieldTypes.Browse;
    return ActionResult.Success;
  }

  /// <summary>
  ///     Asynchronously gets the field values.
  /// </summary>
  public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values,
    List<string> hidden_values, CancellationToken cancellation_token)
  {
    // Both entry points share this one implementation.
    return ShowBrowseDialogAsync(context, connection_settings, kfi_field_settings, display_values, hidden_values, cancellation_token);
  }

  /// <summary>
  ///     Asynchronous version of ShowBrowseDialog.
  /// </summary>
  /// <param name="context">The context.</param>
  /// <param name="connection_settings">The connection_settings instance.</param>
  /// <param name="kfi_field_settings">The custom settings.</param>
  /// <param name="display_values">The display values.</param>
  /// <param name="hidden_values">The hidden values.</param>
  /// <param name="cancellation_token">The cancellation token.</param>
  /// <returns>A task that represents the asynchronous operation.</returns>
  // ReSharper disable once UnusedMember.Global
  public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
    List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
  {
    try
    {
      // Verify credentials
      if (!_connector.GetAuthenticationGuid(context, connection_settings, out var guid))
      {
        // Returns before the lists are cleared, so on a credential failure they keep their
        // previous contents.
        return ActionResult.Failure;
      }

      // Cleared before searching so that an empty or failed search leaves no stale values behind.
      display_values.Clear();
      hidden_values.Clear();

      // The ?. keeps a null value null, and the check below treats null like empty: Success with
      // empty lists and no call to the service.
      var search_value = context.ReplacePlaceholders(kfi_field_settings[SEARCH_FOR_NUMBER].Value)?.Replace(" ", "");
      bool remove_duplicates = kfi_field_settings[REMOVE_DUPLICATES].Checked;

      if (string.IsNullOrEmpty(search_value))
      {
        context.Logger.LogInformation("Not performing ABN search, no search value was supplied");
        return ActionResult.Success;
      }

      // The client is disposed when the method returns, whichever path it leaves by.
      using var client = _connector.CreateServiceClient(context);
      context.Logger.LogInformation($"Executing ABR search: Method=SearchByABNv201408Async Value={search_value}");
      var response_body = (await client.SearchByABNv201408Async(search_value, "N", guid).ConfigureAwait(false))
        .ABRPayloadSearchResults.response.Item;

      // An ABR-side error arrives as a ResponseException item rather than an exception; it is
      // shown to the user and ends the browse as Failure.
      if (response_body is AbrXmlSearch.ResponseException response_exception)
      {
        context.Logger.LogWarning(
          $"Search failed: Code='{response_exception.exceptionCode}' Description='{response_exception.exceptionDescription}'");
        context.LogUserErrorMessage($"Search for ABN '{search_value}' failed - " + response_exception.exceptionDescription);
        return ActionResult.Failure;
      }

      if (response_body is AbrXmlSearch.ResponseBusinessEntity201408 response_business_entity)
      {
        // The entity is serialised with its runtime type so XPath can find names at any depth
        // without walking the generated object graph by hand.
        using var xml_stream = new MemoryStream();
        {
          context.Logger.LogDebug("Serialising item to XML for XPath query");
          var serializer = new System.Xml.Serialization.XmlSerializer(response_body.GetType());
          serializer.Serialize(xml_stream, response_business_entity);
          xml_stream.Flush();

          // Rewinding is required; without it Load would start reading at the end of the stream
          // and fail.
          xml_stream.Position = 0;

          context.Logger.LogDebug("Loading XML from stream");
          var xml_document = new System.Xml.XmlDocument();
          xml_document.Load(xml_stream);

          XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml_document.NameTable);
          // The prefix is local to these queries, but the URI must match the namespace the
          // serializer writes, or no node will match.
          nsmgr.AddNamespace("abr", "http://abr.business.gov.au/ABRXMLSearch/");

          // Find out if we are doing main name or all names
          if (kfi_field_settings[RETURN_ALL_NAMES].Checked)
          {
            context.Logger.LogInformation("Searching ABN entity for all names");
            // "//" matches every organisationName anywhere in the entity, so main, trading and
            // other names are all returned in document order.
            foreach (var node in xml_document.DocumentElement.SelectNodes("//abr:organisationName", nsmgr))
            {
              var name = ((XmlNode)node).InnerText;
              context.Logger.LogInformation($"Found name: '{name}'");

              // ProcessResult repeats the duplicate check on the formatted display value, which is
              // what actually ends up in the list.
              if (!remove_duplicates || !display_values.Contains(name, StringComparer.CurrentCultureIgnoreCase))
              {
                ProcessResult(name);
              }
            }

            // Entities with type code "IND" are handled by formatting every Individual item with
            // the individual name format; those names come after any organisation names.
            if (response_business_entity.entityType?.entityTypeCode == "IND")
            {
              var place_holder_replacer = new Common.ObjectPlaceholderReplacer(context.Logger);
              foreach (var item in response_business_entity.Items)
              {
                if (item is AbrXmlSearch.Individual individual)
                {
                  var name1 = place_holder_replacer.ReplacePlaceholders(kfi_field_settings[INDIVIDUAL_NAME_FORMAT].Value ?? "", individual);
                  name1 = name1.TrimEnd();
                  context.Logger.LogInformation($"Found name: '{name1}'");
                  ProcessResult(name1);
                }
              }
            }
          }
          else
          {
            context.Logger.LogInformation("Searching ABN entity for main name");
            // The union is returned in document order, and only its first node is used, so at most
            // one name is added on this path.
            var nodes = xml_document.DocumentElement.SelectNodes("//abr:mainName/abr:organisationName|//abr:mainTradingName/abr:organisationName", nsmgr);
            if (nodes.Count > 0)
            {
              var name1 = nodes[0].InnerText;
              context.Logger.LogInformation($"Found name: '{name1}'");
              ProcessResult(name1);
            }
            else if (response_business_entity.entityType?.entityTypeCode == "IND")
            {
              // Only the first Individual item is formatted when no organisation name was found.
              var individual = response_business_entity.Items.OfType<AbrXmlSearch.Individual>().FirstOrDefault();
              if (individual != null)
              {
                var place_holder_replacer = new Common.ObjectPlaceholderReplacer(context.Logger);
                var name1 = place_holder_replacer.ReplacePlaceholders(kfi_field_settings[INDIVIDUAL_NAME_FORMAT].Value ?? "", individual).TrimEnd();
                context.Logger.LogInformation($"Found name: '{name1}'");
                ProcessResult(name1);
              }
            }
          }
        }

        return ActionResult.Success;
      }

      // Reached when the item is neither an exception nor a business entity.
      context.Logger.LogWarning("Unexpected response type: " + response_body.GetType().Name);
      context.LogUserErrorMessage($"Search for ABN '{search_value}' encountered an unexpected response type");
      return ActionResult.Failure;

      // Captures search_value, remove_duplicates and display_values from the enclosing method.
      // With format "{FormattedName} ({Abn})", name "ACME PTY LTD" and search "12345678901" it
      // adds "ACME PTY LTD (12345678901)".
      void ProcessResult(string formatted_name)
      {
        var display_value = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value.Replace("{Abn}", search_value)
          .Replace("{FormattedName}", formatted_name);

        // The comparison ignores case under the current culture, so "Acme" and "ACME" count as
        // duplicates when removal is on.
        if (!remove_duplicates || !display_values.Contains(display_value, StringComparer.CurrentCultureIgnoreCase))
        {
          display_values.Add(display_value);
        }
      }
    }
    catch (Exception ex)
    {
      // Any exception, including from the service call or XML handling, is logged, reported to the
      // user and turned into Failure.
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
      return ActionResult.Failure;
    }
  }

  /// <summary>
  /// Tokens offered by the display-format picker; they must stay equal to the strings replaced in
  /// ProcessResult.
  /// </summary>
  private static class PlaceholderNames
  {
    public const string Abn = "Abn";
    public const string FormattedName = "FormattedName";

    public static IEnumerable<string> All => new[] { Abn, FormattedName };
  }
}
