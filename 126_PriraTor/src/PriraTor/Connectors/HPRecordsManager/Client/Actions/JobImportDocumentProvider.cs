using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.Extensions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Forms;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    internal class JobImportDocumentProvider : IJobImportDocument, IActionProvider
    {
        private const string IMPORT_FORM_POSITION = "ImportFormPosition";
        private const string PREVIOUS_RECORD_NUMBERS = "PreviousRecordNumbers";

        private readonly Connector _connector;

        public JobImportDocumentProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path, IDocumentReferenceCollection document_references)
        {
            // Assigned before connecting so the out parameter is set on the connect-failure
            // return.
            returned_document_path = "";

            if (!_connector.GetConnection(context, connection_settings, out var connection, out var message))
            {
                context.LogUserErrorMessage($"Connect failed - {message}");
                return ActionResult.Error;
            }

            try
            {
                var client = connection.ClientProxy;
                using (var form = new Import_Form())
                {
                    var form_settings = new ImportFormSettings
                    {
                        PositionSetting = import_document_settings[IMPORT_FORM_POSITION],
                        ImportFileTypes = files_to_import,
                        //SplitExtended handles double quote to escape ',' characters (don't use string.Split)
                        PreviousRecordNumbers = ((string) import_document_settings[PREVIOUS_RECORD_NUMBERS].Value).SplitExtended(",").ToArray()
                    };

                    var result = form.ShowDialog(context, client, form_settings, document_references, context.OwnerWindowHandle, ref returned_document_path);

                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.OK:
                            // The list is written back only on OK, so cancelling the form keeps
                            // the previously stored numbers.
                            import_document_settings[PREVIOUS_RECORD_NUMBERS].Value = string.Join(",", form_settings.PreviousRecordNumbers.SurroundWithQuotes());
                            return ActionResult.Success;

                        case System.Windows.Forms.DialogResult.Cancel:
                        // Any result other than OK, including Abort or None, counts as Cancel, so
                        // nothing is saved.
                        default:
                            return ActionResult.Cancel;
                    }
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Import document exception - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                _connector.ReleaseConnection(context, connection);
            }
        }

        public bool SettingDefinitions(IContext context, ISettings import_document_settings)
        {
            import_document_settings.AddTextSetting(IMPORT_FORM_POSITION, "Import Form Position", "Stores the Import Form position and size");
            import_document_settings.AddTextSetting(PREVIOUS_RECORD_NUMBERS, "Previous Record Numbers", "Stores record numbers of records previously selected on the import form");

            // Both settings are hidden because they are state kept by the form between runs, not
            // options for the user.
            import_document_settings[IMPORT_FORM_POSITION].Visible = false;
            import_document_settings[PREVIOUS_RECORD_NUMBERS].Visible = false;

            return true;
        }
    }
}
