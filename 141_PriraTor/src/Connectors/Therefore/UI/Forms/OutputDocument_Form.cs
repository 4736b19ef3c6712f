/*
 * Shows a modal dialog that saves the file at `_documentPath` through `_client`, either as a new
 * document in a chosen category or as a new version of an existing document, and hands back the
 * resulting id. `ShowDialog(path, previous_id, out id)` first runs `SetupForm` with `_isLoading`
 * set, then shows the form. OK or Enter runs `SaveDocument`, which stores the returned id and
 * closes with `DialogResult.OK` on success. The chosen category keeps its name in
 * `Category_TextBox.Text` and its id in `Category_TextBox.Tag`; that pair is restored from
 * `_settings.DefaultCategory` on `Shown` and written back on `FormClosing`.
 */
using System;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Therefore.Common;
using PriraTor.Connectors.Therefore.Library;

namespace PriraTor.Connectors.Therefore.UI.Forms
{
    public partial class OutputDocument_Form : Form
    {
        private readonly ILogger _logger;
        private readonly IThereforeClient _client;
        private readonly OutputFormSettings _settings;

        /// <summary>
        /// While true, the `CheckedChanged` and `TextChanged` handlers skip
        /// `EnableDisableControls`, so `SetupForm` can set values freely and then call it once.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Reset to 0 on each `ShowDialog` call and set only by a successful save; it reaches the
        /// caller only when the dialog ends with OK.
        /// </summary>
        private int _newDocumentId;
        private string _documentPath = "";

        public OutputDocument_Form(ILogger logger, IThereforeClient client, OutputFormSettings settings)
        {
            _logger = logger;
            _client = client;
            _settings = settings;

            InitializeComponent();
        }

        /// <summary>
        /// `document_id` stays 0 unless the dialog ends with OK. If `SetupForm` throws, the error
        /// is logged and the form is still shown.
        /// </summary>
        public DialogResult ShowDialog(string document_path, int previous_document_id, out int document_id)
        {
            document_id = 0;

            _documentPath = document_path;
            _newDocumentId = 0;

            _isLoading = true;
            try
            {
                SetupForm(previous_document_id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                _isLoading = false;
            }

            if (ShowDialog() == DialogResult.OK)
            {
                document_id = _newDocumentId;
            }

            return DialogResult;
        }

        private void SetupForm(int previous_document_id)
        {
            // For example, a previous id of 42 selects new-version mode with "42" prefilled, while
            // 0 or any negative value selects new-document mode with an empty id.
            if (previous_document_id > 0)
            {
                NewVersion_RadioButton.Checked = true;
                DocumentId_TextBox.Text = previous_document_id.ToString();
            }
            else
            {
                NewDocument_RadioButton.Checked = true;
                DocumentId_TextBox.Text = "";
            }

            EnableDisableControls();
        }

        private void SelectDocument_Button_Click(object sender, EventArgs e)
        {
            // On success, the first element of the returned pair is written as text, and that text
            // change re-evaluates whether OK is enabled.
            var result = _client.SelectDocument();
            if (result.Cancelled)
            {
                return;
            }
            if (!result.Success && !result.Cancelled)
            {
                MessageBox.Show("Select document error - " + result.ErrorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DocumentId_TextBox.Text = result.Value.Item1.ToString();
        }

        /// <summary>
        /// Enables only the inputs for the checked mode. OK requires non-empty category text in
        /// new-document mode and non-empty id text otherwise; `Tag` is not checked.
        /// </summary>
        private void EnableDisableControls()
        {
            Category_Label.Enabled = NewDocument_RadioButton.Checked;
            Category_TextBox.Enabled = NewDocument_RadioButton.Checked;
            SelectCategory_Button.Enabled = NewDocument_RadioButton.Checked;

            DocumentId_Label.Enabled = NewVersion_RadioButton.Checked;
            DocumentId_TextBox.Enabled = NewVersion_RadioButton.Checked;
            SelectDocument_Button.Enabled = NewVersion_RadioButton.Checked;

            Comments_Label.Enabled = NewVersion_RadioButton.Checked;
            Comments_TextBox.Enabled = NewVersion_RadioButton.Checked;

            if (NewDocument_RadioButton.Checked)
            {
                OK_Button.Enabled = !string.IsNullOrEmpty(Category_TextBox.Text);
            }
            else
            {
                OK_Button.Enabled = !string.IsNullOrEmpty(DocumentId_TextBox.Text);
            }
        }

        private void NewDocument_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableControls();
            }
        }

        private void NewVersion_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableControls();
            }
        }

