/*
 * Finds the record an upload targets and turns custom upload fields into typed property values.
 * Record lookup depends on the field's selected type: "Record Uri" queries by numeric Uri, and
 * anything else queries by record number. Both lookups return a failed Result when nothing
 * matches. Custom fields are matched by name to the record type's field definitions, fetched from
 * the client. Each value is stored under its definition's search clause name, and a value that
 * cannot be parsed throws instead of failing the Result.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using FluentResults;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads
{
	internal sealed class UploadHelper
    {
        private readonly ILogger _logger;
		private readonly TrimClient _client;

		public UploadHelper(ILogger logger, TrimClient client)
		{
			_logger = logger;
			_client = client;
		}

		/// <summary>
		/// Passes null options to the client; ResolveRecordField does the same lookup with options
		/// supplied by the caller. The type test is an exact, case-sensitive string comparison.
		/// </summary>
		public async Task<Result<Record>> GetTargetRecord(ITargetField record_field, CancellationToken cancellation_token)
		{
            Result<Record> result;

            if(record_field.SelectedType == "Record Uri")
                result = await ResolveRecordFieldByUri(record_field, null, cancellation_token).ConfigureAwait(false);
			else
                result = await ResolveRecordFieldByNumber(record_field, null, cancellation_token).ConfigureAwait(false);

			return result;
		}

		public async Task<Result<Record>> ResolveRecordField(ITargetField upload_field, GetRecordOptions options, CancellationToken cancellation_token)
		{
			Result<Record> result;

			if (upload_field.SelectedType == "Record Uri")
                result = await ResolveRecordFieldByUri(upload_field, options, cancellation_token).ConfigureAwait(false);
			else
                result = await ResolveRecordFieldByNumber(upload_field, options, cancellation_token).ConfigureAwait(false);

			return result;
		}

		private async Task<Result<Record>> ResolveRecordFieldByNumber(ITargetField upload_field, GetRecordOptions options, CancellationToken cancellation_token)
		{
            _logger.LogInformation("Getting record info by number: {Number}", upload_field.Value);
            var records = await _client.GetRecordByNumberAsync(upload_field.Value, options, cancellation_token).ConfigureAwait(false);

			if (records.TotalResults == 0)
			{
                _logger.LogWarning("Could not find record by number: {Number}", upload_field.Value);
                return Result.Fail($"Could not find record by number '{upload_field.Value}'.");
			}

			// If several records match the number, only the first returned result is used.
			return records.Results.First();
		}

		private async Task<Result<Record>> ResolveRecordFieldByUri(ITargetField upload_field, GetRecordOptions options, CancellationToken cancellation_token)
		{
			// The value must parse as a long before any request is made, so "1234" is queried and
			// "ABC/1" fails at once. Unlike TryParseRecordUri, this check lets zero and negative
			// numbers through.
			if (!long.TryParse(upload_field.Value, out long record_uri))
			{
                _logger.LogWarning(" Value '{Uri}' is not a valid URI. UploadField={Field}", upload_field.Value, upload_field.Name);
				return Result.Fail($"Value '{upload_field.Value}' is not a valid URI. UploadField={upload_field.Name}");
			}

            _logger.LogInformation("Getting record info by uri: {Uri}", record_uri);
            var records = await _client.GetRecordByUriAsync(record_uri, options, cancellation_token).ConfigureAwait(false);

			if (records.TotalResults == 0)
			{
                _logger.LogWarning("Could not find record by uri: {Uri}", record_uri);
                return Result.Fail($"Could not find record by uri '{upload_field.Value}'.");
			}

			return records.Results.First();
		}

		/// <summary>
		/// A browse node id that is a record's unique id (a positive number) rather than its record number.
		/// </summary>
		public static bool TryParseRecordUri(string value, out long uri) => long.TryParse(value, out uri) && uri > 0;

		/// <summary>
		/// Both lists are matched case-insensitively in ParseBooleanField, so "yes", "y" and "TRUE"
		/// all give true.
		/// </summary>
		private static readonly string[] BOOLEAN_TRUE_VALUES = new string[] { "True", "T", "Yes", "Y", "1" };
		private static readonly string[] BOOLEAN_FALSE_VALUES = new string[] { "False", "F", "No", "N", "0" };

		public static async Task<FieldDictionary> ParseCustomFieldsAsync(ILogger logger, TrimClient client, RecordTypeRef record_type, IFieldsView<ITargetField> custom_fields, CancellationToken cancellation_token)
		{
			// With no custom fields, returns an empty dictionary without contacting the server.
			if (!custom_fields.Any()) return [];

			// Only SearchClauseName is requested, because that is the key each parsed value is
			// stored under.
			var field_defs = await client.GetAllFieldDefinitionsForRecordTypeAsync(record_type.Uri.ToString(), ["SearchClauseName"], cancellation_token).ConfigureAwait(false);
			var results = new FieldDictionary();

			foreach (var custom_field in custom_fields)
			{
				if (custom_field.IsIgnored)
					continue;

				// Names are compared case-insensitively. A field with no matching definition
				// throws, which abandons every field parsed so far.
				var search_clause_name = (field_defs.FirstOrDefault(f => string.Equals(f.Name.Value, custom_field.Name, StringComparison.CurrentCultureIgnoreCase))
					?? throw new Exception($"Could not find field definition by name '{custom_field.Name}' for record type '{record_type.Uri}'")).SearchClauseName.Value;

				logger.LogInformation("Updating field: Id='{Id}  Name='{Name}' SelectedType='{SelectedType}' Value='{Value}'", search_clause_name, custom_field.Name, custom_field.SelectedType, custom_field.Value);

				// Empty input for any type except Boolean leaves this null, and the key is still
				// added with a null value.
				ITrimProperty value = null;

                switch (custom_field.SelectedType)
                {
                    case "Boolean":
						value = ParseBooleanField(custom_field);
						break;

					case "Date":
						if (string.IsNullOrEmpty(custom_field.Value))
						{
							value = null;
							break;
						}

						// Accepts only a four-digit year, month and day separated by hyphens, with
						// no time part. The result is marked as having no time of day.
						if (DateTime.TryParseExact(custom_field.Value, "yyyy'-'MM'-'dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime date))
						{
							value = new TrimDateTime() { IsClear = false, IsTimeClear = true, DateTime = date };
							break;
						}

						throw new Exception("Could not parse Date value '" + custom_field.Value + "'");

					case "DateTime":
						if (string.IsNullOrEmpty(custom_field.Value))
						{
							value = null; break;
						}

						// Requires a literal T, seconds and an offset such as +02:00. Because the
						// offset is present, .NET converts the parsed value to the machine's local
						// time.
						if (DateTime.TryParseExact(custom_field.Value, "yyyy'-'MM'-'dd'T'HH':'mm':'sszzz", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime datetime))
						{
							value = new TrimDateTime() { IsClear = false, IsTimeClear = false, DateTime = datetime };
							break;
						}

						throw new Exception("Could not parse DateTime value '" + custom_field.Value + "'");

					case "Decimal":
						if (string.IsNullOrEmpty(custom_field.Value))
						{
							value = null; break;
						}

						// Decimal parsing uses the invariant culture, so the decimal separator is a
						// dot whatever the machine's settings.
						if (decimal.TryParse(custom_field.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d))
						{
							value = new TrimProperty<decimal>() { Value = d };
							break;
						}

						throw new Exception("Could not parse Decimal value '" + custom_field.Value + "'");

					case "Integer":
						if (string.IsNullOrEmpty(custom_field.Value))
						{
							value = null; break;
						}

						// Uses the current culture's default integer style: a leading sign and
						// surrounding spaces are allowed. "1,000" or a value beyond the int range
						// fails and throws.
						if (int.TryParse(custom_field.Value, out int i))
						{
							value = new TrimProperty<int>() { Value = i };
							break;
						}
						throw new Exception("Could not parse Integer value '" + custom_field.Value + "'");

					case "Long":
						if (string.IsNullOrEmpty(custom_field.Value))
						{
							value = null; break;
						}

						// Follows the same rules as Integer with the long range, so "3000000000"
						// succeeds here where Integer would throw.
						if (long.TryParse(custom_field.Value, out long l))
						{
							value = new TrimProperty<long>() { Value = l };
							break;
						}
						throw new Exception("Could not parse Long value '" + custom_field.Value + "'");

					// Any selected type not listed above, including an unknown one, becomes a
					// plain string property.
					case "String":
					default:
						if (string.IsNullOrEmpty(custom_field.Value))
							value = null;
						else
							value = new TrimStringProperty() { Value = custom_field.Value };
						break;
				}

				results.Add(search_clause_name, value);
			}

			return results;
		}

		/// <summary>
		/// Unlike the other types, empty input here gives a property object whose Value is null
		/// rather than a null property.
		/// </summary>
		private static TrimProperty<bool> ParseBooleanField(ITargetField custom_field)
		{
			if (string.IsNullOrEmpty(custom_field.Value))
			{
				return new TrimProperty<bool>() { Value = null };
			}

			if (BOOLEAN_TRUE_VALUES.Contains(custom_field.Value, StringComparer.CurrentCultureIgnoreCase))
			{
				return new TrimProperty<bool>() { Value = true };
			}
			else if (BOOLEAN_FALSE_VALUES.Contains(custom_field.Value, StringComparer.CurrentCultureIgnoreCase))
			{
				return new TrimProperty<bool>() { Value = false };
			}

			throw new Exception("Could not parse Boolean value '" + custom_field.Value + "'");
		}
	}
}
