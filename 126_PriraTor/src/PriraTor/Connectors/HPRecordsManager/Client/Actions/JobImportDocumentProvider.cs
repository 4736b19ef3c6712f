/*
 * Brings one record's electronic document into a job folder and records references to it. The
 * record uri setting is expanded and parsed as an integer before any connection is taken. A pooled
 * connection comes from the Connector, and its client imports the record to a local path. That
 * file is then moved into target_folder, and the record's number and uri fill document_references.
 * Every failure logs a message for the user and returns Error. The connection is released once the
 * import has started, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>Imports the electronic document of the record the setting names (by its uri) into the job's folder.</summary>
    internal class JobImportDocumentProvider : IJobImportDocument
    {
        private const string RECORD_URI = "RecordUri";

        private readonly Connector _connector;

        public JobImportDocumentProvider(Connector connector)
        {
            // A null connector fails here, at construction, and not later during an import.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings import_settings)
            => import_settings.AddTextSetting(RECORD_URI, "Record URI", "The uri of the record to import (placeholders allowed)");

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import,
            IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // Set first so that every early return leaves the out path null.
            returned_document_path = null;
            var uri_text = context.ReplacePlaceholders(import_document_settings[RECORD_URI].Value);
            // Only an integer uri goes on; "1234" passes, while "REC-1" or a placeholder left
            // blank fails here before any connection is taken.
            if (!int.TryParse(uri_text, out var record_uri))
            {
                context.LogUserErrorMessage($"Import failed - '{uri_text}' is not a record uri");
                return ActionResult.Error;
            }

            // This return comes before the try block, so ReleaseConnection is never called for a
            // connection that was not obtained.
            if (!_connector.GetConnection(context, connection_settings, out var connection, out var error_message))
            {
                context.LogUserErrorMessage($"Connect failed - {error_message}");
                return ActionResult.Error;
            }

            try
            {
                var client = connection.ClientProxy;
                if (!client.ImportRecord(record_uri, out var document_path, out error_message))
                {
                    context.LogUserErrorMessage($"Import failed - {error_message}");
                    return ActionResult.Error;
                }

                // Only the file name of the imported path is kept. For example, C:\tmp\a.pdf with
                // target_folder D:\job gives D:\job\a.pdf. The move below overwrites any file
                // already there with that name.
                returned_document_path = Path.Combine(target_folder, Path.GetFileName(document_path));
                File.Move(document_path, returned_document_path, true);
                // The record is looked up by uri after the move, and its Number and uri feed the
                // document references.
                var record = client.GetRecordInfoByUri(record_uri);
                SettingsUtil.PopulateDocumentReferences(record.Number, record_uri, client, document_references);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Import failed - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                // Runs after success, after a failed import and after an exception, so the pooled
                // connection is always handed back.
                _connector.ReleaseConnection(context, connection);
            }
        }
    }
}
