/*
 * Downloads emails over IMAP and writes them to disk, either as whole .eml files or as separate
 * attachment files, optionally with an XML index file beside each. DownloadAvailableEmailsAsync
 * connects and downloads whatever the session finds available. SelectAndDownloadEmailsAsync first
 * shows a selection dialog, disconnects, reconnects and downloads only the chosen messages.
 * CanProcessEmail decides from the search filter whether a message qualifies. ProcessEmailAsync
 * saves one message and calls EmailFieldsToXml to build its index from headers, attachment lists
 * and body. ImportItems carries the paths of written output and index files.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.Xml;
using Chilkat;
using ImapConnector.Forms;
using Microsoft.Extensions.Logging;
using Encoding = System.Text.Encoding;
using StringBuilder = System.Text.StringBuilder;
using FileAccess = System.IO.FileAccess;

namespace ImapConnector.Imap;

/// <summary>
/// StringWriter reports UTF-16 by default; overriding Encoding makes an XmlWriter on top of it
/// declare utf-8 in the XML header, even though the text lands in a StringBuilder.
/// </summary>
public class Utf8StringWriter : StringWriter
{
	public Utf8StringWriter(StringBuilder sb) : base(sb) { }

	public override Encoding Encoding => Encoding.UTF8;
}

internal static class ImapUtil
{
	/// <summary>
	/// Local timestamp format, used for the index's local sent time and for the download time.
	/// </summary>
	const string SYSTEM_DATETIME_FORMAT = "yyyy/MM/dd HH:mm:ss";
	/// <summary>
	/// UTC format with quoted literal separators and a trailing Z, so the output does not vary with
	/// the current culture.
	/// </summary>
	const string UTC_DATETIME_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";
	/// <summary>
	/// 50 MiB, which is 52,428,800 bytes; attachments above this size force a garbage collection
	/// after they are saved.
	/// </summary>
	const int LARGE_FILE_SIZE = 50 * 1024 * 1024;


	/// <summary>
	/// Connects with the given options, then downloads every available message into save_to_folder.
	/// A connect or download failure is written to both the log and the user log and returned as an
	/// error carrying the original message. Any other exception is reported the same way.
	/// </summary>
	internal static async Task<ClientResult<ImportItems>> DownloadAvailableEmailsAsync(
		IContext context,
		ImapSession imap_session,
		EmailConnectionOptions connect_options,
		EmailDownloadOptions download_options,
		string save_to_folder,
		CancellationToken cancellation_token)
	{
		try
		{
			ClientResult connect_result = await imap_session.ConnectAsync(connect_options).ConfigureAwait(false);
			if (!connect_result.Success)
			{
				context.Logger.LogWarning($"Unable to connect to IMAP server - {connect_result.ErrorMessage}");
				context.LogUserErrorMessage($"Unable to connect to IMAP server - {connect_result.ErrorMessage}");
				return ClientResult<ImportItems>.Error(connect_result.ErrorMessage);
			}

			ClientResult<ImportItems> result = await imap_session.DownloadAvailableEmailsAsync(download_options, save_to_folder, context, cancellation_token).ConfigureAwait(false);
			if (!result.Success)
			{
				context.Logger.LogWarning($"Failed to download emails from IMAP server - {result.ErrorMessage}");
				context.LogUserErrorMessage($"Failed to download emails from IMAP server - {result.ErrorMessage}");
				return ClientResult<ImportItems>.Error(result.ErrorMessage);
			}

			return result;
		}
		catch (OperationCanceledException)
		{
			// Cancellation propagates to the caller instead of becoming an error result.
			throw;
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning($"Select emails to download error - {ex.Message}");
			context.LogUserErrorMessage($"Select emails to download error - {ex.Message}");
			return ClientResult<ImportItems>.Error($"Select emails to download error - {ex.Message}");
		}
	}

	/// <summary>
	/// Shows the selection dialog on an existing session, then disconnects whatever the outcome and
	/// reconnects before downloading only the chosen messages. Any dialog result other than OK
	/// returns an error without downloading. This method takes no cancellation token, and it turns
	/// every exception into an error result.
	/// </summary>
	internal static async Task<ClientResult<ImportItems>> SelectAndDownloadEmailsAsync(
		IContext context,
		ImapSession imap_session,
		EmailConnectionOptions connection_options,
		EmailDownloadOptions download_options,
		SelectEmailsFormSettings form_settings,
		string save_to_folder)
	{
		try
		{
			// Declared outside the inner try so the value the dialog sets is still available after
			// the finally block.
			EmailItem[]? selected_emails = null;
			try
			{
				using SelectEmails_Form form = new();
				// The form fills selected_emails as its out value; it stays null when the dialog is not
				// confirmed.
				DialogResult dialog_result = form.ShowSelectEmailsForm(context, connection_options, download_options, form_settings, imap_session, out selected_emails);
				if (dialog_result != DialogResult.OK)
				{
					return ClientResult<ImportItems>.Error("Dialog form error");
				}
			}
			finally
			{
				// Make sure its disconnected from IMAP
				await imap_session.DisconnectAsync().ConfigureAwait(false);
			}

			// A new connection is needed because the finally block above closed the one the dialog
			// used.
			ClientResult connect_result = await imap_session.ConnectAsync(connection_options).ConfigureAwait(false);
			if (!connect_result.Success)
			{
				context.Logger.LogWarning($"Unable to connect to IMAP server - {connect_result.ErrorMessage}");
				context.LogUserErrorMessage($"Unable to connect to IMAP server - {connect_result.ErrorMessage}");
				return ClientResult<ImportItems>.Error(connect_result.ErrorMessage);
			}

			// On failure the download's own result is logged and returned as is, whereas the
			// connect path builds a new error result.
			ClientResult<ImportItems> result = await imap_session.DownloadEmailsAsync(selected_emails, download_options, save_to_folder, context).ConfigureAwait(false);
			if (!result.Success)
			{
				context.Logger.LogWarning($"Failed to download emails from IMAP server - {result.ErrorMessage}");
				context.LogUserErrorMessage($"Failed to download emails from IMAP server - {result.ErrorMessage}");
			}
			return result;
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning($"Select emails to download error - {ex.Message}");
			context.LogUserErrorMessage($"Select emails to download error - {ex.Message}");
			return ClientResult<ImportItems>.Error($"Select emails to download error - {ex.Message}");
		}
	}

	/// <summary>
	/// Applies SearchResultFilter to one message. None accepts every message, and NoAttachments
	/// accepts only messages with zero attachments. HasAttachments accepts a message as soon as one
	/// attachment's cleaned file name has an extension the attachment filter matches. Any other
	/// filter value, no match, or an exception (which is logged) yields false.
	/// </summary>
	internal static bool CanProcessEmail(IContext context, Chilkat.Imap imap, Email email, EmailDownloadOptions download_options)
	{
		try
		{
			switch (download_options.SearchResultFilter)
			{
				case EmailSearchFilter.None:
					return true;
				case EmailSearchFilter.NoAttachments:
					return imap.GetMailNumAttach(email) == 0;
				case EmailSearchFilter.HasAttachments:
					// Only count matching file extension attachments
					for (int matched_file_count = 0;
						 matched_file_count < imap.GetMailNumAttach(email);
						 matched_file_count++)
					{
						string? attachment_file_name = imap.GetMailAttachFilename(email, matched_file_count);

						string? attach_filename = new InvalidCharacters(context.Logger).RemoveFromFilename(attachment_file_name);
						if (attach_filename == null)
						{
							// A name that cannot be read or cleaned is skipped; the warning
							// numbers attachments from 1.
							context.Logger.LogWarning($"Get attachment {matched_file_count + 1} filename failed - {imap.LastErrorText}");
							continue;
						}

						// Path.GetExtension keeps the leading dot, e.g. 'a.tar.gz' gives '.gz',
						// and gives an empty string when the name has no dot.
						string extension = Path.GetExtension(attach_filename);
						if (download_options.AttachmentFilter.IsMatchByFileExtension(extension))
						{
							return true;
						}
					}
					break;
			}
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
		}
		return false;
	}

	/// <summary>
	/// Saves one message under output_folder_path plus FilesystemSubfolder: as a single .eml when
	/// GenerateEmlFile is set, otherwise as each attachment passing the extension filter. Every
	/// path is added to the returned ImportItems before its file is written, so the partial list
	/// returned with an error still names the file that failed. A null message returns an error and
	/// no items.
	/// </summary>
	internal static async Task<(ClientResult Result, ImportItems? ImportItems)> ProcessEmailAsync(
		IContext context,
		Email? email_message,
		string email_uid,
		string? output_folder_path,
		EmailDownloadOptions download_options)
	{
		if (email_message == null)
		{
			context.Logger.LogWarning("Email message is null");
			return (ClientResult.Error("Email message is null"), null);
		}

		ImportItems import_items = new()
		{
			IndexFilePaths = [],
			OutputFilePaths = []
		};

		try
		{
			// If we have a folder specified to save email to, try to create it
			// as long as it doesn't exist already
			if (!string.IsNullOrEmpty(output_folder_path))
			{
				// Forward slashes become backslashes, so 'Mail/Inbox' becomes nested folders; an
				// empty subfolder leaves the folder path unchanged after Path.Combine.
				string filesystem_subfolder = download_options.FilesystemSubfolder.Replace('/', '\\');
				output_folder_path = Path.Combine(output_folder_path, filesystem_subfolder);
				if (!Directory.Exists(output_folder_path))
				{
					context.Logger.LogInformation("Creating folder '" + output_folder_path + "'");
					Directory.CreateDirectory(output_folder_path);
				}
			}

			if (download_options.GenerateEmlFile)
			{
				string document_basename = download_options.DocumentBaseName;

				// Build a path to the destination file, clean any invalid chars
				// as we cannot save attachment to invalid file path
				if (string.IsNullOrWhiteSpace(document_basename))
				{
					// Default used when no base name is configured; its placeholder is expanded by
					// the replacement steps below.
					document_basename = $"Email_<<NOW(yyyyMMdd'_'hhmmss)>>";
				}
				// Email placeholders are expanded first, then the context's general ones, and only
				// then are invalid characters stripped, so characters brought in by a subject or
				// sender are removed too.
				document_basename = EmailPlaceholderReplacer.Replace(document_basename, email_message, email_uid);
				document_basename = context.ReplacePlaceholders(document_basename);
				document_basename = new InvalidCharacters(context.Logger).RemoveFromFilename(document_basename);
				// Stripping can leave nothing, for instance from a subject made only of invalid
				// characters; the timestamp fallback keeps the file from being named just '.eml'.
				if (string.IsNullOrEmpty(document_basename))
				{
					context.Logger.LogWarning("Email has no basename after removing invalid characters, using generated name instead");
					document_basename = "Email_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
				}
				// With no output folder, Path.Combine of an empty string yields a bare file name,
				// which resolves against the working directory.
				string target_file_path = Path.Combine(output_folder_path ?? string.Empty, document_basename + ".eml");
				target_file_path = new UniqueFilePathGenerator(context.Logger).GenerateUniqueFilePath(target_file_path, "_", string.Empty).Path;

				// Shorten the file path if too long
				if (PathUtil.IsPathTooLong(target_file_path))
				{
					context.Logger.LogInformation("Adding long path prefix to target file path '" + target_file_path + "'");
					target_file_path = new LongFilePath(context.Logger).Shorten(target_file_path, true);
				}

				// Added to the in-memory message before SaveEml, so the header is part of the
				// written .eml.
				email_message.AddHeaderField("X-Unsent", "0"); // Mark as downloaded/not unsent

				context.Logger.LogInformation("Generating .eml file from email: " + target_file_path);
				import_items.OutputFilePaths.Add(target_file_path);
				email_message.SaveEml(target_file_path);

				// Generate an index file if required
				if (download_options.CreateEmailIndexFile)
				{
					// The index sits beside the .eml with the same base name, e.g. Mail_1.eml gets
					// Mail_1.xml. Its bool result is discarded, so an index failure does not fail
					// the message.
					string xml_target_file_path = Path.ChangeExtension(target_file_path, ".xml");
					import_items.IndexFilePaths.Add(xml_target_file_path);
					_ = await EmailFieldsToXml(context.Logger, email_message, email_uid, xml_target_file_path, download_options).ConfigureAwait(false);
				}
			}
			else if (email_message.NumAttachments == 0)
			{
				// With no .eml requested and no attachments, nothing is written, yet the result is
				// still Ok with empty lists.
				context.Logger.LogWarning("Email has no attachments to download");
			}
			else
			{
				// Get all attachments, we need them for different things
				EmailAttachment[] attachments = [.. Enumerable
					.Range(0, email_message.NumAttachments)
					.Select(i => email_message.GetAttachment(i, new InvalidCharacters(context.Logger)))];

				foreach (EmailAttachment attachment in attachments)
				{
					// We have to do the filter again as XML export should only match destination filtered attachments
					string? extension = attachment.Extension;
					// A rejected attachment gets neither a file nor an index entry.
					if (!download_options.AttachmentFilter.IsMatchByFileExtension(extension))
						continue;

					string attachment_filename = attachment.FileName!;

					// Build a path to the destination file, clean any invalid chars
					// as we cannot save attachment to invalid file path
					string? document_basename = download_options.DocumentBaseName;
					if (string.IsNullOrEmpty(document_basename))
					{
						// Default base name joins a timestamp and the attachment's base name; the
						// extension is appended separately below.
						document_basename = $"<<NOW(yyyyMMddhhmmss)>> - <<Attachment:Base>>";
					}
					// Besides the message fields used for .eml names, the attachment file name and
					// index are passed in.
					document_basename = EmailPlaceholderReplacer.Replace(document_basename, email_message, email_uid, attachment_filename, attachment.Index);
					document_basename = context.ReplacePlaceholders(document_basename);
					document_basename = new InvalidCharacters(context.Logger).RemoveFromFilename(document_basename);
					if (string.IsNullOrEmpty(document_basename))
					{
						context.Logger.LogWarning("Attachment has no basename after removing invalid characters, using generated name instead");
						document_basename = $"{DateTime.Now:yyyyMMddHHmmss}";
					}
					// The extension keeps its dot, so base 'Invoice' with '.pdf' gives
					// 'Invoice.pdf'. A null or empty extension leaves the bare base name.
					var save_document_name = document_basename + extension;

					string target_file_path = Path.Combine(output_folder_path!, save_document_name);
					target_file_path = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(target_file_path);

					// Shorten the file path if too long
					if (PathUtil.IsPathTooLong(target_file_path))
					{
						context.Logger.LogInformation("Adding long path prefix to target file path '" + target_file_path + "'");
						target_file_path = new LongFilePath(context.Logger).Shorten(target_file_path, true);
					}

					// An attachment that is itself .xml gets no index, because ChangeExtension
					// would give its own path and the attachment write would then overwrite the
					// index. The comparison ignores case.
					if (download_options.CreateEmailIndexFile && string.Compare(extension, ".xml", true) != 0)
					{
						string xml_target_file_path = Path.ChangeExtension(target_file_path, ".xml");
						import_items.IndexFilePaths.Add(xml_target_file_path);
						_ = await EmailFieldsToXml(context.Logger, email_message, email_uid, xml_target_file_path, download_options).ConfigureAwait(false);
					}

					// Save attachment as a byte array
					context.Logger.LogInformation("Saving attachment to '" + target_file_path + "'");
					var data = attachment.GetData();
					// Size is checked before data is dropped. For example, a 60 MiB attachment
					// exceeds 52,428,800 bytes and triggers a collection after the write.
					bool large_attachment = data.Length > LARGE_FILE_SIZE;
					import_items.OutputFilePaths.Add(target_file_path);
					File.WriteAllBytes(target_file_path, data);
					data = null; // Free memory

					if (large_attachment)
					{
						// Forcing a collection and waiting for finalizers reclaims the large
						// buffer before the next attachment is loaded.
						GC.Collect();
						GC.WaitForPendingFinalizers();
					}
				}
			}
			return (ClientResult.Ok(), import_items);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			// import_items is returned with the error so the caller still sees the paths recorded
			// before the failure.
			return (ClientResult.Error(ex.Message), import_items);
		}
	}

	#region XML Index Files
	/// <summary>
	/// Builds the index record from the message's recipients, sender, subject, dates, all
	/// attachments and the filtered attachments, and serializes it to XML. It then replaces the
	/// body element with either the HTML body converted to XML or the sanitized text body. The
	/// result is written to xml_target_path, replacing any existing file. Any failure is logged and
	/// gives false.
	/// </summary>
	private static async Task<bool> EmailFieldsToXml(
		ILogger logger, Email email_message,
		string email_uid, string xml_target_path,
		EmailDownloadOptions download_options)
	{
		try
		{
			List<string> to_address_list = Enumerable.Range(0, email_message.NumTo).Select(x => email_message.GetToAddr(x)).ToList();
			List<string> cc_address_list = Enumerable.Range(0, email_message.NumCC).Select(x => email_message.GetCcAddr(x)).ToList();
			List<string> bcc_address_list = Enumerable.Range(0, email_message.NumBcc).Select(x => email_message.GetBccAddr(x)).ToList();
			// An empty or whitespace Reply-To falls back to the sender address in the index.
			string? reply_to_address = email_message.ReplyTo;

			InvalidCharacters invalid_path_characters = new(logger);
			EmailAttachment[] attachments = [.. Enumerable
				.Range(0, email_message.NumAttachments)
				.Select(index => email_message.GetAttachment(index, invalid_path_characters))];
			var attachment_names = attachments.Select(x => x.FileName!).ToArray();
			// This uses the filter's IsMatch on the whole attachment, not the extension-only check
			// used when saving.
			var filtered_attachments = attachments.Where(download_options.AttachmentFilter.IsMatch).ToArray();
			var filtered_attachment_names = filtered_attachments.Select(x => x.FileName!).ToArray();

			// Create the mapper
			EmailAttachmentMapper attachment_mapper = new();

			// To, Cc and Bcc are joined with '; ', so two recipients give 'a@x; b@y' and none
			// gives an empty string.
			var email = new ImapConnector.Types.Index.Email
			{
				Uid = email_uid,
				To = string.Join("; ", to_address_list),
				Cc = string.Join("; ", cc_address_list),
				Bcc = string.Join("; ", bcc_address_list),
				From = new ImapConnector.Types.Index.Party
				{
					Name = email_message.FromName,
					Address = email_message.FromAddress,
					FullName = email_message.FromName,
					ReplyTo = string.IsNullOrWhiteSpace(reply_to_address) ? email_message.FromAddress : reply_to_address
				},
				Subject = email_message.Subject,
				SentTime = new ImapConnector.Types.Index.Sent
				{
					// Store dates in both UTC and local format "utc" and "local" properties
					Utc = email_message.GetDt().AsUtcDateTime().ToString(UTC_DATETIME_FORMAT),
					Local = email_message.GetDt().AsLocalDateTime().ToString(SYSTEM_DATETIME_FORMAT)
				},
				Downloaded = DateTime.Now.ToString(SYSTEM_DATETIME_FORMAT),
				MessageId = email_uid,
				Attachments = new ImapConnector.Types.Index.Attachments
				{
					Names = string.Join("; ", attachment_names),
					Count = $"{attachments.Length}",
					Items = attachments.Select(attachment_mapper.Map).ToArray()
				},
				ImportAttachments = filtered_attachments.Any() ?
						new ImapConnector.Types.Index.Attachments
						{
							Names = string.Join("; ", filtered_attachment_names),
							Count = $"{filtered_attachments.Length}",
							Items = filtered_attachments.Select((x, index) =>
							{
								var attachment = attachment_mapper.Map(x);
								// Filtered items are renumbered from 1 in their own order, so the
								// second matching attachment gets Number 2 even if it is fifth
								// overall.
								attachment.Number = index + 1;
								return attachment;
							})
							.ToArray()
						} : null
			};
			// The record is serialized first so its body can be replaced in the loaded node tree
			// afterwards.
			string xml_string = SerializeXmlObject(email);

			SimpleXmlDocument xml_document = new(logger);
			// A load failure aborts before any file is created.
			if (!xml_document.LoadDocumentNodeFromText(xml_string, false, out var load_xml_error))
			{
				logger.LogWarning(load_xml_error);
				return false;
			}

			if (download_options.ConvertHtmlBodyToXml && email_message.HasHtmlBody())
			{
				logger.LogInformation("Loading HTML document from text");
				PriraTor.Connectors.Shared.Core.Xml.HtmlDocument html_document = new PriraTor.Connectors.Shared.Core.Xml.HtmlReader(logger).FromText(email_message.GetHtmlBody(), false);

				logger.LogInformation("Converting HTML document to XML");
				SimpleXmlDocument document_node = html_document.ToXmlDocument();

				if (download_options.HtmlTagsToRemove != null && download_options.HtmlTagsToRemove.Any())
				{
					// The listed tags are removed from the converted HTML tree before it is copied
					// into the index.
					logger.LogInformation("Removing HTML tags: " + string.Join(";", download_options.HtmlTagsToRemove));
					download_options.HtmlTagsToRemove.ToList().ForEach(tag_name => document_node.DocumentNode.RemoveChild(tag_name));
				}

				logger.LogInformation("Appending copy of XML to index file");
				// The body element from the serialized record is removed before a new body element
				// is appended.
				xml_document.DocumentNode.RemoveChild("body", false);
				xml_document.DocumentNode.AppendChildNode("body").AppendNodeCopy(document_node.DocumentNode);
			}
			else
			{
				// Used when conversion is off or the message has no HTML body; the text body is
				// sanitized before being set as the body's value.
				xml_document.DocumentNode.RemoveChild("body", false);
				xml_document.DocumentNode.AppendChildNode("body").Value = SimpleXmlDocument.SanitizeXmlString(email_message.Body);
			}


			using FileStream file_stream = new(xml_target_path, FileMode.Create, FileAccess.ReadWrite);
			using StreamWriter sw = new(file_stream);
			// FileMode.Create truncates an existing index. StreamWriter writes with its default
			// UTF-8 encoding.
			await sw.WriteAsync(xml_document.Text(true)).ConfigureAwait(false);

			return true;
		}
		catch (Exception ex)
		{
			logger.LogWarning(ex, ex.ToString());
			return false;
		}
	}

	/// <summary>
	/// Serializes obj with tab indentation and an empty default namespace, so the root carries no
	/// xmlns:xsi or xmlns:xsd attributes. The Utf8StringWriter makes the declaration read utf-8.
	/// With no overrides given, an empty override set is used.
	/// </summary>
	static string SerializeXmlObject<T>(T obj, XmlAttributeOverrides overrides = null)
	{
		XmlWriterSettings settings = new()
		{
			CloseOutput = true,
			Encoding = Encoding.UTF8,
			Indent = true,
			IndentChars = "\t"
		};

		StringBuilder sb = new();
		using (Utf8StringWriter sw = new(sb))
		{
			using (XmlWriter xtw = XmlWriter.Create(sw, settings))
			{
				XmlSerializerNamespaces nsSerializer = new();
				nsSerializer.Add("", "");
				overrides ??= new XmlAttributeOverrides();
				XmlSerializer xmlSer = new(typeof(T), overrides);
				xmlSer.Serialize(xtw, obj, nsSerializer);
			}
		}

		// sb is read only after both writers are disposed, which flushes the XmlWriter's buffered
		// output into it.
		return sb.ToString();
	}

	#endregion
}

/// <summary>
/// Paths recorded during a download, kept in the order they were added: saved emails or
/// attachments, and their XML index files.
/// </summary>
public class ImportItems
{
	public required List<string> OutputFilePaths { get; init; }
	public required List<string> IndexFilePaths { get; init; }
}