        private void Category_TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableControls();
            }
        }

        private void DocumentId_TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableControls();
            }
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            SaveDocument();
        }

        private void SaveDocument()
        {
            // The form is disabled during the synchronous client call. On an error or a cancelled
            // result it stays open and is re-enabled here, so the user can retry.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            Enabled = false;

            if (NewDocument_RadioButton.Checked)
            {
                var category_name = Category_TextBox.Text;
                // `Tag` is null when the category was typed instead of picked or restored, so 0 is
                // passed. `Comments_TextBox` is disabled in this mode, but its text is still sent.
                var category_id = (int) (Category_TextBox.Tag ?? 0);
                var comments = Comments_TextBox.Text;

                var result = _client.CreateDocument(_documentPath, category_name, category_id, comments, null, true);
                if (!result.Success && !result.Cancelled)
                {
                    MessageBox.Show("Create document error - " + result.ErrorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (result.Success)
                {
                    _newDocumentId = result.Value;
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                var document_id = StringConverter.ConvertToInteger(DocumentId_TextBox.Text);
                var comments = Comments_TextBox.Text;

                var result = _client.AddVersion(_documentPath, document_id, comments);
                if (!result.Success && !result.Cancelled)
                {
                    MessageBox.Show("Add version error - " + result.ErrorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (result.Success)
                {
                    _newDocumentId = result.Value;
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }

            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
            Enabled = true;
        }

        private void OutputDocument_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Unboxing a null `Tag` throws, for example when no category was ever picked or
                // restored. The exception is logged as a warning and the stored default is left
                // unchanged.
                var last_category = ObjectReferenceUtil.Create(Category_TextBox.Text, (int)Category_TextBox.Tag);
                _settings.DefaultCategory = last_category;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// `Shown` fires after `SetupForm` has finished and `_isLoading` is false, so setting the
        /// category text here raises `TextChanged` and refreshes the OK button.
        /// </summary>
        private void OutputDocument_Form_Shown(object sender, EventArgs e)
        {
            try
            {
                var last_category = _settings.DefaultCategory;
                // The stored setting is split into name and id only when
                // `ObjectReferenceUtil.IsReference` accepts it; otherwise the category fields keep
                // their current values.
                if (ObjectReferenceUtil.IsReference(last_category))
                {
                    ObjectReferenceUtil.Split(last_category, out var name, out var id);
                    Category_TextBox.Text = name;
                    Category_TextBox.Tag = id;
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void DocumentId_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter calls `SaveDocument` directly, without consulting `OK_Button.Enabled`.
            if (e.KeyChar == 13) // Enter
            {
                SaveDocument();
            }
            else
            {
                // Marking the key handled drops any character that is neither a digit nor a
                // control key, so Backspace still works. `AllowDigitsOnly` then strips non-digits
                // already in the text, such as pasted "12a3" becoming "123". This runs before the
                // current key is inserted.
                e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
                AllowDigitsOnly(DocumentId_TextBox, true);
            }
        }

        private static void AllowDigitsOnly(TextBox textbox, bool positive_only)
        {
            // With `positive_only` true, the only value passed here, every non-digit character is
            // removed, including a minus sign.
            var pattern = positive_only ? "[^\\d]" : "^[^\\d\\-]|[^\\d]";

            textbox.Text =  System.Text.RegularExpressions.Regex.Replace(textbox.Text, pattern, "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Enter saves from the comments box as well; all other keys are accepted unchanged.
        /// </summary>
        private void Comments_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13) // Enter
            {
                SaveDocument();
            }
        }

        /// <summary>
        /// The picked category's name (`Item1`) goes into the text box and its id (`Item2`) into
        /// `Tag`, where `SaveDocument` and `FormClosing` read it.
        /// </summary>
        private void SelectCategory_Button_Click(object sender, EventArgs e)
        {
            var result = _client.SelectCategory();
            if (result.Cancelled)
            {
                return;
            }
            if (!result.Success && !result.Cancelled)
            {
                MessageBox.Show("Select category error - " + result.ErrorMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Category_TextBox.Text = result.Value.Item1;
            Category_TextBox.Tag = result.Value.Item2;
        }
    }
}
