/*
 * A dialog that creates a records-manager record for an output document. ShowDialog stores the
 * context, client, settings and document path, fills the three text boxes from the settings, and
 * shows the form modally over the given owner handle. OK calls Save, which builds
 * CreateRecordOptions from the boxes and settings and asks the client to create the record. On
 * success Save keeps the record's number and URI, writes the record type and container back into
 * the settings, and closes with OK. On failure it logs the error, shows a message box and leaves
 * the form open. Cancel closes without creating a record.
 */
using System;
using System.Windows.Forms;
using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
    /// <summary>
    /// The profile form of the output action: the new record's title, record type and container, saved with the
    /// output document when the user confirms.
    /// </summary>
    internal class Profile_Form : Form
    {
        private readonly TextBox _title = new() { Dock = DockStyle.Top };
        private readonly TextBox _recordType = new() { Dock = DockStyle.Top };
        private readonly TextBox _container = new() { Dock = DockStyle.Top };

        public Profile_Form()
        {
            Text = "Profile Record";
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            // The OK button has no DialogResult of its own, so the form closes only when Save sets
            // one after a successful create.
            ok.Click += (_, _) => Save();
            CancelButton = cancel;
            // All controls dock to the top, and each label is listed after its text box, so each
            // label is laid out above its box.
            Controls.AddRange(new Control[] { cancel, ok, _container, new Label { Text = "Container", Dock = DockStyle.Top },
                _recordType, new Label { Text = "Record type", Dock = DockStyle.Top }, _title, new Label { Text = "Title", Dock = DockStyle.Top } });
        }

        /// <summary>
        /// Set only by a successful Save; they keep their defaults if the dialog is cancelled.
        /// </summary>
        public string ProfiledRecordId { get; private set; }

        public int ProfiledRecordUri { get; private set; }

        /// <summary>
        /// These are filled only by the ShowDialog overload below, which Save relies on, so the
        /// form must be shown through that overload.
        /// </summary>
        private IContext _context;
        private IRecordsManagerClient _client;
        private ProfileFormSettings _settings;
        private string _documentPath;

        public DialogResult ShowDialog(IContext context, IRecordsManagerClient client, ProfileFormSettings settings, string document_path, IntPtr owner_handle)
        {
            _context = context;
            _client = client;
            _settings = settings;
            _documentPath = document_path;
            // When the title defaults to the file name, a path ending in "Report.pdf" gives the
            // title "Report"; otherwise the settings' default title is used.
            _title.Text = settings.DefaultTitleToFileName ? System.IO.Path.GetFileNameWithoutExtension(document_path) : settings.DefaultTitle;
            _recordType.Text = settings.DefaultRecordType;
            _container.Text = settings.DefaultContainer;
            return ShowDialog(new PriraTor.Windows.SimpleNativeWindow(owner_handle));
        }

        private void Save()
        {
            // The relationship is always RelatedTo; the user field, inheritance, notes and
            // record-making flags come from the settings, not from the form.
            var options = new CreateRecordOptions
            {
                RecordType = _recordType.Text,
                DefaultTitle = _title.Text,
                DefaultContainer = _container.Text,
                InField = _settings.UserFieldName,
                UseValue = _settings.UserFieldValue,
                InheritSDFValues = _settings.InheritSdfValues,
                InheritUDFValues = _settings.InheritUdfValues,
                NotesText = _settings.NotesText,
                MakeRecord = _settings.MakeRecord,
                ParentRelationship = RelationshipType.RelatedTo
            };
            var error_message = "";
            // The form's own handle is passed to CreateRecord; error_message starts empty and is
            // filled by the client on failure.
            if (_client.CreateRecord(Handle, _documentPath, options, false, ref error_message, out var record_info) != TrimActionResult.Success)
            {
                _context.LogUserErrorMessage($"Create record failed - {error_message}");
                MessageBox.Show(this, error_message, Text);
                // Returning without setting DialogResult keeps the form open, so the user can
                // correct the values and press OK again.
                return;
            }

            ProfiledRecordId = record_info.Number;
            ProfiledRecordUri = record_info.Uri;
            // Only the record type and container are saved back as defaults; the title is
            // recomputed from the settings on each show.
            _settings.DefaultRecordType = _recordType.Text;
            _settings.DefaultContainer = _container.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
