/*
 * Builds a document name from a document type's naming format and makes it unique among the
 * electronic documents already in a parent folder or file. Format fills in the free-text and
 * transaction-reference tokens and tidies dashes. It falls back to the free text when there is no
 * format or the result is empty. Otherwise it tries unique numbers 00 to 09, asking
 * CheckDocumentNameAlreadyExists about each candidate, and throws if none is free.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

class DocumentNameFormatter(ILogger logger, EcmHttpClient client, ResponseRef parent, DocumentType document_type)
{
	private const int MAX_NAME_RETRIES = 10;

	private readonly ILogger _logger = logger;

	private readonly EcmHttpClient _client = client;

	private readonly ResponseRef _parent = parent;

	private readonly DocumentType _documentType = document_type;

	public async Task<string> Format(DocumentNameFormatArguments arguments, CancellationToken cancellation_token)
	{
		_logger.LogInformation("Name Format = {NameFormat}", _documentType.NamingFormat);

		// With no naming format, the user's free text is used as is, with no uniqueness check.
		if (string.IsNullOrEmpty(_documentType.NamingFormat))
		{
			if (string.IsNullOrEmpty(arguments.FreeText))
			{
				_logger.LogWarning("Document type naming format and user entered document name are both blank");
				throw new Exception("A document name must be entered as the selected Document Type does not have a designated name format");
			}

			return arguments.FreeText;
		}

		// For example, the format "{free text}-{file-transaction reference}-{unique number#00}"
		// with empty free text and reference TR1 becomes "-TR1-{unique number#00}". The dash
		// clean-up turns it into "TR1-{unique number#00}", and it ends as "TR1-00" if that name is
		// free.
		string name_format = _documentType.NamingFormat.Replace("{free text}", arguments.FreeText);
		name_format = name_format.Replace("{file-transaction reference}", arguments.TransactionReference);
		name_format = Regex.Replace(name_format, "-+", "-", RegexOptions.IgnoreCase);
		// After runs of dashes are collapsed, this drops the single dash left at either end by an
		// empty leading or trailing token.
		name_format = Regex.Replace(name_format, "^-|-$", "", RegexOptions.IgnoreCase);

		if (string.IsNullOrEmpty(name_format))
		{
			if (string.IsNullOrEmpty(arguments.FreeText))
			{
				_logger.LogWarning("Formatted document name is blank");
				throw new Exception("Formatted document name is blank");
			}
			else
			{
				return arguments.FreeText;
			}
		}

		// If the format has no unique-number token, every pass checks the same name, so an
		// existing name leads to the exception below after ten checks.
		int unique_number = 0;
		while (unique_number < MAX_NAME_RETRIES)
		{
			_logger.LogDebug("Checking if document name unique number '{UniqueNumber}' is available", unique_number);

			string formatted_document_name = name_format.Replace("{unique number#00}", unique_number.ToString("00"));

			bool document_already_exists = await CheckDocumentNameAlreadyExists(formatted_document_name, cancellation_token)
			                                      .ConfigureAwait(false);
			if (document_already_exists)
			{
				unique_number += 1;
				continue;
			}

			_logger.LogInformation("Document Name has been formatted to: {Name}", formatted_document_name);
			return formatted_document_name;
		}

		_logger.LogWarning("The specified document name cannot be formatted. No more unique numbers available");
		throw new Exception("The specified document name cannot be formatted. No more unique numbers available");
	}

	private async Task<bool> CheckDocumentNameAlreadyExists(string document_name, CancellationToken cancellation_token)
	{
		// The parent's concrete type picks which children listing to read; any other type throws
		// before a request is made.
		var enumerable = _parent is ResponseFolder
			                 ? _client.GetFolderChildren(_parent.Id)
				                   .WithCancellation(cancellation_token)
			                 : _parent is ResponseFile
				                 ? _client.GetFileChildren(_parent.Id).WithCancellation(cancellation_token)
				                 : throw new ArgumentException("Parent container must be of type folder or file. Id=" + _parent.Id + " Type=" + _parent.Type);
		// Only electronic documents are compared, and the first case-insensitive name match ends
		// the scan.
		await foreach (var response in enumerable.ConfigureAwait(false))
		foreach (ResponseRef existing_ref in response.Content.OfType<ResponseEDocument>())
			if (string.Equals(existing_ref.GetName(), document_name, StringComparison.CurrentCultureIgnoreCase))
			{
				_logger.LogDebug("Found document {Id} with matching name '{Name}' in container {ParentId}", existing_ref.Id, existing_ref.GetName(), _parent.Id);
				return true;
			}

		return false;
	}
}
