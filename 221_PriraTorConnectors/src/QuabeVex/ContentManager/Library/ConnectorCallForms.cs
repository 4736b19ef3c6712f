using HP.HPTRIM.ServiceModel;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    /// <summary>
    /// The forms in which the connector's actions call the client and the SDK (another generation of the same calls),
    /// handed on to the members that do the work.
    /// </summary>
    internal static class ConnectorCallForms
    {
        /// <summary>
        /// The form that names the properties to include whichGroups (typed object so that positional calls keep the
        /// form in TrimClientExtensions).
        /// </summary>
        public static Task<IList<FieldDefinition>> GetAllFieldDefinitionsForRecordTypeAsync(this TrimClient client, string uri_or_name, object? whichGroups, CancellationToken cancellation_token)
            => client.GetAllFieldDefinitionsForRecordTypeAsync(uri_or_name, include_properties: whichGroups as IList<string>, cancellation_token: cancellation_token);

        public static Task<RecordsResponse> SearchRecordsAsync(this TrimClient client, string query, IEnumerable<PropertyIds> properties, CancellationToken cancellation_token)
            => client.SearchRecordsAsync(query, properties, cancellation_token: cancellation_token);

        /// <summary>
        /// A page of a search: Start is the offset of the first result (1-based), PageSize the page's length.
        /// </summary>
        public static Task<RecordsResponse> SearchRecordsAsync(this TrimClient client, string query, IEnumerable<PropertyIds> properties, int Start, int PageSize, bool FetchInTransitUris, CancellationToken cancellation_token = default)
            => client.SearchRecordsAsync(query, properties, start: Start, page_size: PageSize, count_results: true, cancellation_token: cancellation_token);

        public static Task<RevisionsResponse> GetRevisionsAsync(this TrimClient client, long record_uri, IEnumerable<PropertyIds> properties, CancellationToken cancellation_token)
            => client.GetRecordRevisionsAsync(record_uri, new GetRecordOptions { Properties = properties }, cancellation_token);

        /// <summary>
        /// A search or browse setting's value as T: a list of strings (comma separated, blank items dropped), a number,
        /// or the text.
        /// </summary>
        public static T Value<T>(this ISettings settings, string id)
        {
            var value = settings[id].Value ?? string.Empty;
            if (typeof(T) == typeof(IEnumerable<string>))
                return (T)(object)value.Split(',').Select(item => item.Trim()).Where(item => item.Length > 0).ToArray();
            if (typeof(T) == typeof(int))
                return (T)(object)(string.IsNullOrWhiteSpace(value) ? 0 : int.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An upload field: isIgnored is the field's default-to-static-value flag (the static value is used and the
        /// field left alone), FieldType its selected type, FieldLength its maximum length.
        /// </summary>
        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool isIgnored,
            IEnumerable<string> field_types, string FieldType, ValueRequiredTypes valueRequired = default, int FieldLength = 0)
            => field_set.AddField(name, static_value_default, isIgnored, field_types, FieldType, FieldLength, FieldLength, valueRequired);

        public static ITargetFieldDefinition AddField(this ICustomFields custom_fields, string name, string static_value_default, bool isIgnored,
            IEnumerable<string> field_types, string FieldType, ValueRequiredTypes valueRequired = default, int FieldLength = 0)
            => custom_fields.AddField(name, static_value_default, isIgnored, field_types, FieldType, FieldLength, FieldLength, valueRequired);

        public static ITargetFieldDefinition AddField(this IFieldSetDefinition field_set, string name, string static_value_default, bool isIgnored,
            IEnumerable<string> field_types, string FieldType, ValueRequiredTypes required)
            => field_set.AddField(name, static_value_default, isIgnored, field_types, FieldType, 0, 0, required);
    }
}
