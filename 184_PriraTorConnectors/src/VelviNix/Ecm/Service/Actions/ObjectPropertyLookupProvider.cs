/*
 * Supplies a single lookup value built from a CMIS search. The lookup settings are read and
 * validated, a pooled connection is opened through the connector, and the configured query is run.
 * The first result then feeds a placeholder replacer that renders both the display name and the
 * output value. An empty result set becomes either success or failure according to the Empty
 * Result Handling setting. Every failure, including a thrown exception, is returned as an
 * E_FAILURE result instead of propagating, and the connection is disposed in a finally block
 * whatever the outcome.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using EmptyResultHandlingOptions = PriraTor.Connectors.VelviNix.Ecm.Client.Actions.EmptyResultHandlingOptions;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

/// <summary>
/// Lookup provider that retrieves index field values from a lookup query
/// </summary>
internal class ObjectPropertyLookupProvider : ILookup
{
    /// <summary>
    /// Settings from the connector for performing this action
    /// </summary>
    private const string LOOKUP_QUERY = "LookupQuery";
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string OUTPUT_VALUE_FORMAT = "OutputValueFormat";
    private const string EMPTY_RESULT_HANDLING = "EmptyResultHandling";
    /// <summary>
    /// The order of this array is the order the options are offered in the list setting; it can
    /// refer to the constants declared below it because they are compile-time constants.
    /// </summary>
    private static readonly string[] EMPTY_RESULT_HANDLING_OPTIONS = new[] { RETURN_SUCCESS, RETURN_ERROR };
    private const string RETURN_SUCCESS = "Return Success";
    private const string RETURN_ERROR = "Return Error";

    /// <summary>
    /// The shared connector, used only to open one pooled connection per lookup call.
    /// </summary>
    private readonly CmisConnector _connector;

    public ObjectPropertyLookupProvider(CmisConnector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Set this action type setting definitions
    /// </summary>
    /// <param name="context"></param>
    /// <param name="setting_definitions"></param>
    /// <returns></returns>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // The keys registered here must match those read back in LoadSettings; every call
        // registers the same four settings and returns true.
        setting_definitions.AddTextSetting(
            LOOKUP_QUERY,
            "Lookup Query",
            "Enter the query to find an index (i.e. \"subject/topicname/contains/Office\")."
        );
        setting_definitions.AddListSetting(
            EMPTY_RESULT_HANDLING,
            "Empty Result Handling",
            "Handling to use when Lookup Query returns no results.",
            RETURN_ERROR,
            EMPTY_RESULT_HANDLING_OPTIONS
        );
        setting_definitions.AddTextSetting(
            DISPLAY_VALUE_FORMAT,
            "Display Value Format",
            "Enter the format of the value to display from the lookup results using index level and field placeholders (ie. {1:parcelno}). Use URL as the field name to obtain the index URL (i.e. subject/3/1).\n\nNote: If multiple indexes exist at the specified level, only the first index will be returned."
        );
        setting_definitions.AddTextSetting(
            OUTPUT_VALUE_FORMAT,
            "Output Value Format",
            "Enter the format of the value to output from the lookup results using index level and field placeholders (ie. {1:parcelno}). Use URL as the field name to obtain the index URL (i.e. subject/3/1).\n\nNote: If multiple indexes exist at the specified level, only the first index will be returned.",
            TextBoxValidations.None
        );
        return true;
    }

    /// <summary>
    /// Parses the given settings
    /// </summary>
    /// <param name="action_settings"></param>
    /// <returns></returns>
    private static ObjectPropertyLookupProviderSettings LoadSettings(ISettings action_settings)
    {
        // Reads the four values by key without validating them, since the emptiness checks happen
        // in LookupValuesAsync. The empty-result text is matched exactly against the two option
        // strings. Anything else, including null or a differently cased string, falls to
        // ReturnSuccess, the same as the record's default.
        var settings = new ObjectPropertyLookupProviderSettings
        {
            LookupQuery = action_settings[LOOKUP_QUERY].Value,
            DisplayValueFormat = action_settings[DISPLAY_VALUE_FORMAT].Value,
            OutputValueFormat = action_settings[OUTPUT_VALUE_FORMAT].Value,
            EmptyResultHandling = action_settings[EMPTY_RESULT_HANDLING].Value switch
            {
                RETURN_SUCCESS => EmptyResultHandlingOptions.ReturnSuccess,
                RETURN_ERROR => EmptyResultHandlingOptions.ReturnError,
                _ => EmptyResultHandlingOptions.ReturnSuccess
            },
        };

        return settings;
    }

    public async Task<LookupValuesResult> LookupValuesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings lookup_settings,
        CancellationToken cancellation_token
    )
    {
        // Declared outside the try so the finally block can dispose whatever CreateConnection
        // assigned, on early returns and on exceptions alike.
        IPooledConnection? connection = default;
        try
        {
            // The three required settings are checked before any connection is opened, so a
            // misconfigured lookup fails without contacting the server. The checks run in order
            // and only the first empty setting is reported.
            var settings = LoadSettings(lookup_settings);
            if (string.IsNullOrEmpty(settings.LookupQuery))
            {
                context.Logger.LogWarning($"Setting '{LOOKUP_QUERY}' cannot be empty.");
                return new LookupValuesResult(StatusCodes.E_FAILURE, "A valid Lookup Query is required.");
            }

            if (string.IsNullOrEmpty(settings.DisplayValueFormat))
            {
                context.Logger.LogWarning($"Setting '{DISPLAY_VALUE_FORMAT}' cannot be empty.");
                return new LookupValuesResult(StatusCodes.E_FAILURE, "A valid Display Value Format is required.");
            }

            if (string.IsNullOrEmpty(settings.OutputValueFormat))
            {
                context.Logger.LogWarning($"Setting '{OUTPUT_VALUE_FORMAT}' cannot be empty.");
                return new LookupValuesResult(StatusCodes.E_FAILURE, "A valid Output Value Format is required.");
            }

            // CreateConnection reports failure through its status tuple, and its message is both
            // logged and passed back to the caller unchanged.
            var (status, status_message) = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
            if (status != StatusCodes.S_OK)
            {
                context.Logger.LogWarning(status_message);
                return new LookupValuesResult(status, status_message);
            }

            var client = connection.Instance;

            context.Logger.LogInformation($"Lookup up index entry using query '{settings.LookupQuery}'");
            // A failed search is returned with the client's own error message and is not logged
            // here.
            var result = client.SearchView(settings.LookupQuery);
            if (!result.Success)
            {
                return new LookupValuesResult(StatusCodes.E_FAILURE, result.ErrorMessage);
            }

            // ReturnSuccess yields a one-element array holding a blank LookupValue rather than an
            // empty array, so the caller still receives a value; ReturnError yields E_FAILURE
            // instead.
            if (!result.Value.Any())
            {
                switch(settings.EmptyResultHandling)
                {
                    case EmptyResultHandlingOptions.ReturnSuccess:
                        context.Logger.LogInformation("Lookup query produced no results, returning success");
                        return new LookupValuesResult(StatusCodes.S_OK, new LookupValue[] { new LookupValue { } });
                    case EmptyResultHandlingOptions.ReturnError:
                        context.Logger.LogInformation("Lookup query produced no results, returning error");
                        return new LookupValuesResult(StatusCodes.E_FAILURE, "Lookup query produced no results.");
                }

            }

            // Only the first search result is used, however many come back. The same replacer
            // renders both formats, so the name and the value always describe the same index
            // entry.
            var replacer = new IndexPlaceholderReplacer(context.Logger, result.Value.First());
            var lookup = new LookupValue
            {
                Name = replacer.ReplaceText(settings.DisplayValueFormat),
                Value = replacer.ReplaceText(settings.OutputValueFormat),
            };
            return new LookupValuesResult(StatusCodes.S_OK, new[] { lookup });
        }
        catch (Exception ex)
        {
            // An exception from connecting, searching or replacing placeholders is logged with its
            // full text and reduced to E_FAILURE carrying only ex.Message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.E_FAILURE, ex.Message);
        }
        finally
        {
            // Runs on every exit path; connection is null when validation returned before
            // CreateConnection was reached, or when CreateConnection supplied none.
            if (connection != null)
                connection.Dispose();
        }
    }
}

/// <summary>
/// The settings of <see cref="ObjectPropertyLookupProvider"/>
/// </summary>
internal record ObjectPropertyLookupProviderSettings
{
    public string? LookupQuery { get; init; }
    public string? DisplayValueFormat { get; init; } = default;
    public string? OutputValueFormat { get; init; } = default;
    /// <summary>
    /// Matches the fallback branch of the switch in LoadSettings.
    /// </summary>
    public EmptyResultHandlingOptions EmptyResultHandling { get; init; } = EmptyResultHandlingOptions.ReturnSuccess;

}
