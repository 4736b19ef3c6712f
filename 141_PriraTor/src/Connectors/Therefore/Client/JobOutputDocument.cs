/*
 * Declares one text setting holding a default category, and implements the output-document action
 * that shows a form for the document and records the resulting document ID as a reference.
 * OutputDocument loads the stored setting into an OutputFormSettings object, creates a client
 * through the connector and passes the first previous document ID to the form. The form-edited
 * settings are written back only when the dialog returns OK. A failed client creation or any
 * exception yields Failed, and any other dialog result yields NotExecuted.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Therefore.Common;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.COM.Extensions;
using PriraTor.Connectors.Therefore.UI.Forms;
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.Therefore.Client
{
    internal class JobOutputDocument : IJobOutputDocument
    {
        private const string DEFAULT_CATERGORY = "DefaultCategory";

        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Adds a single text setting with no validation and an empty default, and always reports
        /// success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            output_settings.AddTextSetting(
                    DEFAULT_CATERGORY,
                    "Default Category",
                    "",
                    ConnectorTextBoxValidations.None,
                    "");

            return true;
        }


        /// <summary>
        /// Reads configuration for use in Form
        /// </summary>
        private static OutputFormSettings LoadSettings(ISettings action_settings)
        {
            return new OutputFormSettings()
            {
                DefaultCategory = action_settings[DEFAULT_CATERGORY].Value
            };
        }

        /// <summary>
        /// Stores configuration in the action settings
        /// </summary>
        private static void SaveSettings(OutputFormSettings form_settings, ISettings action_settings)
        {
            action_settings[DEFAULT_CATERGORY].Value = form_settings.DefaultCategory;
        }

        /// <summary>
        /// The Output document action has been triggered.
        /// </summary>
        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, Sdk.Core.IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                // Stays 0 when there is no previous reference or the reference does not parse, so
                // the form then receives 0 as the previous document ID.
                int document_id = 0;

                OutputFormSettings output_form_settings = LoadSettings(output_settings);

                if (!_connector.CreateClient(context, connection_settings, out Library.IThereforeClient client))
                {
                    return ActionResult.Failed;
                }

                // Only the first previous reference is consulted; a non-numeric value is logged as
                // a warning but does not stop the action, and TryParse leaves document_id at 0.
                if (context.PreviousDocumentReferences.Count > 0 && !int.TryParse(context.PreviousDocumentReferences[0].InternalValue, out document_id))
                {
                    context.Logger.LogWarning($"Unable to parse previous document reference '{context.PreviousDocumentReferences[0].InternalValue}'");
                }

                using (var upload_form = new OutputDocument_Form(context.Logger, client, output_form_settings))
                {
                    if (upload_form.ShowDialog(document_path, document_id, out int new_document_id) == DialogResult.OK)
                    {
                        // The form was given this same settings object, so only an OK result
                        // copies its DefaultCategory back to the action settings; any other result
                        // discards the edits.
                        SaveSettings(output_form_settings, output_settings);

                        var new_document_reference = $"{new_document_id}";
                        // The ID string fills all three value arguments, so a new ID of 42 is
                        // stored as "42" in each.
                        document_references.Add("DOCID", "Document ID", new_document_reference, new_document_reference, new_document_reference, Sdk.Core.DocumentReferenceTypes.UniqueRecordId);

                        return ActionResult.Success;
                    }
                }

                return ActionResult.NotExecuted;
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while only the message is passed to the
                // user error log, prefixed so the action is recognisable.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);

                return ActionResult.Failed;
            }
        }
    }
}
