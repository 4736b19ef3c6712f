/*
 * Formats a catalogue field value by copying it from a parent object when the input starts with
 * INHERIT_FROM_FILE, INHERIT_FROM_FOLDER or INHERIT_FROM_FOLIO. Any other input goes to the next
 * formatter in the chain.
 */
using System.Text.RegularExpressions;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class InheritFromParentFieldValueFormatter : ICatalogueFieldValueFormatter
{
    private readonly ILogger _logger;
    private readonly string _parentId;
    private readonly ObjectCatalogueValuesProvider _parentCatalogueValuesProvider;

    public InheritFromParentFieldValueFormatter(ILogger logger, EcmHttpClient objective_client, string parent_id)
    {
        _logger    = logger;
        _parentId  = parent_id;
        // The provider is bound to parent_id once, so the FILE, FOLDER and FOLIO keywords all read
        // from the same object.
        _parentCatalogueValuesProvider = new ObjectCatalogueValuesProvider(logger, objective_client, parent_id);
    }

    public ICatalogueFieldValueFormatter InnerValueFormatter { get; init; }

    /// <summary>
    /// The pattern ignores case and is anchored only at the start, so text after the keyword does
    /// not stop a match. A null input_value makes Regex.IsMatch throw ArgumentNullException.
    /// </summary>
    public async Task<IReadOnlyList<RequestFieldValue>> FormatValue(CatalogueFieldReference catalogue_field, string input_value, string upload_field_type)
    {
        // Format is INHERIT_FROM_(FILE|FOLDER|FOLIO)
        if (Regex.IsMatch(input_value, "^INHERIT_FROM_(FILE|FOLDER|FOLIO)", RegexOptions.IgnoreCase))
        {
            // Format is INHERIT_FROM_FILE || <Catalogue Name> || <Field Name>
            var values = input_value.Trim().Split(new[] { "||" }, StringSplitOptions.None);

            // Looking up by name needs both a catalogue name and a field name.
            if (values.Length > 2)
            {
                // Parts are not trimmed: 'INHERIT_FROM_FILE || Case || Owner' yields ' Case ' and
                // ' Owner ' with their spaces. Parts beyond the third are ignored.
                string catalogue_name = values[1];
                string field_name = values[2];

                _logger.LogInformation("Inheriting field {CatalogueId}:{FieldName} from parent {ParentId}", catalogue_name, field_name, _parentId);

                return MapResponseFieldValue(await _parentCatalogueValuesProvider.GetCatalogueFieldValueByName(catalogue_name, field_name).ConfigureAwait(false));
            }

            // With fewer than three parts, such as 'INHERIT_FROM_FOLDER' or
            // 'INHERIT_FROM_FOLDER||Case', the field being formatted is copied using its own
            // resolved catalogue and field ids.
            _logger.LogInformation("Inheriting field {CatalogueId}:{FieldId} from parent {ParentId}", catalogue_field.CatalogueId, catalogue_field.FieldId, _parentId);

            return MapResponseFieldValue(await _parentCatalogueValuesProvider.GetCatalogueFieldValueById(catalogue_field.CatalogueId, catalogue_field.FieldId).ConfigureAwait(false));
        }

        // Returns null when no inner formatter is set.
        return InnerValueFormatter != null ? await InnerValueFormatter.FormatValue(catalogue_field, input_value, upload_field_type).ConfigureAwait(false) : null;
    }

    /// <summary>
    /// Copies each returned value into a request value, keeping their order.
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
