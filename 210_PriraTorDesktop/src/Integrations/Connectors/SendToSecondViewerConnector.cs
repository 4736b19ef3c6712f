/*
 * Registers one action with the connector framework, and that action shows an image named in its
 * field settings. The action reads a file path and a viewer title, replacing any placeholders from
 * the calling context. A TIFF on a drive-letter or UNC path has its pages counted and is shown in
 * an in-app secondary viewer form. Any other path, including URLs, is handed to the Windows shell
 * to open with its default application. The connector's own lifecycle methods do no work and
 * report success. The connector's AppContext is passed to each KfiBrowse the registered factory
 * builds.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Integrations.Connectors
{
    internal class SendToSecondViewerConnector : IConnector
    {
        public string DocumentationPath { get; } = string.Empty;

        /// <summary>
        /// These keys tie SettingDefinitions, which declares the settings, to ShowBrowseDialog,
        /// which reads them back by the same names; changing one without the other breaks the
        /// lookup.
        /// </summary>
        private const string FILE_PATH = "FilePath";
        private const string FORM_TITLE  = "FormTitle";
        private readonly AppContext _appContext;

        public SendToSecondViewerConnector(AppContext app_context)
        {
            // The null check happens only here; KfiBrowse takes the context without checking,
            // relying on this constructor having rejected null.
            _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        }

        public string Id => "SendToSecondViewer";

        public string DisplayName => "Send Image To Second Viewer";

        public string Description => "Sends an image to a second viewer";

        /// <summary>
        /// No connection-level settings are declared, so only the per-field settings below exist.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            return true;
        }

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
            // The factory closes over the connector's context, so each KfiBrowse it builds shares
            // the same AppContext.
            actions.RegisterType<IKfiBrowse, KfiBrowse>(
                () => new KfiBrowse(_appContext),
                new ActionDescription("Default", "Default", "Sends an image file to secondary viewer for display")
                );
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        class KfiBrowse : IKfiBrowse
        {
            private readonly AppContext _appContext;

            public KfiBrowse(AppContext app_context)
            {
                _appContext = app_context;
            }

            public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
            {
                // The default value is empty, so a field that was never configured reaches the
                // empty-path check in ShowBrowseDialog and returns Cancel.
                kfi_field_settings.AddBrowseSetting(
                    FILE_PATH,
                    "Image Path",
                    "Enter the UNC/URL path of the file to display",
                    ConnectorBrowseButtons.File,
                    ConnectorEditModes.Edit,
                    string.Empty,
                    null,
                    null
                );

                // The title is read only in the local or UNC TIFF branch; the shell-launch branch
                // ignores it.
                kfi_field_settings.AddTextSetting(
                    FORM_TITLE,
                    "Viewer Title",
                    "Enter a title for the Secondary Viewer. Only applies when displaying TIF files from a local or UNC path",
                    ConnectorTextBoxValidations.None,
                    string.Empty,
                    null,
                    null
                );                                    
                return true;
            }

            public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
            {
                returns_hidden_data = false;

                return ActionResult.Success;
            }

            public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            {
                // This field produces no value list; any call throws, and the field works through
                // ShowBrowseDialog instead.
                throw new NotSupportedException();
            }

            public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
            {
                // The field is reported as an action, so its work is done by ShowBrowseDialog
                // rather than by returning values.
                field_type = KfiFieldTypes.Action;
                return ActionResult.Success;
            }

            public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            {
                try
                {
                    // Both settings pass through placeholder replacement, and a null result
                    // becomes empty, so later checks never see null.
                    string file_path = context.ReplacePlaceholders(kfi_field_settings[FILE_PATH].Value) ?? string.Empty;                    
                    string display_text = context.ReplacePlaceholders(kfi_field_settings[FORM_TITLE].Value) ?? string.Empty;

                    // A missing path is logged and treated as a cancel, not a failure, so no error
                    // message reaches the user.
                    if (string.IsNullOrEmpty(file_path))
                    {
                        context.Logger.LogInformation("No image file path specified");
                        return ActionResult.Cancel;
                    }

                    if (IsLocalOrUncPath(file_path) && PathUtil.FileHasExtension(file_path, ["tif", "tiff"]))
                    {
                        int page_count;

                        // The ImagXpress instance only counts pages and is disposed before the
                        // form is built.
                        using (ImagXpress imx = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create())
                        {
                            page_count = ImageX.NumPages(imx, file_path);
                        }

                        // Pages are numbered from 1, so a count of 3 gives references to pages 1,
                        // 2 and 3 of the same file; a count of 0 gives an empty array.
                        IFilePageReference[] page_references = Enumerable
                            .Range(1, page_count)
                            .Select(page_number => new FilePageReference(page_number, file_path))
                            .ToArray();

                        using (var secondary_viewer = new SecondaryViewer_Form(_appContext, page_references, 0, true, Rectangle.Empty, context.Logger))
                        {
                            context.Logger.LogInformation("Opening image file '{file_path:l}' in Secondary Viewer", file_path);

                            // Only an OK dialog result maps to Success; closing the viewer any
                            // other way returns Cancel.
                            var dialog_result = secondary_viewer.ShowSecondaryViewerForm(SimpleNativeWindow.FromHandleOrNull(context.OwnerWindowHandle), display_text, false);

                            return dialog_result == DialogResult.OK ? ActionResult.Success : ActionResult.Cancel;
                        }
                    }
                    else
                    {
                        var psi = new ProcessStartInfo();
                        psi.Verb = "open";
                        // With shell execution the path is opened by the shell's "open" verb, so
                        // URLs and non-TIFF files go to whatever application is associated with
                        // them.
                        psi.UseShellExecute = true;
                        psi.WindowStyle = ProcessWindowStyle.Normal;
                        psi.FileName = file_path;

                        context.Logger.LogInformation("Launching URL/UNC path '{file_path:l}' using default application", file_path);

                        // Success is returned once the launch call returns; the method does not
                        // wait for the launched application.
                        Process.Start(psi);

                        return ActionResult.Success;
                    }
                }
                catch (Exception ex)
                {
                    // Failures from page counting, the viewer form or the shell launch all end up
                    // here: they are logged in full, shown to the user in short form, and reported
                    // as Failed.
                    context.Logger.LogError("{ex}", ex);

                    context.LogUserErrorMessage($"Show image in Seconday Viewer failed - {ex.Message}");

                    return ActionResult.Failed;
                }
            }

            private static bool IsLocalOrUncPath(string path)
            {
                // Check if the path starts with "\\" (UNC) or a letter followed by ":" (Drive Letter)
                return Regex.IsMatch(path, @"^(\\\\|[a-zA-Z]:)");
            }
        }
    }
}
