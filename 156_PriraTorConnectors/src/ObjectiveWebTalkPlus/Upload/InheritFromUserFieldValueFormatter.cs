/*
 * Formats a catalogue field value by copying it from the current user's catalogue values when the
 * input starts with INHERIT_FROM_USER. Any other input goes to the next formatter in the chain.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class InheritFromUserFieldValueFormatter : ICatalogueFieldValueFormatter
{
    private readonly ILogger _logger;
    private readonly CurrentUserCatalogueValuesProvider _userCatalogueValuesProvider;

    public InheritFromUserFieldValueFormatter(ILogger logger, EcmHttpClient objective_client)
    {
        _logger = logger;
        _userCatalogueValuesProvider = new CurrentUserCatalogueValuesProvider(logger, objective_client);
    }

    public ICatalogueFieldValueFormatter InnerValueFormatter { get; init; }

    /// <summary>
    /// The prefix test ignores case under the current culture and checks only the start. Leading
    /// whitespace in input_value therefore prevents a match, even though the split below trims it.
    /// </summary>
    public async Task<IReadOnlyList<RequestFieldValue>> FormatValue(CatalogueFieldReference catalogue_field, string input_value, string upload_field_type)
    {
        // Format is INHERIT_FROM_USER
        if (input_value.StartsWith("INHERIT_FROM_USER", StringComparison.CurrentCultureIgnoreCase))
        {
            // Format is INHERIT_FROM_USER || <Catalogue Name> || <Field Name>
            var values = input_value.Trim().Split(new[] { "||" }, StringSplitOptions.None);

            // With fewer than three parts, no names are used. The form needs both a catalogue
            // name and a field name, and neither is trimmed.
            if (values.Length > 2)
            {
                string catalogue_name = values[1];
                string field_name = values[2];

                _logger.LogInformation("Inheriting field {CatalogueId}:{FieldName} from user", catalogue_name, field_name);

                // For example, 'INHERIT_FROM_USER||Staff||Team' reads field 'Team' of catalogue
                // 'Staff' from the current user.
                return MapResponseFieldValue(await _userCatalogueValuesProvider.GetCatalogueFieldValueByName(catalogue_name, field_name).ConfigureAwait(false));
            }

            // Fallback: copies the user's value for the field being formatted, looked up by its
            // resolved ids.
            _logger.LogInformation("Inheriting field {CatalogueId}:{FieldId} from user", catalogue_field.CatalogueId, catalogue_field.FieldId);

            return MapResponseFieldValue(await _userCatalogueValuesProvider.GetCatalogueFieldValueById(catalogue_field.CatalogueId, catalogue_field.FieldId).ConfigureAwait(false));
        }

        // Returns null when no inner formatter is set.
        return InnerValueFormatter != null ? await InnerValueFormatter.FormatValue(catalogue_field, input_value, upload_field_type).ConfigureAwait(false) : null;
    }

    /// <summary>
    /// Produces one request value per response value, in the same order.
    /// </summary>
    private static IReadOnlyList<RequestFieldValue> MapResponseFieldValue(ResponseFieldValue input)
    {
        return input.Values.Select(MapResponseValue).ToArray();
    }

    private static RequestFieldValue MapResponseValue(ResponseValue input)
    {
        return new RequestFieldValue
        {
            Value = input.Value
        };
    }
}
