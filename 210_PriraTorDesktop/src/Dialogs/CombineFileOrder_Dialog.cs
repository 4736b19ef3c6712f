/*
 * Shows a modal prompt that asks how a set of files should be combined: in what order (selected,
 * date or name) and as what (one document, separate documents, or one document with separator
 * pages). ShowCombineFilesPrompt opens the form through the base class's ShowOIDialog and passes
 * SetupForm as a callback, which checks radio buttons to match the incoming options. After an OK
 * result, the two getters read the checked buttons back into a CombineFilesResult. Any other
 * result yields null.
 */
using AppContext = PriraTor.Core.Common.AppContext;
namespace PriraTor.Desktop.Dialogs
{
    using System;
    using System.Windows.Forms;

    using Microsoft.Extensions.Logging;

    using PriraTor.Core.Common;
    using PriraTor.Desktop.UI.WinForms;

    internal class CombineFileOrder_Dialog : FenveTia
    {
        #region Types
        /// <summary>
        /// Input preset. Its two enum values decide which radio buttons start checked.
        /// </summary>
        internal class CombineFilesOptions
        {
            public string DialogCaption { get; set; }
            public PriraTor.Configuration.Models.CombineFileActions CombineFileAction { get; set; }
            public PriraTor.Configuration.Models.CombineFileOrders CombineFileOrder { get; set; }
            public bool AllowSeparateDocuments { get; set; }
        }

        /// <summary>
        /// Returned only when the dialog closes with OK.
        /// </summary>
        internal class CombineFilesResult
        {
            public PriraTor.Configuration.Models.CombineFileActions CombineFileAction { get; set; }
            public PriraTor.Configuration.Models.CombineFileOrders CombineFileOrder { get; set; }
        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.FlowLayoutPanel Button_FlowLayoutPanel;
        /// <summary>
        /// The order buttons share Order_FlowLayoutPanel and the action buttons share
        /// CombineAction_FlowLayoutPanel, so each trio is mutually exclusive on its own.
        /// </summary>
        private System.Windows.Forms.RadioButton SelectedOrder_RadioButton;
        private System.Windows.Forms.RadioButton OrderByDate_RadioButton;
        private System.Windows.Forms.RadioButton OrderByName_RadioButton;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.GroupBox OrderBy_GroupBox;
        private System.Windows.Forms.FlowLayoutPanel Order_FlowLayoutPanel;
        private System.Windows.Forms.GroupBox CombineAs_GroupBox;
        private System.Windows.Forms.FlowLayoutPanel CombineAction_FlowLayoutPanel;
        private System.Windows.Forms.RadioButton SingleDocument_RadioButton;
        private System.Windows.Forms.RadioButton MultipleDocuments_RadioButton;
        private System.Windows.Forms.RadioButton SeparatorPages_RadioButton;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run here, because SetupForm and the getters touch the controls
        /// it creates.
        /// </summary>
        public CombineFileOrder_Dialog(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            this.InitializeComponent();
        }
        #endregion

        #region Methods
        public CombineFilesResult ShowCombineFilesPrompt(CombineFilesOptions options, IWin32Window owner)
        {
            // A null options makes SetupForm throw inside its try block, so the exception is
            // logged and false is returned instead of escaping here.
            DialogResult dialogResult = this.ShowOIDialog(owner, () => this.SetupForm(options), null);
            if (dialogResult != DialogResult.OK)
            {
                // The Cancel button, the Escape key (CancelButton) and closing the window all land
                // here, so callers must check for null.
                return null;
            }
            
            CombineFilesResult combineFilesResult = new CombineFilesResult
            {
                CombineFileOrder = GetSelectedCombineFileOrder(),
                CombineFileAction = GetSelectedCombineFileAction()
            };

            return combineFilesResult;
        }

