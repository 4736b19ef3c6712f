/*
 * Lists the fields of one enterprise metadata template as lookup values. SettingDefinitions
 * declares a single required template-name setting, and LookupValuesAsync reads it back through
 * LoadSettings. LookupValuesAsync then opens a client through the connector, fetches the template
 * and turns each field into a name/value pair sorted by field key. Login failures, fetch failures
 * and exceptions raised inside the lookup come back as a LookupValuesResult with a non-success
 * status.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Service.Actions;

/// <summary>
/// This action gets all the metadata attributes for the specified Metadata type
/// </summary>
internal class LookupMetadataAttribute : ILookup
{
    #region Constants =======================================

    /// <summary>
    /// Key under which the template name is stored; SettingDefinitions and LoadSettings must use
    /// the same key, or the lookup will not read what the user entered.
    /// </summary>
    private const string METADATA_TYPE = "MetadataType";

    #endregion Constants

    #region Constructors ====================================

    /// <summary>
    /// Initialise the Metadata Lookup
    /// </summary>
    public LookupMetadataAttribute(Connector connector) 
    {
        // The connector is used only to create a client on each lookup call.
        _connector = connector;
    }

    #endregion Constructors

    #region IActionProvider Implementation ==================

    /// <inheritdoc />
    public bool SettingDefinitions(
        IContext context, 
        ISettings lookup_settings) 
    {
        lookup_settings.AddTextSetting(METADATA_TYPE, "Metadata type", "Select the Metadata type",
            TextBoxValidations.Required);
        
        return true;
    }

    #endregion IActionProvider Implementation

    #region Settings  =======================================

    /// <summary>
    /// Turns raw setting text into a typed record, mapping an empty string to null so blank input
    /// reaches the template request as null.
    /// </summary>
    private static LookupMetadataAttributeSettings LoadSettings(ISettings action_settings) 
    {
        var metadataType = action_settings[METADATA_TYPE].Value;

        var result = new LookupMetadataAttributeSettings
        {
            MetadataType = string.IsNullOrEmpty(metadataType) ? null : metadataType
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

            // The returned status says whether the client was created; boxClient is used only
            // after the status check below.
            var boxResult = _connector.CreateClient(context, connection_settings, client_authorisation, out var boxClient);

            if (boxResult.Status != StatusCodes.Success)
            {
                context.Logger.LogWarning("Error logging on");
                // Keeps the client's own status and puts a fixed message before its errors, so
                // errors ["token expired"] become ["Error logging on", "token expired"].
                return new LookupValuesResult(boxResult.Status,
                    new[] { "Error logging on" }.Concat(boxResult.Errors));
            }
            
            // A failed fetch is reported as Failed with the service's error message rather than
            // thrown.
            var metadataResult = await boxClient.GetEnterpriseMetadataTemplateAsync(settings.MetadataType).ConfigureAwait(false);
            if (!metadataResult.Success)
            {
                context.Logger.LogWarning(metadataResult.ErrorMessage);
                return new LookupValuesResult(StatusCodes.Failed, 
                    metadataResult.ErrorMessage);
            }

            // Fields are sorted by key, not by display name, and each one becomes Name = display
            // name, Value = key. For example, fields {zip, Postcode} and {amount, Total} give
            // Total/amount first, then Postcode/zip. If Fields is null, the ?. makes values null.
            var values = metadataResult
                .Value
                .Fields?.OrderBy(x => x.Key)
                .Select(x => new LookupValue { Name = x.DisplayName, Value = x.Key });

            // A null values becomes an empty list, so a template without fields still succeeds.
            var result = new LookupValuesResult(StatusCodes.Success, values ?? Enumerable.Empty<LookupValue>());

            return result;
        }
        catch (Exception exception)
        {
            // An exception from the steps above is logged with its full text, but only its message
            // goes back to the caller, with a Failed status.
            context.Logger.LogWarning(exception, exception.ToString());
            return new LookupValuesResult(StatusCodes.Failed, exception.Message);
        }
    }

    #endregion ILookup Implementation

    #region Member Variables ================================

    private readonly Connector _connector;

    #endregion Member Variables
}
