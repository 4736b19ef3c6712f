/*
 * Modal dialog that asks where an imported document comes from (file system or EDRMS) and how its
 * pages join the batch: append, insert before a page, or replace an inclusive range. ShowDialog
 * copies the caller's parameters into fields and gives ShowOIDialog SetupForm as its setup
 * callback, which fills the controls. Import_Button_Click turns the checked option and spin boxes
 * back into those fields and the job's image source. Only an OK result returns them; any other
 * result returns UserCancelled. _isLoading keeps the range handlers quiet while SetupForm sets
 * values.
 */
using System;
using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.UI.WinForms
{
    internal partial class Import_Form : FenveTia
    {
        /// <summary>
        /// True only while SetupForm fills the controls; the ValueChanged handlers return early
        /// while it is set.
        /// </summary>
        private bool _isLoading = false;
        /// <summary>
        /// The caller's page on entry; after Import it is the first page to insert before or
        /// replace from, and 0 for append or no-op.
        /// </summary>
        private int _startingPage = 0;
        /// <summary>
        /// Inclusive count of pages to replace; 0 unless Replace was chosen.
        /// </summary>
        private int _pagesToReplace = 0;
        private bool _importFromEdrms = false;
        private global::PriraTor.Documents.BatchPageActions _batchPageAction;
        /// <summary>
        /// Job configuration from the caller; Import writes the chosen image source into it.
        /// </summary>
        private PriraTor.Configuration.Models.JobConfiguration _job;

        public Import_Form(Core.Common.AppContext app_context, Microsoft.Extensions.Logging.ILogger logger)
            : base(app_context, logger)
        {
            this.InitializeComponent();
        }

        private bool IsBatchLoaded { get; set; }
        private int BatchPageCount { get; set; }

        /// <summary>
        /// Show modal form with given <see cref="ImportFormParams"/>
        /// </summary>
        internal ImportFormResult ShowDialog(ImportFormParams form_params)
        {
            _startingPage = form_params.StartingPageNumber;
            _job = form_params.JobConfiguration;
            BatchPageCount = form_params.BatchPageCount;
            // A batch with no pages counts as not loaded, which disables insert and replace in
            // SetupForm.
            IsBatchLoaded = BatchPageCount > 0;
            bool SetupFormWithAction()
            {
                return SetupForm(form_params.ImportPageAction);
            }
            // Only the Import button sets OK, so closing the dialog any other way reports
            // UserCancelled and no page options.
            DialogResult result = ShowOIDialog(form_params.Owner, SetupFormWithAction, null);
            if (result == DialogResult.OK)
            {
                return new ImportFormResult
                {
                    ImportFromEdrms = _importFromEdrms,
                    PageActionOptions = new()
                    {
                        BatchPageAction = _batchPageAction,
                        FirstPageNumber = _startingPage,
                        ReplacePageCount = _pagesToReplace
                    }
                };
            }

            return new ImportFormResult
            {
                UserCancelled = true
            };
        }

        private bool SetupForm(PriraTor.Documents.BatchPageActions batch_page_action)
        {
            this._isLoading = true;

            try
            {
                this.Text = PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName + " - Import Document";
                if (_job.ImportFromEdrms)
                {
                    // With EDRMS import allowed, the job's last source picks the initial button:
                    // Filesystem checks the file system, and any other source checks EDRMS.
                    FileSystem_RadioButton.Checked = (_job.ImportImageFromSource == PriraTor.Configuration.Models.JobConfiguration.ImageSourceEnum.Filesystem);
                    EDRMS_RadioButton.Enabled = true;
                    EDRMS_RadioButton.Checked = !FileSystem_RadioButton.Checked;
                }
                else
                {
                    FileSystem_RadioButton.Checked = true;
                    EDRMS_RadioButton.Enabled = false;
                }

                AppendPages_RadioButton.Enabled = true;
                // Insert and replace need existing pages, so they are enabled only for a loaded
                // batch, while append always is.
                InsertPages_RadioButton.Enabled = IsBatchLoaded;
                ReplacePages_RadioButton.Enabled = IsBatchLoaded;

                if (IsBatchLoaded)
                {
                    //start at last selected page
                    InsertBefore_NumericUpDown.Maximum = BatchPageCount;
                    // Maximum is set before Value because NumericUpDown throws
                    // ArgumentOutOfRangeException for a value outside Minimum..Maximum. A starting
                    // page outside that range ends in the catch, and SetupForm returns false.
                    InsertBefore_NumericUpDown.Value = (decimal)_startingPage;
                    ReplaceFrom_NumericUpDown.Maximum = BatchPageCount;
                    ReplaceFrom_NumericUpDown.Value = (decimal)_startingPage;
                    ReplaceTo_NumericUpDown.Maximum = BatchPageCount;
                    ReplaceTo_NumericUpDown.Value = (decimal)_startingPage;
                }
                else
                {
                    // With no batch, Minimum is lowered to 0 before Value is set to 0 so that each
                    // assignment stays in range.
                    InsertBefore_NumericUpDown.Minimum = (decimal)0;
                    InsertBefore_NumericUpDown.Value = (decimal)0;
                    ReplaceFrom_NumericUpDown.Minimum = (decimal)0;
                    ReplaceFrom_NumericUpDown.Value = (decimal)0;
                    ReplaceTo_NumericUpDown.Minimum = (decimal)0;
                    ReplaceTo_NumericUpDown.Value = (decimal)0;
                }

                // Called directly because _isLoading suppresses the ValueChanged handlers. It
                // fills the page count label and raises ReplaceTo to ReplaceFrom when needed.
                OnReplacePageRangeChanged();
                // Append and NoOp both check Append; a value not listed leaves the buttons as they
                // are.
                switch (batch_page_action)
                {
                    case global::PriraTor.Documents.BatchPageActions.Insert:
                        InsertPages_RadioButton.Checked = true;
                        break;
                    case global::PriraTor.Documents.BatchPageActions.Replace:
                        ReplacePages_RadioButton.Checked = true;
                        break;
                    case global::PriraTor.Documents.BatchPageActions.Append:
                    case global::PriraTor.Documents.BatchPageActions.NoOp:
                        AppendPages_RadioButton.Checked = true;
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and returned as false to the dialog helper; the finally
                // still clears _isLoading.
                this._logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                this._isLoading = false;
            }
        }

        private void Import_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (InsertPages_RadioButton.Checked)
                {
                    _batchPageAction = global::PriraTor.Documents.BatchPageActions.Insert;
                    _startingPage = Convert.ToInt32(InsertBefore_NumericUpDown.Value);
                    _pagesToReplace = 0;
                }
                else if (ReplacePages_RadioButton.Checked)
                {
                    // E.g. From 3 and To 5 give _startingPage 3 and _pagesToReplace 5 - 3 + 1 = 3.
                    int replace_from = Convert.ToInt32(ReplaceFrom_NumericUpDown.Value);
                    int replace_to = Convert.ToInt32(ReplaceTo_NumericUpDown.Value);
                    _batchPageAction = global::PriraTor.Documents.BatchPageActions.Replace;
                    _startingPage = replace_from;
                    _pagesToReplace = replace_to - replace_from + 1;
                }
                else if (IsBatchLoaded)
                {
                    // Append is reported only when the batch already has pages; with none, the
                    // result is NoOp with both numbers 0.
                    _batchPageAction = global::PriraTor.Documents.BatchPageActions.Append;
                    _startingPage = 0;
                    _pagesToReplace = 0;
                }
                else
                {
                    _batchPageAction = global::PriraTor.Documents.BatchPageActions.NoOp;
                    _startingPage = 0;
                    _pagesToReplace = 0;
                }

                // The chosen source goes back into _job, where SetupForm reads it on the next
                // showing when EDRMS import is allowed.
                _job.ImportImageFromSource = EDRMS_RadioButton.Checked ? PriraTor.Configuration.Models.JobConfiguration.ImageSourceEnum.Edrms :
                    PriraTor.Configuration.Models.JobConfiguration.ImageSourceEnum.Filesystem;
                _importFromEdrms = EDRMS_RadioButton.Checked;
                // Setting DialogResult before Close is what lets ShowDialog return the page
                // options.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // On an error the dialog stays open with no result; fields assigned before the
                // failure keep their new values.
                this._logger.LogError("{ex}", ex);
            }
        }

        private void DocumentAction_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only the inputs of the checked action are enabled, and the page count label shows
            // only for Replace.
            InsertBefore_NumericUpDown.Enabled = InsertPages_RadioButton.Checked;
            InsertBefore_Label.Enabled = InsertPages_RadioButton.Checked;

            ReplaceFrom_NumericUpDown.Enabled = ReplacePages_RadioButton.Checked;
            ReplaceFrom_Label.Enabled = ReplacePages_RadioButton.Checked;
            ReplaceTo_NumericUpDown.Enabled = ReplacePages_RadioButton.Checked;
            ReplaceTo_Label.Enabled = ReplacePages_RadioButton.Checked;
            ReplacePageCount_Label.Visible = ReplacePages_RadioButton.Checked;
        }

        private void ReplaceFrom_NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;
            OnReplacePageRangeChanged();
        }

        private void ReplaceTo_NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;
            OnReplacePageRangeChanged();
        }

        /// <summary>
        /// Keeps To at or above From and shows the inclusive count. E.g. From 4, To 2 raises To to
        /// 4 and shows "(1 page)"; From 2, To 4 shows "(3 pages)". Raising To fires its
        /// ValueChanged, which calls this again and finds the range already in order.
        /// </summary>
        private void OnReplacePageRangeChanged()
        {
            int pageCount;
            int replace_from = Convert.ToInt32(ReplaceFrom_NumericUpDown.Value);
            int replace_to = Convert.ToInt32(ReplaceTo_NumericUpDown.Value);
            if (replace_from > replace_to)
            {
                //guard against user input AND ensure that pages can not be replaced from below
                //the the start page
                ReplaceTo_NumericUpDown.Value = replace_from;
                replace_to = replace_from;
            }

            //inclusive count
            pageCount = (replace_to - replace_from) + 1;

            ReplacePageCount_Label.Text = $"({pageCount} page{((pageCount > 1) ? "s" : string.Empty)})";
        }
    }
}
