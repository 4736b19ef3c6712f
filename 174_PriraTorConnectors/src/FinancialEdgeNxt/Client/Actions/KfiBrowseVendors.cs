/*
 * Provides a vendor lookup for a KFI field, backed by the accounts payable vendor list.
 * SettingDefinitions registers a list/text toggle and two format templates. It also hooks a browse
 * handler that lets the user pick VendorSummary property names to insert as {Name} tokens.
 * GetFieldValues loads every vendor once per session through GetVendorsListCached, renders each
 * one through both templates and returns the pairs sorted by display text. ShowBrowseDialog
 * instead runs a name search in a search form and renders only the vendor the user picks. Both
 * paths turn templates into text through ReplaceValueFormatPlaceholders, which reads each token's
 * property from the vendor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Cache;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions;

internal class KfiBrowseVendors
  : IKfiBrowse, IActionProvider
{
  /// <summary>
  /// Holds the rendered display and hidden strings for one vendor together, so that sorting moves
  /// both as a unit before they are split into the two output lists.
  /// </summary>
  private class LookupItem
  {
    public string DisplayValue { get; set; }
    public string HiddenValue { get; set; }
  };


  // Setting constants.
  const string DISPLAY_AS_LIST = "DisplayAsList";
  /// <summary>
  /// The two format settings hold templates such as "{VendorName}", in which each {token} is
  /// replaced by that property's value on a vendor.
  /// </summary>
  const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
  const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";



  private readonly Connector _connector;


  public KfiBrowseVendors(Connector connector)

  {
    _connector = connector;
  }



  public bool SettingDefinitions(
    IContext context,
    ISettings kfi_field_settings
    )
  {
    kfi_field_settings.AddCheckBoxSetting(
      DISPLAY_AS_LIST,
      "Display As List",
      "Display as drop down list",
      "true",
      "false",
      false
      );

    kfi_field_settings.AddBrowseSetting(
      DISPLAY_VALUE_FORMAT,
      "Display Value Format",
      "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")",
      ConnectorBrowseButtons.RequiredOnly,
      ConnectorEditModes.Edit,
      ""
      );

    kfi_field_settings.AddBrowseSetting(
      HIDDEN_VALUE_FORMAT,
      "Hidden Value Format",
      "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")",
      ConnectorBrowseButtons.RequiredOnly,
      ConnectorEditModes.Edit,
      ""
      );

    // The handler acts only when the setting being browsed is one of the two format settings;
    // browses of any other setting pass through untouched.
    kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

    return true;
  }


  void OnBrowseKfiFieldSetting(
    object sender,
    SettingBrowsingEventArgs e
    )
  {
    try
    {
      var id = e.CurrentSetting.Id;
      if ((id == DISPLAY_VALUE_FORMAT) || (id == HIDDEN_VALUE_FORMAT))
      {
        e.Context.Logger.LogInformation("Getting VendorSummary member names");
        // The choices offered are the public property names of VendorSummary in alphabetical
        // order, which are exactly the names a token can resolve against.
        var member_names = typeof(VendorSummary)
          .GetProperties()
          .Select(member => member.Name)
          .OrderBy(name => name)
          ;

        if (
          e.Context.GetService<IFormTools>().ShowChooseFromListForm(
            "Vendor Summary Properties",
            "Select a Property",
            member_names,
            null,
            true,
            out IEnumerable<string> selected_member_names,
            "",
            e.Context.OwnerWindowHandle
            ) == ActionResult.OK
          )
        {
          // Each chosen name is wrapped in braces and the results are joined with "||", then
          // appended to the current value; for example, choosing VendorId and VendorName appends
          // "{VendorId}||{VendorName}".
          var formatted_names = selected_member_names.Select(name => $"{{{name}}}");
          e.NewValue += string.Join("||", formatted_names);
        }
        else
        {
          e.Cancel = true;
        }
      }
    }
    catch (Exception ex)
    {
      e.Context.Logger.LogWarning(ex, ex.ToString());
      e.Context.LogUserErrorMessage($"OnBrowseKfiFieldSetting Ex: {ex.Message}");
      // A failure while browsing is logged, shown to the user and cancels the browse instead of
      // propagating to the caller.
      e.Cancel = true;
    }
  }

  public ActionResult FieldReturnsHiddenData(
    IContext context,
    ISettings connection_settings,
    ISettings kfi_field_settings,
    out bool returns_hidden_data
    )
  {
    // The field reports hidden data only when a hidden format is set; with a null or empty format
    // it carries display text alone.
    returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
    return ActionResult.OK;
  }


  public ActionResult GetFieldValues(
    IContext context,
    ISettings connection_settings,
    ISettings kfi_field_settings,
    List<string> display_values,
    List<string> hidden_values
    )
  {
    try
    {
      // GetFieldValues occurs for the current KFI field value and when populating/updating the field picker.
      // Both requests are served from the full vendor list, which is queried once and cached for the session.

      context.Logger.LogInformation("Getting vendors list");
      // After the first call in a session this reads the cached list, so later picker refreshes
      // make no new vendor list request.
      var vendor_list = GetVendorsListCached(context, connection_settings);

      // Every vendor is rendered twice, once with each template; a format that is null renders as
      // an empty string.
      var lookup_items = GetLookupItemsFromCollection(
        context,
        vendor_list,
        kfi_field_settings[DISPLAY_VALUE_FORMAT].Value,
        kfi_field_settings[HIDDEN_VALUE_FORMAT].Value
        );

      PopulateFieldValuesWithLookupItems(
        display_values,
        hidden_values,
        lookup_items
        );

      return ActionResult.OK;
    }
    catch (HttpClientException ex) when (ex.StatusCode == 401)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
      // A 401 maps to Unauthorized so that the caller can tell an authentication failure apart
      // from other errors, which return Error.
      return ActionResult.Unauthorized;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
      return ActionResult.Error;
    }
  }


  // Expose allowed KFI field types based on settings.
  public ActionResult GetKfiFieldType(
    IContext context,
    ISettings connection_settings,
    ISettings kfi_field_settings,
    out KfiFieldTypes field_type
    )
  {
    // When DisplayAsList is checked the field becomes a picker filled by GetFieldValues; otherwise
    // it is a plain text field.
    field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.Picker : KfiFieldTypes.Text;
    return ActionResult.OK;
  }


  public ActionResult ShowBrowseDialog(
    IContext context,
    ISettings connection_settings,
    ISettings kfi_field_settings,
    List<string> display_values,
    List<string> hidden_values
    )
  {
    try
    {
      using var form =
        new VendorSearch_Form();

      // The search form calls this delegate with its filter text and result cap; the search_field
      // argument is not read, and the filter text goes to SearchVendors as the vendor name.
      BaseSearch_Form.SearchDelegate fetch_delegate = (search_field, filter_value, max_results) =>
      {
        context.Logger.LogInformation($"Searching vendors: FilterText='{filter_value}'");
        return SearchVendors(context, connection_settings, filter_value, max_results);
      };


      // The form gets its own client, and it is disposed when ShowBrowseDialog returns; each
      // search run by the delegate creates a separate client inside SearchVendors.
      using var accounts_payable_client =
        _connector.CreateAccountsPayableClient(context, connection_settings);

      if (
        form.ShowDialog(
          context,
          accounts_payable_client,
          null,
          context.OwnerWindowHandle,
          "Search for Vendor",
          fetch_delegate,
          false,
          null,
          out VendorSummary vendor
          )
        == DialogResult.OK
        )
      {
        // The chosen vendor replaces any earlier values, so after OK each list holds exactly one
        // entry, one built from each template.
        display_values.Clear();
        display_values.Add(
          ReplaceValueFormatPlaceholders(
            context,
            kfi_field_settings[DISPLAY_VALUE_FORMAT].Value,
            vendor
            )
          );

        hidden_values.Clear();
        hidden_values.Add(
          ReplaceValueFormatPlaceholders(
            context,
            kfi_field_settings[HIDDEN_VALUE_FORMAT].Value,
            vendor
            )
          );

        return ActionResult.OK;
      }


      // None tells the caller the dialog was closed without a choice, which is distinct from
      // Error.
      return ActionResult.None;
    }
    catch (HttpClientException ex) when (ex.StatusCode == 401)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
      return ActionResult.Unauthorized;
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
      context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
      return ActionResult.Error;
    }
  }



  private static void PopulateFieldValuesWithLookupItems(
    List<string> display_values,
    List<string> hidden_values,
    IEnumerable<LookupItem> lookup_items
    )
  {
    // The pairs are sorted before they are split, which keeps display_values[i] and
    // hidden_values[i] from the same vendor.
    lookup_items = lookup_items.OrderBy(
        i => i.DisplayValue,
        new NaturalComparer()
        );

    display_values.Clear();
    display_values.AddRange(
      lookup_items.Select(item => item.DisplayValue)
      );

    hidden_values.Clear();
    hidden_values.AddRange(
      lookup_items.Select(item => item.HiddenValue)
      );
  }


  // Get cached resource item summaries, querying all items from the API and caching them if necessary.
  private IEnumerable<VendorSummary> GetVendorsListCached(
    IContext context,
    ISettings connection_settings
    )
  {
    try
    {
      // We want to cache the general resource list since ALL form KFI fields will need it for lookup
      // operations, so the *session* needs to own it rather than the form field.


      using var client =
        _connector.CreateAccountsPayableClient(context, connection_settings);

      // The "Vendors" key lives in the session cache, so the first caller fetches all pages and
      // every later caller in that session reuses them.
      if (!client.Session.Cache.Contains("Vendors"))
      {
        var cache =
          new MemoryCache<VendorSummary>();

        cache.Items =
          CollectionUtil
            .GetAll<VendorSummary>(
              (offset, limit) =>
              {
                // Each page is fetched synchronously by offset and limit, then wrapped as a
                // PageResult built from the API's Count and Value.
                ApiCollectionOfVendorSummary vendors =
                  client
                    .ListVendorsAsync(offset, limit)
                    .GetAwaiter()
                    .GetResult();

                var page = new PageResult<VendorSummary>(
                  vendors.Count,
                  vendors.Value
                  );
                return page;
              },
              0
              )
            .ToList();

        client.Session.Cache.Add("Vendors", cache);
      }

      return client.Session.Cache.GetItems<VendorSummary>("Vendors");
    }
    catch (AggregateException age)
    {
      // Rethrowing the first inner exception of the flattened AggregateException lets callers'
      // catch filters, such as the 401 check in GetFieldValues, match on the underlying exception.
      throw age.Flatten().InnerExceptions.First();
    }
  }



  IEnumerable<VendorSummary> SearchVendors(
    IContext context,
    ISettings connection_settings,
    string vendor_name,
    int max_results
    )
  {
    // Unlike the cached list, each search queries the API directly with the filter text, and
    // max_results is passed to GetAll as its limit.
    using var client =
      _connector.CreateAccountsPayableClient(context, connection_settings);

    return CollectionUtil.GetAll<VendorSummary>(
      (offset, limit) =>
      {
        ApiCollectionOfVendorSummary page =
          client
            .ListVendorsAsync(
              offset,
              limit,
              vendor_name
            )
            .GetAwaiter().GetResult();

        var page_result = new PageResult<VendorSummary>(page.Count, page.Value);
        return page_result;
      },
      max_results
      );
  }


  private static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(
    IContext context,
    IEnumerable<T> collection,
    string display_value_format,
    string hidden_value_format
    )
  {
    // A null collection yields an empty sequence rather than throwing.
    var lookup_items = collection?.Select(
      item => new LookupItem
      {
        DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item),
        HiddenValue = ReplaceValueFormatPlaceholders(context, hidden_value_format, item)
      }
    );

    return lookup_items ?? [];
  }


  // Replace {name} tokens in the input string with the value of the object property "name".
  // If the property is not found, the token is replaced with an empty string.
  // A null format string is treated as an empty format string.
  static string ReplaceValueFormatPlaceholders(
    IContext context,
    string value_format,
    object query_object
    )
  {
    // The pattern matches braces that enclose one or more characters other than a closing brace;
    // for example, "{VendorName} ({VendorId})" with VendorName "North Depot" and VendorId 12
    // becomes "North Depot (12)".
    value_format ??= "";
    var match_evaluator = new System.Text.RegularExpressions.MatchEvaluator(
      match => GetObjectPropertyValueString(context, query_object, match.Groups[1].Value)
      );

    return System.Text.RegularExpressions.Regex.Replace(
      value_format,
      @"\{([^\}]+)\}",
      match_evaluator,
      System.Text.RegularExpressions.RegexOptions.IgnoreCase
    );
  }


  // Get a property value from an object using a string value.
  // If the property is not resolvable, or the value is null, then null will be returned.
  static string GetObjectPropertyValueString(
    IContext context,
    object input_object,
    string property_name
    )
  {
    object value = null;
    try
    {
      // The property name is handed to InstancePropertyReader along with '/' and false; any
      // exception the reader throws is logged and treated as a missing value.
      var reader = new InstancePropertyReader(property_name, ['/'], false);
      value = reader.ReadValue(input_object);
    }
    catch (Exception ex)
    {
      context.Logger.LogWarning(ex, ex.ToString());
    }


    if (value == null) { return null; }

    // Non-null values are formatted with their own ToString.
    return value.ToString();
  }
}
