/*
 * Uploads a finished job document to a Dropbox folder named in the action's settings, and lets the
 * user pick that folder in a browse window. SettingDefinitions hooks a browse handler that builds
 * a client from the connection settings and hands off to OutputDocumentSettingsManager, which also
 * defines the settings. OutputDocument loads those settings, builds a client the same way and
 * waits for the upload to finish.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System.Threading;

namespace PriraTor.Connectors.Dropbox.Client.Actions
{
    internal class JobOutputDocument : IJobOutputDocument
    {
        /// <summary>
        /// Connector used to create a new Dropbox client for each browse and each upload.
        /// </summary>
        private readonly Connector _connector;

        public JobOutputDocument(Connector connector)
        {
            _connector = connector;
        }

        #region IJobOutputDocument Members

        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            // set up browse handler
            output_settings.SettingBrowsing += (sender, e) =>
            {
                // If no client can be created, the browse is cancelled and no folder window opens.
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                OutputDocumentSettingsManager.OnBrowseSetting(client, e);
            };

            return OutputDocumentSettingsManager.SettingDefinitions(context, output_settings);
        }

        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
          try
          {
            var settings =  OutputDocumentSettingsManager.LoadSettings(output_settings);

            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.ActionErrored;
            }

            // The interface method is synchronous, so it blocks on the async upload; with a
            // default token the upload can't be cancelled, and GetResult rethrows a failure
            // without wrapping it, into the catch below.
            var result = client
                .UploadFileAsync(document_path, settings.OutputFolder, default(CancellationToken))
                .GetAwaiter()
                .GetResult();

            return result.ToActionResult();
          }
          catch (Exception ex)
          {
            // Any failure, settings loading included, is logged in full, shown to the user in
            // short, and reported as an errored action instead of being thrown.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage("OutputDocument Ex: " + ex.Message);
            return ActionResult.ActionErrored;
          }
        }

        #endregion IJobOutputDocument Members
    }
}
