/*
 * Lets the user choose one of their security levels and write it onto a document. Initialise
 * replaces the designer's placeholder item with a "<NONE>" entry of level 0, followed by the
 * levels the clearance client returns for the user, and selects that entry.
 * AddSecurityLevelToDocument sends the selected level, including 0 for "<NONE>", and throws when
 * the client reports failure.
 */
using System;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public partial class SecurityLevelPanel : UserControl
    {
        #region Fields

        private readonly ILogger _logger;
        private readonly ISecurityClearanceClient _client;
        /// <summary>
        /// Built once per panel so Initialise can select it again by reference after each refill.
        /// </summary>
        private readonly SecurityLevelInfo _securityLevelNone;

        #endregion Fields

        public SecurityLevelPanel(ILogger logger, ISecurityClearanceClient client)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            InitializeComponent();
            _securityLevelNone = new SecurityLevelInfo();
            _securityLevelNone.Name = "<NONE>";
            _securityLevelNone.Level = 0;
        }

        public void Initialise(long user_id)
        {
            Level_ComboBox.Items.Clear();

            Level_ComboBox.Items.Add(_securityLevelNone);

            var result = _client.GetUserSecurityLevelsAsync(user_id).GetAwaiter().GetResult();
            if (result.Success)
            {
                // On failure only a message box is shown, and the list keeps just the "<NONE>"
                // entry.
                Level_ComboBox.Items.AddRange(result.Value.ToArray());
            }
            else
            {
                var msg_caption = "Unable to get user security levels";
                System.Windows.Forms.MessageBox.Show(result.ErrorMessage, msg_caption);
            }

            Level_ComboBox.SelectedItem = _securityLevelNone;
        }

        public void AddSecurityLevelToDocument(long document_id)
        {
            int level = SelectedItem.Level;

            _logger.LogDebug("Adding Security Level '{0}' to document", level);
            // Blocks the calling thread until the client call finishes.
            var result = _client.SetSecurityLevelOnDocumentAsync(document_id, level).GetAwaiter().GetResult();
            if (result.Success)
            {
                _logger.LogInformation("Added Security Level '{0}' to document", level);
            }
            else
            {
                // The exception carries the client's error message for the caller to show or log.
                throw new Exception($"Unable to set Security Level '{level}' on document!\nError: {result.ErrorMessage}");
            }
        }

        public SecurityLevelInfo SelectedItem
        {
            get
            {
                return (SecurityLevelInfo)Level_ComboBox.SelectedItem;
            }
        }
    }
}
