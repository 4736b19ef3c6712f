/*
 * Lets the user pick a records classification through a browse dialog and attach it to a document.
 * A classification confirmed with OK in the dialog is appended to the combo box and selected.
 * AddClassificationToDocument reads that selection and calls the records client, blocking until
 * the call finishes, and does nothing when no entry is selected.
 */
using System;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public partial class ClassificationPanel : UserControl
    {
        #region Fields

        private readonly ILogger _logger;
        private readonly IRecordsManagementClient _client;
        /// <summary>
        /// Created on the first Browse click and kept, so later clicks reopen the same dialog
        /// instance.
        /// </summary>
        private BrowseClassifications_Form _browser;

        #endregion Fields

        public ClassificationPanel(ILogger logger, IRecordsManagementClient client)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            InitializeComponent();
        }

        public void Initialise()
        {
            // Empties the list only; the cached browse dialog is kept.
            Classification_Combo.Items.Clear();
        }

        public void AddClassificationToDocument(long document_id)
        {
            if (SelectedItem != null)
            {
                var classification = SelectedItem;

                _logger.LogDebug($"Adding ClassificationID of '{classification.Id.ToString()}' to document");
                // GetAwaiter().GetResult() blocks the calling thread and rethrows the task's own
                // exception rather than an AggregateException.
                var result = _client.ClassifyAsync(document_id, classification.Id, new ClassifyInfo()).GetAwaiter().GetResult();
                if (result.Success)
                {
                    _logger.LogInformation("Added Classification '{0}' to document", classification.Name);
                }
                else
                {
                    // A failed result becomes an exception carrying the client's error message, so
                    // the caller must handle it.
                    throw new Exception($"Unable to add Classification '{classification.Name}' to document!\n Error: {result.ErrorMessage}");
                }
            }
        }

        private void Browse_Button_Click(object sender, EventArgs e)
        {
            if (_browser == null)
            {
                _browser = new BrowseClassifications_Form(_logger, _client);
            }

            if (_browser.ShowDialog(this) == DialogResult.OK)
            {
                var classification = _browser.SelectedClassification;
                // Each OK adds a new entry, even for a classification already in the list.
                int idx = Classification_Combo.Items.Add(classification);
                Classification_Combo.SelectedIndex = idx;
            }
        }

        public ClassificationInfo SelectedItem
        {
            get
            {
                return (ClassificationInfo)Classification_Combo.SelectedItem;
            }
        }
    }
}
