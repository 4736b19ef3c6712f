/*
 * Lists the options of one single-select (enum) field in an enterprise metadata template as lookup
 * values. SettingDefinitions declares a required template name and a required field key, and
 * LoadSettings reads both back. LookupValuesAsync creates a client via the connector and fetches
 * the template. It selects the field whose type is "enum" and whose key matches, and returns its
 * options ordered by key. A failed login, a failed fetch or an exception raised inside the lookup
 * is returned as a LookupValuesResult with a non-success status.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Service.Actions;

/// <summary>
/// This action gets all values from a metadata enum
/// </summary>
internal class LookupMetadataSingleSelect : ILookup
{
    #region Constants =======================================

    /// <summary>
    /// These keys link SettingDefinitions to LoadSettings; both must use the same strings, or the
    /// lookup reads a different setting from the one the user filled in.
    /// </summary>
    private const string METADATA_TYPE = "MetadataType";
    private const string ATTRIBUTE_NAME = "AttributeName";

    #endregion Constants

    #region Constructors ====================================

    /// <summary>
    /// Initialise the Metadata Lookup
    /// </summary>
    public LookupMetadataSingleSelect(Connector connector) 
    {
        _connector = connector;
    }

    #endregion Constructors

    #region IActionProvider Implementation ==================

    /// <inheritdoc />
    public bool SettingDefinitions(
        IContext context, 
        ISettings lookup_settings) 
    {
        lookup_settings.AddTextSetting(
            METADATA_TYPE,
            "Metadata type",
            "Select the Metadata type",
            TextBoxValidations.Required);

        lookup_settings.AddTextSetting(
            ATTRIBUTE_NAME,
            "Attribute name",
            "Select the Metadata Attribute name",
            TextBoxValidations.Required);

        return true;
    }

    #endregion IActionProvider Implementation

    #region Settings  =======================================

    /// <summary>
    /// Blank setting values are turned into null, so an empty entry reaches the template request
    /// and the field filter as null.
    /// </summary>
    private static LookupMetadataSingleSelectSettings LoadSettings(ISettings action_settings) 
    {
        var metadataType = action_settings[METADATA_TYPE].Value;
        var attributeName = action_settings[ATTRIBUTE_NAME].Value;

        var result = new LookupMetadataSingleSelectSettings
        {
            MetadataType = string.IsNullOrEmpty(metadataType) ? null : metadataType,
            AttributeName = string.IsNullOrEmpty(attributeName) ? null : attributeName
        };

        return result;
    }

    #endregion Settings

    #region ILookup Implementation ==========================

    /// <inheritdoc />
    public async Task<LookupValuesResult> LookupValuesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings lookup_settings, 
        CancellationToken cancellation_token)
    {
        try
        {
            var settings = LoadSettings(lookup_settings);

            var boxResult = _connector.CreateClient(context, connection_settings, client_authorisation, out var boxClient);

            // A client is used only when creation reports success; otherwise the lookup stops
            // here.
            if (boxResult.Status != StatusCodes.Success)
            {
                context.Logger.LogWarning("Error logging on");
                // Returns the client's own status with "Error logging on" placed ahead of the
                // client's errors, e.g. ["bad secret"] becomes ["Error logging on", "bad secret"].
                return new LookupValuesResult(boxResult.Status,
                    new[] { "Error logging on" }.Concat(boxResult.Errors));
            }

            // The full template is requested, and the matching field is chosen from it in memory.
            var metadataResult = await boxClient.GetEnterpriseMetadataTemplateAsync(settings.MetadataType).ConfigureAwait(false);
            if (!metadataResult.Success)
            {
                context.Logger.LogWarning(metadataResult.ErrorMessage);
                return new LookupValuesResult(StatusCodes.Failed, 
                    metadataResult.ErrorMessage);
            }

            // A field must be of type "enum" and have the requested key; a "multiSelect" field
            // with the same key is ignored. With no match, First() throws and the catch reports
            // Failed with that exception's message. Options are ordered by key, and the key fills
            // both Name and Value; for example, options low and high give high/high, then low/low.
            var values = metadataResult
                .Value
                .Fields
                .Where(x => x.Type == "enum" && x.Key == settings.AttributeName)
                .First()
                .Options
                ?.OrderBy(x => x.Key)
                .Select(x => new LookupValue { Name = x.Key, Value = x.Key});

            // If Options is null, values is null and becomes an empty list, so an enum without
            // options still returns Success.
            var result = new LookupValuesResult(StatusCodes.Success, values ?? Enumerable.Empty<LookupValue>());

            return result;
        }
        catch (Exception exception)
        {
            // The full exception is logged, while the caller receives only its message with a
            // Failed status.
            context.Logger.LogWarning(exception, exception.ToString());
            return new LookupValuesResult(StatusCodes.Failed, exception.Message);
        }
    }

    #endregion ILookup Implementation

    #region Member Variables ================================

    private readonly Connector _connector;

    #endregion Member Variables
}