        private bool SetupForm(CombineFilesOptions options)
        {
            try
            {
                // A null or empty caption falls back to the application name.
                this.Text = string.IsNullOrEmpty(options.DialogCaption) ? 
                    ApplicationInstance.ApplicationInfo.ApplicationName : 
                    options.DialogCaption;

                // Hiding the group does not clear its checked button, so the result still carries
                // the preset action when separate documents are not allowed.
                this.CombineAs_GroupBox.Visible = options.AllowSeparateDocuments;

                // There is no default case. An unlisted value leaves every action button
                // unchecked, and GetSelectedCombineFileAction then reports MultipleDocument.
                switch (options.CombineFileAction)
                {
                    case PriraTor.Configuration.Models.CombineFileActions.SingleDocument:
                        this.SingleDocument_RadioButton.Checked = true;
                        break;
                    case PriraTor.Configuration.Models.CombineFileActions.MultipleDocument:
                        this.MultipleDocuments_RadioButton.Checked = true;
                        break;
                    case PriraTor.Configuration.Models.CombineFileActions.SeparatorPages:
                        this.SeparatorPages_RadioButton.Checked = true;
                        break;
                }

                // Likewise, an unlisted order value leaves nothing checked, and the getter reports
                // Current.
                switch (options.CombineFileOrder)
                {
                    case PriraTor.Configuration.Models.CombineFileOrders.Current:
                        this.SelectedOrder_RadioButton.Checked = true;
                        break;
                    case PriraTor.Configuration.Models.CombineFileOrders.Date:
                        this.OrderByDate_RadioButton.Checked = true;
                        break;
                    case PriraTor.Configuration.Models.CombineFileOrders.Name:
                        this.OrderByName_RadioButton.Checked = true;
                        break;
                }
                
                return true;
            }
            catch (Exception ex)
            {
                // The full exception text is used as the log message. The false return hands the
                // failure back to ShowOIDialog.
                this._logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// MultipleDocument is both its own button's value and the fallback when no action button
        /// is checked.
        /// </summary>
        private PriraTor.Configuration.Models.CombineFileActions GetSelectedCombineFileAction()
        {
            if (this.SingleDocument_RadioButton.Checked)
            {
                return PriraTor.Configuration.Models.CombineFileActions.SingleDocument;
            }
            else if (this.SeparatorPages_RadioButton.Checked)
            {
                return PriraTor.Configuration.Models.CombineFileActions.SeparatorPages;
            }

            return PriraTor.Configuration.Models.CombineFileActions.MultipleDocument;
        }

        /// <summary>
        /// Current covers the Selected button and the case where no order button is checked.
        /// </summary>
        private PriraTor.Configuration.Models.CombineFileOrders GetSelectedCombineFileOrder()
        {
            if (this.OrderByDate_RadioButton.Checked)
            {
                return PriraTor.Configuration.Models.CombineFileOrders.Date;
            }
            else if (this.OrderByName_RadioButton.Checked)
            {
                return PriraTor.Configuration.Models.CombineFileOrders.Name;
            }

            return PriraTor.Configuration.Models.CombineFileOrders.Current;
        }
        #endregion

        #region Designer
        /// <summary>
        /// The components container owns Main_ToolTip, which was created with it, so disposing the
        /// container releases the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three auto-sized rows: the order group, the combine group, and the button row,
        /// which takes the remaining space and is anchored bottom-right. The OK button is labelled
        /// Combine and is the AcceptButton, so Enter returns OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CombineFileOrder_Dialog));
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Button_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OrderBy_GroupBox = new System.Windows.Forms.GroupBox();
            this.Order_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SelectedOrder_RadioButton = new System.Windows.Forms.RadioButton();
            this.OrderByDate_RadioButton = new System.Windows.Forms.RadioButton();
            this.OrderByName_RadioButton = new System.Windows.Forms.RadioButton();
            this.CombineAs_GroupBox = new System.Windows.Forms.GroupBox();
            this.CombineAction_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SingleDocument_RadioButton = new System.Windows.Forms.RadioButton();
            this.MultipleDocuments_RadioButton = new System.Windows.Forms.RadioButton();
            this.SeparatorPages_RadioButton = new System.Windows.Forms.RadioButton();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Main_TableLayoutPanel.SuspendLayout();
            this.Button_FlowLayoutPanel.SuspendLayout();
            this.OrderBy_GroupBox.SuspendLayout();
            this.Order_FlowLayoutPanel.SuspendLayout();
            this.CombineAs_GroupBox.SuspendLayout();
            this.CombineAction_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.Controls.Add(this.Button_FlowLayoutPanel, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.OrderBy_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.CombineAs_GroupBox, 0, 1);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(294, 261);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Button_FlowLayoutPanel
            // 
            this.Button_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Button_FlowLayoutPanel.AutoSize = true;
            this.Button_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Button_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Button_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Button_FlowLayoutPanel.Location = new System.Drawing.Point(80, 213);
            this.Button_FlowLayoutPanel.Name = "Button_FlowLayoutPanel";
            this.Button_FlowLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            this.Button_FlowLayoutPanel.Size = new System.Drawing.Size(208, 42);
            this.Button_FlowLayoutPanel.TabIndex = 2;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_Button.Location = new System.Drawing.Point(6, 6);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 0;
            this.OK_Button.Text = "Combine";
            this.OK_Button.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(107, 6);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 1;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OrderBy_GroupBox
            // 
            this.OrderBy_GroupBox.AutoSize = true;
            this.OrderBy_GroupBox.Controls.Add(this.Order_FlowLayoutPanel);
            this.OrderBy_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OrderBy_GroupBox.Location = new System.Drawing.Point(6, 6);
            this.OrderBy_GroupBox.Name = "OrderBy_GroupBox";
            this.OrderBy_GroupBox.Size = new System.Drawing.Size(282, 51);
            this.OrderBy_GroupBox.TabIndex = 0;
            this.OrderBy_GroupBox.TabStop = false;
            this.OrderBy_GroupBox.Text = "Order By";
            // 
            // Order_FlowLayoutPanel
            // 
            this.Order_FlowLayoutPanel.AutoSize = true;
            this.Order_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Order_FlowLayoutPanel.Controls.Add(this.SelectedOrder_RadioButton);
            this.Order_FlowLayoutPanel.Controls.Add(this.OrderByDate_RadioButton);
            this.Order_FlowLayoutPanel.Controls.Add(this.OrderByName_RadioButton);
            this.Order_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Order_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.Order_FlowLayoutPanel.Name = "Order_FlowLayoutPanel";
            this.Order_FlowLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
            this.Order_FlowLayoutPanel.Size = new System.Drawing.Size(276, 31);
            this.Order_FlowLayoutPanel.TabIndex = 0;
            this.Order_FlowLayoutPanel.WrapContents = false;
            // 
            // SelectedOrder_RadioButton
            // 
            this.SelectedOrder_RadioButton.AutoSize = true;
            this.SelectedOrder_RadioButton.Location = new System.Drawing.Point(6, 6);
            this.SelectedOrder_RadioButton.Name = "SelectedOrder_RadioButton";
            this.SelectedOrder_RadioButton.Size = new System.Drawing.Size(73, 19);
            this.SelectedOrder_RadioButton.TabIndex = 0;
            this.SelectedOrder_RadioButton.TabStop = true;
            this.SelectedOrder_RadioButton.Text = "&Selected";
            this.SelectedOrder_RadioButton.UseVisualStyleBackColor = true;
            // 
            // OrderByDate_RadioButton
            // 
            this.OrderByDate_RadioButton.AutoSize = true;
            this.OrderByDate_RadioButton.Location = new System.Drawing.Point(85, 6);
            this.OrderByDate_RadioButton.Name = "OrderByDate_RadioButton";
            this.OrderByDate_RadioButton.Size = new System.Drawing.Size(51, 19);
            this.OrderByDate_RadioButton.TabIndex = 1;
            this.OrderByDate_RadioButton.TabStop = true;
            this.OrderByDate_RadioButton.Text = "&Date";
            this.OrderByDate_RadioButton.UseVisualStyleBackColor = true;
            // 
            // OrderByName_RadioButton
            // 
            this.OrderByName_RadioButton.AutoSize = true;
            this.Order_FlowLayoutPanel.SetFlowBreak(this.OrderByName_RadioButton, true);
            this.OrderByName_RadioButton.Location = new System.Drawing.Point(142, 6);
            this.OrderByName_RadioButton.Name = "OrderByName_RadioButton";
            this.OrderByName_RadioButton.Size = new System.Drawing.Size(59, 19);
            this.OrderByName_RadioButton.TabIndex = 2;
            this.OrderByName_RadioButton.TabStop = true;
            this.OrderByName_RadioButton.Text = "&Name";
            this.OrderByName_RadioButton.UseVisualStyleBackColor = true;
            // 
            // CombineAs_GroupBox
            // 
            this.CombineAs_GroupBox.AutoSize = true;
            this.CombineAs_GroupBox.Controls.Add(this.CombineAction_FlowLayoutPanel);
            this.CombineAs_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CombineAs_GroupBox.Location = new System.Drawing.Point(6, 63);
            this.CombineAs_GroupBox.Name = "CombineAs_GroupBox";
            this.CombineAs_GroupBox.Size = new System.Drawing.Size(282, 95);
            this.CombineAs_GroupBox.TabIndex = 2;
            this.CombineAs_GroupBox.TabStop = false;
            this.CombineAs_GroupBox.Text = "Combine As";
            // 
            // CombineAction_FlowLayoutPanel
            // 
            this.CombineAction_FlowLayoutPanel.AutoSize = true;
            this.CombineAction_FlowLayoutPanel.Controls.Add(this.SingleDocument_RadioButton);
            this.CombineAction_FlowLayoutPanel.Controls.Add(this.MultipleDocuments_RadioButton);
            this.CombineAction_FlowLayoutPanel.Controls.Add(this.SeparatorPages_RadioButton);
            this.CombineAction_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CombineAction_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.CombineAction_FlowLayoutPanel.Location = new System.Drawing.Point(3, 17);
            this.CombineAction_FlowLayoutPanel.Name = "CombineAction_FlowLayoutPanel";
            this.CombineAction_FlowLayoutPanel.Size = new System.Drawing.Size(276, 75);
            this.CombineAction_FlowLayoutPanel.TabIndex = 0;
            // 
            // SingleDocument_RadioButton
            // 
            this.SingleDocument_RadioButton.AutoSize = true;
            this.SingleDocument_RadioButton.Location = new System.Drawing.Point(3, 3);
            this.SingleDocument_RadioButton.Name = "SingleDocument_RadioButton";
            this.SingleDocument_RadioButton.Size = new System.Drawing.Size(120, 19);
            this.SingleDocument_RadioButton.TabIndex = 0;
            this.SingleDocument_RadioButton.TabStop = true;
            this.SingleDocument_RadioButton.Text = "Single Document";
            this.Main_ToolTip.SetToolTip(this.SingleDocument_RadioButton, "Combine all the selected files into a single document");
            this.SingleDocument_RadioButton.UseVisualStyleBackColor = true;
            // 
            // MultipleDocuments_RadioButton
            // 
            this.MultipleDocuments_RadioButton.AutoSize = true;
            this.MultipleDocuments_RadioButton.Location = new System.Drawing.Point(3, 28);
            this.MultipleDocuments_RadioButton.Name = "MultipleDocuments_RadioButton";
            this.MultipleDocuments_RadioButton.Size = new System.Drawing.Size(135, 19);
            this.MultipleDocuments_RadioButton.TabIndex = 1;
            this.MultipleDocuments_RadioButton.TabStop = true;
            this.MultipleDocuments_RadioButton.Text = "Multiple Documents";
            this.Main_ToolTip.SetToolTip(this.MultipleDocuments_RadioButton, "Import all the selected files as separate documents");
            this.MultipleDocuments_RadioButton.UseVisualStyleBackColor = true;
            // 
            // SeparatorPages_RadioButton
            // 
            this.SeparatorPages_RadioButton.AutoSize = true;
            this.SeparatorPages_RadioButton.Location = new System.Drawing.Point(3, 53);
            this.SeparatorPages_RadioButton.Name = "SeparatorPages_RadioButton";
            this.SeparatorPages_RadioButton.Size = new System.Drawing.Size(202, 19);
            this.SeparatorPages_RadioButton.TabIndex = 2;
            this.SeparatorPages_RadioButton.TabStop = true;
            this.SeparatorPages_RadioButton.Text = "Document with Separator Pages";
            this.Main_ToolTip.SetToolTip(this.SeparatorPages_RadioButton, "Combine all the selected files whilst inserting separator pages (which can be used to separate documents at a later stage)");
            this.SeparatorPages_RadioButton.UseVisualStyleBackColor = true;
            // 
            // CombineFileOrder_Dialog
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new System.Drawing.Size(294, 261);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "CombineFileOrder_Dialog";
            this.Text = "PriraTor";
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Button_FlowLayoutPanel.ResumeLayout(false);
            this.Button_FlowLayoutPanel.PerformLayout();
            this.OrderBy_GroupBox.ResumeLayout(false);
            this.OrderBy_GroupBox.PerformLayout();
            this.Order_FlowLayoutPanel.ResumeLayout(false);
            this.Order_FlowLayoutPanel.PerformLayout();
            this.CombineAs_GroupBox.ResumeLayout(false);
            this.CombineAs_GroupBox.PerformLayout();
            this.CombineAction_FlowLayoutPanel.ResumeLayout(false);
            this.CombineAction_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
