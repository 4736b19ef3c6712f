/*
 * Defines a connector that registers one routing output action, which prints TIFF documents to a
 * printer named in its output settings. The connector's own lifecycle calls do nothing and report
 * success. The nested action adds a browse setting for the printer name and lets the user pick a
 * printer through the print library's selection dialog. At output time it chooses a file to print,
 * trying the given path, then the WorkflowFilePath property, then the OriginalCopyPath property,
 * and it skips the document when none passes the extension check. Errors are logged and returned
 * as SystemError rather than thrown.
 */
using System;
using Drarivan.PrintProSdk;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Core.Common;
using PriraTor.Core.Printing;
using PriraTor.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors;

public class PrintDocumentConnector : IConnector
{
    public const string CONNECTOR_ID = "PrintDocument";
    const string PRINTER_NAME = "PrinterName";

    /// <summary>
    /// The extension list passed to every PathUtil.FileHasExtension check in this class.
    /// </summary>
    static readonly string[] SUPPORTED_FILE_TYPES =
    [
        "tif",
        "tiff"
    ];

    public string Id { get; } = CONNECTOR_ID;
    public string DisplayName { get; } = "Print Document";
    public string Description { get; } = "Output document to printer";
    public string DocumentationPath { get; } = string.Empty;

    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        return true;
    }

    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Normal;
    }

    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        return ActionResult.Normal;
    }

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // The factory delegate builds a fresh RoutingOutputDocument on each invocation, and the
        // action is registered under the id Default.
        actions.RegisterType<IRoutingOutputDocument, RoutingOutputDocument>(
            () => new(),
            new ActionDescription(
                id: "Default",
                name: "Default",
                description: "Sends the output document to a printer"
            )
        );
    }

    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Normal;
    }

    private class RoutingOutputDocument : IRoutingOutputDocument
    {
        public bool SettingDefinitions(IContext context, ISettings output_settings)
        {
            // The handler writes the chosen printer's name into the setting when the user browses
            // it.
            output_settings.SettingBrowsing += OnImportDocumentSettingBrowse;

            output_settings.AddBrowseSetting(
                name: PRINTER_NAME,
                display_name: "Printer Name",
                description: "Select the printer to use",
                action_override: ConnectorBrowseButtons.None
                );

            return true;
        }

        private void OnImportDocumentSettingBrowse(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                using (var proprint = new PrintPro())
                {
                    e.Context.Logger.LogDebug("Unlocking PrintPro");
                    ExternalLicensingProxy.Instance.Unlock(proprint);

                    e.Context.Logger.LogInformation("Selecting Printer");
                    using (var printer = Printer.SelectPrinter(proprint, true))
                    {
                        // A null result means no printer was chosen. NewValue is then left unset,
                        // so the setting keeps its previous value.
                        if (printer is not null)
                        {
                            e.Context.Logger.LogInformation("User selected: {name}", printer.Name);
                            e.NewValue = printer.Name;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogError("{ex}", ex);
                // Any failure, including one while unlocking, is logged and cancels the browse
                // instead of escaping the event handler.
                e.Cancel = true;
            }
        }

        public ActionResult OutputDocument(IContext context, ISettings connection_settings, ISettings output_settings, string document_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                var printer_name = output_settings[PRINTER_NAME].Value;
                // A missing printer name is logged, reported to the user and returned as
                // SystemError before any file checks.
                if (string.IsNullOrEmpty(printer_name))
                {
                    context.Logger.LogWarning("Printer name is not specified");
                    context.LogUserErrorMessage("Printer name is not specified");
                    return ActionResult.SystemError;
                }

                // The fallbacks are tried in order and only when the given path fails the
                // extension check. If document_path fails but WorkflowFilePath passes,
                // WorkflowFilePath is printed. OriginalCopyPath is consulted only when
                // WorkflowFilePath fails.
                if (!PathUtil.FileHasExtension(document_path, SUPPORTED_FILE_TYPES))
                {
                    // try WorkflowFilePath as an alternative
                    var prop = document_info.DocumentProperties.ItemByName("WorkflowFilePath")?.Value as string;
                    if (!string.IsNullOrEmpty(prop) && PathUtil.FileHasExtension(prop, SUPPORTED_FILE_TYPES))
                    {
                        context.Logger.LogInformation("Using WorkflowFilePath as document file to print");
                        document_path = prop;
                    }
                    else
                    {
                        // try OriginalCopyPath as an alternative
                        prop = document_info.DocumentProperties.ItemByName("OriginalCopyPath")?.Value as string;
                        if (!string.IsNullOrEmpty(prop) && PathUtil.FileHasExtension(prop, SUPPORTED_FILE_TYPES))
                        {
                            context.Logger.LogInformation("Using OriginalCopyPath as document file to print");
                            document_path = prop;
                        }
                    }
                }

                // Rechecks the path that was finally chosen. A document with no printable file
                // returns Normal, so the routing step succeeds without printing.
                if (!PathUtil.FileHasExtension(document_path, SUPPORTED_FILE_TYPES))
                {
                    context.Logger.LogInformation("Not printing document, file type is not supported");
                    return ActionResult.Normal;
                }

                using (var print = new PrintUtil(context.Logger))
                {
                    var title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Document";
                    var result = print.PrintDocument(document_path, printer_name, title, context.ProgressItems);
                    // A false result from PrintDocument maps to SystemError, and PrintUtil is
                    // disposed either way.
                    return result ? ActionResult.Normal : ActionResult.SystemError;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including those from reading settings or document properties, become
                // SystemError so the caller always receives a result.
                context.Logger.LogError("{ex}", ex);
                return ActionResult.SystemError;
            }
        }
    }
}
