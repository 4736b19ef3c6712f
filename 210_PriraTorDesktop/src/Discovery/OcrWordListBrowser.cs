/*
 * Lets the user pick one or more OCR words from the field's discovery browse list and turns the
 * choice into a discovery result. Execute shows the words' text in a multi-select list dialog
 * owned by the given window. It maps the chosen indices back to the word objects and returns
 * success with the result. An empty word list, a cancelled dialog, an empty selection or any
 * exception all give (false, null).
 */
using PriraTor.Core.Common;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Discovery;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;

using Microsoft.Extensions.Logging;


namespace PriraTor.Desktop.Discovery
{
    internal class OcrWordListBrowser : IOcrWordListBrowser
    {
        private readonly ILogger _logger;

        public OcrWordListBrowser(ILogger logger)
        {
            _logger = logger;
        }

        public (bool success, PriraTor.Discovery.DiscoverResult? result) Execute(IKfiFieldContext field_context, PriraTor.Core.Common.AppContext app_context, IWrappedWindowReference owner)
        {
            try
            {
                var discoveryWords = field_context.State.DiscoveryBrowseWords;
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                _logger.LogInformation($"OCR word list count = {discoveryWords.Length}");
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                if (discoveryWords.Length > 0)
                {
                    // Only the text goes to the dialog, and position i in this array is word i in
                    // discoveryWords, which is what lets the returned indices be mapped back.
                    var words = discoveryWords.Select(word => word.Text).ToArray();

                    using var form = new PriraTor.Desktop.UI.WinForms.ChooseFromList_Form(app_context, _logger);
                    form.ShowChooseFromListForm
                    (
                        "Discovery OCR Word List",
                        "Choose OCR Words",
                        words,
                        [],
                        multiple: true,
                        "Discovery OCR Word List",
                        out var selectedIndices,
                        owner.Value as System.Windows.Forms.IWin32Window,
                        ApplicationInstance.ApplicationInfo.ApplicationName
                    );

                    // The outcome is read from the form's DialogResult; OK with nothing chosen
                    // still falls through to the failure return.
                    if (form.DialogResult == System.Windows.Forms.DialogResult.OK && selectedIndices.Any())
                    {
                        // This is a deferred query, so each enumeration runs ElementAt again over
                        // discoveryWords. For example, words Invoice, No, 123 with indices 0 and 2
                        // give the combined text "Invoice 123" and first index 0.
                        var selectedWords = selectedIndices.Select(index => discoveryWords.ElementAt(index));
                        var combinedWord = string.Join(" ", selectedWords.Select(word => word.Text));

                        var discovery_result = new DiscoverResult(selectedWords, combinedWord, selectedIndices.First());

                        return (true, discovery_result);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return (false, null);
        }
    }
}
