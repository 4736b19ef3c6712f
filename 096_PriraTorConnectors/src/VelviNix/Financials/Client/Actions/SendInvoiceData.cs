/*
 * Uploads invoice line data to the financials web service. Each upload field is named
 * "Line[n]:Property" and is parsed into a property bag for its line. The lines are sent in
 * ascending line-number order through a web services client created by the connector, and any
 * message on a response line turns the whole result into an error. The browse, custom-field and
 * settings hooks do no work. Built-in fields accept arbitrary names of every supported type so
 * that users can type line-prefixed names.
 */
using System.Text;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.SendInvoiceData;
using VelviNix.FinancialsApis.WebServices;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal class SendInvoiceData
	: IAsyncUploadDocument
{
	private readonly Connector _connector;

	public SendInvoiceData(Connector connector)
	{
		_connector = connector;
	}

	public ActionResult BrowseStaticFieldValue(
		IContext context,
		ISettings connection_settings,
		ISettings upload_settings,
		IFieldSet current_field_set,
		string field_name,
		ref string field_value)
	{
		return ActionResult.Cancelled;
	}

	public ActionResult GetBuiltinUploadFields(
		IContext context,
		ISettings connection_settings,
		ISettings upload_settings,
		IFieldSetDefinition upload_field_set)
	{
		upload_field_set.AllowArbitraryFieldNameEntry = true;
		upload_field_set.AvailableFieldTypes = UploadFieldTypes.AllFieldTypes;

		return ActionResult.Ok;
	}

	public Task<ActionResult> GetCustomUploadFieldsAsync(
		IContext context,
		ISettings connection_settings,
		ISettings upload_settings,
		IFieldSet current_field_set,
		ICustomFields custom_fields,
		CancellationToken cancellation_token)
	{
		return Task.FromResult(ActionResult.Cancelled);
	}

	public bool SettingDefinitions(
		IContext context,
		ISettings setting_definitions)
	{
		return true;
	}

	public async Task<ActionResult> UploadDocumentAsync(
		IContext context,
		ISettings connection_settings,
		ISettings upload_settings,
		IFieldSet upload_field_set,
		string document_path,
		string index_file_path,
		IDocumentReferenceCollection document_references,
		IDocumentInfo document_info,
		CancellationToken cancellation_token)
	{
		// The request is built before the client is created, so a malformed field name or an
		// unparseable value throws into the catch below and fails the upload without opening a
		// connection.
		try
		{
			var request = new SendInvoiceRequest
			{
				Items = ReadInvoiceLines(context.Logger, upload_field_set.Fields)
			};

			var (success, result, ws_client) =
				_connector.CreateWebServicesClient(
					context,
					connection_settings);

			if (!success)
			{
				context.LogUserErrorMessage(result);
				return ActionResult.Error;
			}

			// The using block disposes the client whether the call returns normally or throws.
			using (ws_client)
			{
				context.Logger.LogInformation(
					"Uploading invoice data. Items={Count}",
					request.Items.Count);

				var response =
					await ws_client
						.TalletiaSendInvoiceData(
							request,
							cancellation_token)
						.ConfigureAwait(false);

				return ProcessResponse(
					context,
					response);
			}
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(
				ex,
				ex.ToString());

			context.LogUserErrorMessage(
				ex.Message);

			return ActionResult.Error;
		}
	}

	private static readonly Regex _lineFieldRegex = new Regex(
		@"^Line\[(?<line>\d+)\]:(?<name>.+)$",
		RegexOptions.IgnoreCase);

	/// <summary>
	/// Fields are grouped by line number in a dictionary, so "Line[2]:Qty" and "Line[2]:Price" fill
	/// one item, while a name repeated on the same line keeps its last value. Fields with an empty
	/// value are skipped before their name is parsed, so a badly named empty field raises no error
	/// and a line whose fields are all empty is left out. Line numbers need not be contiguous.
	/// </summary>
	private static IReadOnlyList<SendInvoiceRequestItem> ReadInvoiceLines(
		ILogger logger,
		IEnumerable<ITargetField> upload_fields)
	{
		var lines =
			new Dictionary<int, SendInvoiceRequestItem>();

		foreach (var field in upload_fields)
		{
			if (string.IsNullOrEmpty(field.Value))
				continue;

			var (line_no, field_name) =
				ParseFieldName(field.Name);

			if (!lines.TryGetValue(
				line_no,
				out var line_item))
			{
				line_item = new SendInvoiceRequestItem
				{
					Properties = 
						new Dictionary<string, object?>()
				};

				lines[line_no] = line_item;
			}

			logger.LogInformation(
				"Setting line {LineNo} property '{Name}' = '{Value}'",
				line_no,
				field_name,
				field.Value);

			((Dictionary<string, object?>)line_item.Properties)[field_name] =
				UploadFieldTypes.ParseFieldValue(field);
		}

		return lines
			.OrderBy(kvp => kvp.Key)
			.Select(kvp => kvp.Value)
			.ToArray();
	}

	/// <summary>
	/// For example, "line[12]:Amount" matches despite the lower case and gives (12, "Amount"); the
	/// name keeps everything after the first "]:", including any further colons. A digit run too
	/// large for int passes the regex but fails TryParse and throws.
	/// </summary>
	private static (int line_no, string name) ParseFieldName(string field_name)
	{
		var match = _lineFieldRegex.Match(field_name);

		if (!match.Success)
		{
			throw new ArgumentException(
				$"Field name '{field_name}' is incorrectly formatted. "
				+ "Name must start with 'Line[#]:' where # is the line number");
		}

		var line_field = match.Groups["line"].Value;
		var name_field = match.Groups["name"].Value;

		if (!int.TryParse(
			line_field,
			out var line_no))
		{
			throw new Exception(
				$"Field name '{field_name}' is formatted incorrectly. "
				+ "Line number part is not a valid integer");
		}

		return (line_no, name_field);
	}

	/// <summary>
	/// Response items are numbered by their position counting from 1, not by the Line[n] number of
	/// the request. Every message counts as an error whatever its NotificationType. All messages
	/// are gathered under one heading and shown to the user as a single text, and that text is only
	/// shown once at least one message has set the result to Error.
	/// </summary>
	private static ActionResult ProcessResponse(
		IContext context,
		SendInvoiceResponse response)
	{
		var result = ActionResult.Ok;
		var errors = new StringBuilder();

		errors.AppendLine(
			"Send invoice data failed with errors:");

		int num = 1;

		foreach (var line_item in response.Items)
		{
			if (line_item.Messages != null)
			{
				foreach (var message in line_item.Messages)
				{
					context.Logger.LogWarning(
						"Line #{Number}: Code='{Code}' Message='{Message}' NotificationType='{Type}'",
						num,
						message.Code,
						message.Message,
						message.NotificationType
					);

					errors.AppendFormat(
						"- Line #{0} {1}",
						num,
						message.Message);

					errors.AppendLine();

					result = ActionResult.Error;
				}
			}

			num++;
		}

		if (result != ActionResult.Ok)
		{
			context.LogUserErrorMessage(
				errors.ToString());
		}

		return result;
	}
}
