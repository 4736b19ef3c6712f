/*
 * Uploads invoice data. Fields named "Line[n]:Property" are grouped by n into request items, each
 * holding a dictionary of values parsed according to the field's selected type. The request is
 * sent through a client created by the connector, and the messages returned per item become the
 * action's result. GetBuiltinUploadFieldsAsync seeds example Line[1] fields and allows free field
 * names so further lines can be added. Any exception during reading, client creation or sending is
 * logged and returned as a failed result.
 */
using System.Text.RegularExpressions;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.SendInvoiceData;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
	internal class SendInvoiceData : IUpload
	{
		private readonly Connector _connector;
		/// <summary>
		/// For "Line[12]:DOC_ID", line is "12" and name is "DOC_ID". The match ignores case, and
		/// the name keeps everything after the first colon, so "Line[2]:a:b" gives the name "a:b".
		/// </summary>
		private static readonly Regex _lineFieldRegex = new(
			@"^Line\[(?<line>\d+)\]:(?<name>.+)$", RegexOptions.IgnoreCase);

		public SendInvoiceData(Connector connector)
		{
			_connector = connector;
		}

		public Task<ActionResult> GetBuiltinUploadFieldsAsync(
			IContext context, IFieldSetDefinition uploadFieldSet, CancellationToken cancellationToken)
		{
			// Configure the initial set of fields

			// Firstly we assume infinite number of lines but set Line[1] fields as an example
			uploadFieldSet.AddField("Line[1]:WarehouseName", string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.Allow);
			uploadFieldSet.AddField("Line[1]:TableName", string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.Allow);
			uploadFieldSet.AddField("Line[1]:IMP_NAME", string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.Allow);
			uploadFieldSet.AddField("Line[1]:BAT_NAME", string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.Allow);
			uploadFieldSet.AddField("Line[1]:DOC_ID", string.Empty, false, UploadFieldTypes.AllFieldTypes, "String", 0, 0, ValueRequiredTypes.Allow);
			// LNE_ID is the only seeded field typed as Integer; the others default to String.
			uploadFieldSet.AddField("Line[1]:LNE_ID", string.Empty, false, UploadFieldTypes.AllFieldTypes, "Integer", 0, 0, ValueRequiredTypes.Allow);

			// Free entry is what lets lines beyond 1 be added, but every name must still match the
			// Line pattern or the upload fails.
			uploadFieldSet.AllowArbitraryFieldNameEntry = true;
			uploadFieldSet.AvailableFieldTypes = UploadFieldTypes.AllFieldTypes;

			return Task.FromResult(new ActionResult(StatusCodes.Success, null));
		}

		public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
			ISettings uploadSettings, IFieldSet uploadFieldSet, ICustomFields customFields, CancellationToken cancellationToken)
		{
			// No custom fields are offered.
			return Task.FromResult(new ActionResult(StatusCodes.Success, null));
		}

		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
			ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo, IDocumentReferenceCollection documentReferences,
			CancellationToken cancellationToken)
		{
			try
			{
				// The fields are read before a client is created, so a malformed name or value
				// fails without opening a connection.
				var request = new SendInvoiceRequest()
				{
					Items = ReadInvoiceLines(context.Logger, uploadFieldSet.Fields),
				};

				var clientResult = _connector.CreateWebServicesClient(context, connectionSettings);
				if(!clientResult.Success)
					return new ActionResult(StatusCodes.Failed, clientResult.Message);

				// The client is disposed once the response is processed. The null-forgiving access
				// relies on Success implying that a client was created.
				using(var client = clientResult.Client!)
				{
					context.Logger.LogInformation("Uploading invoice data. Items={Count}", request.Items.Count);
					var response = await client.TalletiaSendInvoiceData(request, cancellationToken)
						.ConfigureAwait(false);

					return ProcessResponse(context, response);
				}
			}
			catch(Exception e)
			{
				// The full exception text goes to the log, while the result carries only the
				// message.
				context.Logger.LogWarning(e, e.ToString());
				return new ActionResult(StatusCodes.Failed, e.Message);
			}
		}

		public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
		{
			// Reports success without adding any setting definitions.
			return true;
		}

		private static IReadOnlyList<SendInvoiceRequestItem> ReadInvoiceLines(
			Microsoft.Extensions.Logging.ILogger logger, IEnumerable<ITargetField> uploadFields)
		{
			// Keyed by line number, so fields for the same line merge into one item whatever their
			// order. Gaps in the numbering are allowed.
			var lines = new Dictionary<int, SendInvoiceRequestItem>();

			// Parse all the fields and determin the line numbers and create the lines 
			// 'items' as required 
			foreach (var fld in uploadFields)
			{
				// Empty values are skipped entirely, so a line whose fields are all empty produces
				// no item.
				if(string.IsNullOrEmpty(fld.Value))
					continue;

				var (lineNo, name) = ParseFieldName(fld.Name);
				if (!lines.TryGetValue(lineNo, out var item))
				{
					item = new() { Properties = new Dictionary<string, object>() };
					lines[lineNo] = item;
				}

				// Properties was created as a Dictionary just above, which is what makes the cast
				// on the following line hold. A later field with the same line and name overwrites
				// the earlier value.
				logger.LogInformation("Setting line {LineNo} property '{Name}' = '{Value}'", lineNo, name, fld.Value);

				((Dictionary<string, object>)item.Properties)[name] = UploadFieldTypes.ParseFieldValue(fld);
			}

			// Sorting is numeric, so Line[10] comes after Line[2].
			return lines
				.OrderBy(kvp => kvp.Key)
				.Select(kvp => kvp.Value)
				.ToArray();
		}

		private static (int lineNo, string propertyName) ParseFieldName(string fieldName)
		{
			// Use regex parsing to split into line number and field name
			// Field name format is 'Line[#]:propname'

			var m = _lineFieldRegex.Match(fieldName);
			// This ArgumentException, like every exception thrown here, is caught in
			// UploadDocumentAsync and becomes a failed result.
			if (!m.Success)
				throw new ArgumentException(
					$"Field name '{fieldName}' is incorrectly formatted. Name must start with 'Line[#]:' where # is the line number");

			var lineNoGrp = m.Groups["line"].Value;
			var propName = m.Groups["name"].Value;

			// The regex guarantees digits, but a number too large for int, such as
			// Line[99999999999], still fails here.
			if (!int.TryParse(lineNoGrp, out var lineNo))
				throw new Exception(
					$"Field name '{fieldName}' is formatted incorrectly. Line number part is not a valid integer");

			return (lineNo, propName);
		}

		private static ActionResult ProcessResponse(IContext context, SendInvoiceResponse response)
		{
			// Any message on any item makes the whole upload Failed, whatever its
			// NotificationType.
			var statusCode = StatusCodes.Success;
			var messages = new List<string>();
			var line_no = 1;
			
			foreach (var item in response.Items)
			{
				if (item.Messages != null)
				{
					foreach (var msg in item.Messages)
					{
						context.Logger.LogWarning("Line #{Number}: Code='{Code}' Message='{Message}' NotificationType='{Type}'", 
							line_no, msg.Code, msg.Message, msg.NotificationType);
						
						messages.Add($"Line #{line_no} {msg.Message}");
						statusCode = StatusCodes.Failed;
					}
				}

				line_no++;
			}
			
			// The message list is returned even when empty, on success.
			return new ActionResult(statusCode, messages);
		}
	}
}
