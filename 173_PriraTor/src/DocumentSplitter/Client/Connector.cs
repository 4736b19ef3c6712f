/*
 * Registers the document splitter with the PriraTor connector host. The identity properties name
 * it. Heartbeat, Load and Unload return Success without doing any work. RegisterActions exposes a
 * single upload action.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.DependencyInjection;

namespace DocumentSplitter.Client
{
    /// <summary>
    /// Connector provides a mechanism for integrating PriraTor with other systems
    /// </summary>
    class Connector : IConnector
    {
        public string Id => "DocumentSplitter";

        public string DisplayName => "Document Splitter";

        public string Description => "Split documents using KFI XML output data";

        public string DocumentationPath => "";

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            return ActionResult.Success;
        }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // The factory builds a new SplitInvoicesUpload for each call, so no state is shared
            // between uploads.
            actions.RegisterType<PriraTor.Connectors.Sdk.Client.Actions.IUploadDocument, Actions.SplitInvoicesUpload>(() => new Actions.SplitInvoicesUpload(),
                new PriraTor.Connectors.Sdk.ActionDescription("SplitInvoicesUpload", "Split Invoices", string.Empty));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }
    }
}
