using PriraTor.Desktop.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal class FieldMarkup_Dialog : PriraTor.Desktop.UI.WinForms.FenveTia
    {
        #region  Properties and Methods

        private KfiFieldConfiguration _currentField;
        public FieldMarkup_Dialog(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }
        public DialogResult ShowDialog(IWin32Window owner, KfiFieldConfiguration current_field)
        {
            _currentField = current_field;
            return ShowOIDialog(owner, SetupForm, null);
        }
        #endregion

        #region   Event Handlers

        private void FontBrowse_Click(object sender, EventArgs e)
        {
            using (var fontDialog = new FontDialog())
            {
                System.Drawing.FontStyle font_style = FontStyle.Regular;
                switch (FontStyle_TextBox.Text)
                {
                    case "Bold Italic":
                        font_style = FontStyle.Bold;
                        font_style |= FontStyle.Italic;
                        break;
                    case "Bold":
                        font_style = FontStyle.Bold;
                        break;
                    case "Italic":
                        font_style = FontStyle.Italic;
                        break;
                    default:
                        font_style = FontStyle.Regular;
                        break;
                }
                fontDialog.Font = new Font(FontName_TextBox.Text, float.TryParse(FontSize_TextBox.Text, out float font_size) ? font_size : 12, font_style);
                DialogResult result = fontDialog.ShowDialog();
                if (!result.Equals(DialogResult.Cancel))
                {
                    FontName_TextBox.Text = fontDialog.Font.Name;
                    FontSize_TextBox.Text = fontDialog.Font.Size.ToString();
                    font_style = fontDialog.Font.Style;
                    _logger.LogInformation(font_style.ToString());
                    if (fontDialog.Font.Bold & fontDialog.Font.Italic)
                        FontStyle_TextBox.Text = "Bold Italic";
                    else if (fontDialog.Font.Bold)
                        FontStyle_TextBox.Text = "Bold";
                    else if (fontDialog.Font.Italic)
                        FontStyle_TextBox.Text = "Italic";
                    else
                        FontStyle_TextBox.Text = "Regular";
                }
            }
        }
        private void FontSize_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            PriraTor.Desktop.Common.FormUtil.AllowDecimalsOnly(sender, e, (sender as TextBox)?.Text ?? string.Empty, true);
        }
        private void FontSize_TextBox_Leave(object sender, EventArgs e)
        {
            if (float.TryParse(FontSize_TextBox.Text, out float font_size) && font_size < 8)
            {
                LoggingNotification.LogWarningAndShowUser("Font size entered must be greater than 8.", "Invalid font size");
                FontSize_TextBox.Focus();
            }
        }
        private void Page_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            PriraTor.Desktop.Common.FormUtil.AllowDigitsOnly(sender, e, false);
        }
        private bool SetupForm()
        {
            this.Text = "PriraTor - Markup Settings for Field " + (_currentField.Index + 1) + " (" + _currentField.Name + ")";

            PriraTor.Desktop.Common.FormUtil.FillComboBox(Colour_ComboBox, new string[] { "Default", "Cyan", "Black", "Blue", "Green", "Magenta", "Red", "White", "Yellow" }, true, false);
            PriraTor.Desktop.Common.FormUtil.FillComboBox(HorizontalJustification_ComboBox, new string[] { "Left", "Center", "Right" }, true, false);
            PriraTor.Desktop.Common.FormUtil.FillComboBox(VerticalJustification_ComboBox, new string[] { "Top", "Middle", "Bottom" }, true, false);

            string[] font_settings = _currentField.MarkupFontSettings.Split(';');
            FontName_TextBox.Text = font_settings[0];
            FontSize_TextBox.Text = font_settings[1];
            FontStyle_TextBox.Text = font_settings[2];

            if (Colour_ComboBox.Items.Contains(_currentField.MarkupColour))
                Colour_ComboBox.Text = _currentField.MarkupColour;
            else
                Colour_ComboBox.SelectedIndex = 0;

            Page_TextBox.Text = _currentField.MarkupPage.ToString();

            HorizontalJustification_ComboBox.SelectedIndex = (int)_currentField.MarkupJustification & 3;
            VerticalJustification_ComboBox.SelectedIndex = ((int)_currentField.MarkupJustification & 12) / 4;

            return true;
        }
        private bool SaveSettings()
        {
            bool validate_successful = true;

            PriraTor.Desktop.Common.FormUtil.SetTextBoxIfBlank(FontSize_TextBox, "12");

            if (string.IsNullOrEmpty(FontName_TextBox.Text) | string.IsNullOrEmpty(FontSize_TextBox.Text) | string.IsNullOrEmpty(FontStyle_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("The Markup Font settings are invalid. Please correct this problem.", "Invalid Font Settings");
                validate_successful = false;
            }
            if (!int.TryParse(Page_TextBox.Text, out int markup_page))
            {
                LoggingNotification.LogWarningAndShowUser("The Markup Page is invalid. Please correct this problem.", "Invalid Page");
                validate_successful = false;
            }
            if (validate_successful)
            {
                _currentField.MarkupFontSettings = FontName_TextBox.Text + ";" + FontSize_TextBox.Text + ";" + FontStyle_TextBox.Text;
                _currentField.MarkupColour = Colour_ComboBox.Text;
                _currentField.MarkupPage = markup_page;

                var j = HorizontalJustification_ComboBox.SelectedIndex | (VerticalJustification_ComboBox.SelectedIndex * 4);
                _currentField.MarkupJustification = (JustificationPositions)j;
            }

            return validate_successful;
        }
        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (SaveSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components is not null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.GroupBox Markup_Frame;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel MarkupSettings_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Font_FlowLayoutPanel;
        private System.Windows.Forms.Label Font_Label;
        private System.Windows.Forms.FlowLayoutPanel Colour_FlowLayoutPanel;
        private System.Windows.Forms.Label Colour_Label;
        private System.Windows.Forms.ComboBox Colour_ComboBox;
        private System.Windows.Forms.FlowLayoutPanel Page_FlowLayoutPanel;
        private System.Windows.Forms.Label Page_Label;
        private System.Windows.Forms.TextBox Page_TextBox;
        private System.Windows.Forms.FlowLayoutPanel HorizontalResolution_FlowLayoutPanel;
        private System.Windows.Forms.Label HorizontalJustification_Label;
        private System.Windows.Forms.ComboBox HorizontalJustification_ComboBox;
        private System.Windows.Forms.TextBox FontName_TextBox;
        private System.Windows.Forms.Button FontBrowse_Button;
        private System.Windows.Forms.TextBox FontSize_TextBox;
        private System.Windows.Forms.TextBox FontStyle_TextBox;
        private System.Windows.Forms.FlowLayoutPanel VerticalJustification_FlowLayoutPanel;
        private System.Windows.Forms.Label VerticalJustification_Label;
        private System.Windows.Forms.ComboBox VerticalJustification_ComboBox;
        private System.Windows.Forms.ToolTip Form_ToolTips;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Markup_Frame = new GroupBox();
            MarkupSettings_TableLayoutPanel = new TableLayoutPanel();
            VerticalJustification_FlowLayoutPanel = new FlowLayoutPanel();
            VerticalJustification_Label = new Label();
            VerticalJustification_ComboBox = new ComboBox();
            Font_FlowLayoutPanel = new FlowLayoutPanel();
            Font_Label = new Label();
            FontName_TextBox = new TextBox();
            FontBrowse_Button = new Button();
            FontSize_TextBox = new TextBox();
            FontStyle_TextBox = new TextBox();
            Colour_FlowLayoutPanel = new FlowLayoutPanel();
            Colour_Label = new Label();
            Colour_ComboBox = new ComboBox();
            Page_FlowLayoutPanel = new FlowLayoutPanel();
            Page_Label = new Label();
            Page_TextBox = new TextBox();
            HorizontalResolution_FlowLayoutPanel = new FlowLayoutPanel();
            HorizontalJustification_Label = new Label();
            HorizontalJustification_ComboBox = new ComboBox();
            Cancel_Button = new Button();
            OK_Button = new Button();
            Main_TableLayoutPanel = new TableLayoutPanel();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Form_ToolTips = new ToolTip(components);
            Markup_Frame.SuspendLayout();
            MarkupSettings_TableLayoutPanel.SuspendLayout();
            VerticalJustification_FlowLayoutPanel.SuspendLayout();
            Font_FlowLayoutPanel.SuspendLayout();
            Colour_FlowLayoutPanel.SuspendLayout();
            Page_FlowLayoutPanel.SuspendLayout();
            HorizontalResolution_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Markup_Frame
            // 
            Markup_Frame.AutoSize = true;
            Markup_Frame.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Markup_Frame.Controls.Add(MarkupSettings_TableLayoutPanel);
            Markup_Frame.Dock = DockStyle.Fill;
            Markup_Frame.Location = new Point(4, 4);
            Markup_Frame.Margin = new Padding(4);
            Markup_Frame.Name = "Markup_Frame";
            Markup_Frame.Padding = new Padding(4);
            Markup_Frame.Size = new Size(514, 204);
            Markup_Frame.TabIndex = 0;
            Markup_Frame.TabStop = false;
            Markup_Frame.Text = "Markup Settings";
            // 
            // MarkupSettings_TableLayoutPanel
            // 
            MarkupSettings_TableLayoutPanel.AutoSize = true;
            MarkupSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MarkupSettings_TableLayoutPanel.ColumnCount = 1;
            MarkupSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            MarkupSettings_TableLayoutPanel.Controls.Add(VerticalJustification_FlowLayoutPanel, 0, 4);
            MarkupSettings_TableLayoutPanel.Controls.Add(Font_FlowLayoutPanel, 0, 0);
            MarkupSettings_TableLayoutPanel.Controls.Add(Colour_FlowLayoutPanel, 0, 1);
            MarkupSettings_TableLayoutPanel.Controls.Add(Page_FlowLayoutPanel, 0, 2);
            MarkupSettings_TableLayoutPanel.Controls.Add(HorizontalResolution_FlowLayoutPanel, 0, 3);
            MarkupSettings_TableLayoutPanel.Dock = DockStyle.Fill;
            MarkupSettings_TableLayoutPanel.Location = new Point(4, 18);
            MarkupSettings_TableLayoutPanel.Margin = new Padding(0);
            MarkupSettings_TableLayoutPanel.Name = "MarkupSettings_TableLayoutPanel";
            MarkupSettings_TableLayoutPanel.RowCount = 5;
            MarkupSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MarkupSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MarkupSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MarkupSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MarkupSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            MarkupSettings_TableLayoutPanel.Size = new Size(506, 182);
            MarkupSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // VerticalJustification_FlowLayoutPanel
            // 
            VerticalJustification_FlowLayoutPanel.AutoSize = true;
            VerticalJustification_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            VerticalJustification_FlowLayoutPanel.Controls.Add(VerticalJustification_Label);
            VerticalJustification_FlowLayoutPanel.Controls.Add(VerticalJustification_ComboBox);
            VerticalJustification_FlowLayoutPanel.Dock = DockStyle.Fill;
            VerticalJustification_FlowLayoutPanel.Location = new Point(0, 144);
            VerticalJustification_FlowLayoutPanel.Margin = new Padding(0);
            VerticalJustification_FlowLayoutPanel.MinimumSize = new Size(0, 36);
            VerticalJustification_FlowLayoutPanel.Name = "VerticalJustification_FlowLayoutPanel";
            VerticalJustification_FlowLayoutPanel.Size = new Size(506, 38);
            VerticalJustification_FlowLayoutPanel.TabIndex = 5;
            VerticalJustification_FlowLayoutPanel.WrapContents = false;
            // 
            // VerticalJustification_Label
            // 
            VerticalJustification_Label.Anchor = AnchorStyles.Left;
            VerticalJustification_Label.AutoSize = true;
            VerticalJustification_Label.Location = new Point(3, 8);
            VerticalJustification_Label.Margin = new Padding(3);
            VerticalJustification_Label.Name = "VerticalJustification_Label";
            VerticalJustification_Label.Size = new Size(117, 15);
            VerticalJustification_Label.TabIndex = 0;
            VerticalJustification_Label.Text = "Vertical Justification:";
            // 
            // VerticalJustification_ComboBox
            // 
            VerticalJustification_ComboBox.Anchor = AnchorStyles.Left;
            VerticalJustification_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            VerticalJustification_ComboBox.FormattingEnabled = true;
            VerticalJustification_ComboBox.Location = new Point(127, 4);
            VerticalJustification_ComboBox.Margin = new Padding(4);
            VerticalJustification_ComboBox.Name = "VerticalJustification_ComboBox";
            VerticalJustification_ComboBox.Size = new Size(107, 23);
            VerticalJustification_ComboBox.TabIndex = 1;
            Form_ToolTips.SetToolTip(VerticalJustification_ComboBox, "The vertical alignment of the text markup in relation to the field's zone");
            // 
            // Font_FlowLayoutPanel
            // 
            Font_FlowLayoutPanel.AutoSize = true;
            Font_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Font_FlowLayoutPanel.Controls.Add(Font_Label);
            Font_FlowLayoutPanel.Controls.Add(FontName_TextBox);
            Font_FlowLayoutPanel.Controls.Add(FontBrowse_Button);
            Font_FlowLayoutPanel.Controls.Add(FontSize_TextBox);
            Font_FlowLayoutPanel.Controls.Add(FontStyle_TextBox);
            Font_FlowLayoutPanel.Dock = DockStyle.Fill;
            Font_FlowLayoutPanel.Location = new Point(0, 0);
            Font_FlowLayoutPanel.Margin = new Padding(0);
            Font_FlowLayoutPanel.MinimumSize = new Size(0, 36);
            Font_FlowLayoutPanel.Name = "Font_FlowLayoutPanel";
            Font_FlowLayoutPanel.Size = new Size(506, 36);
            Font_FlowLayoutPanel.TabIndex = 1;
            Font_FlowLayoutPanel.WrapContents = false;
            // 
            // Font_Label
            // 
            Font_Label.Anchor = AnchorStyles.Left;
            Font_Label.AutoSize = true;
            Font_Label.Location = new Point(3, 9);
            Font_Label.Margin = new Padding(3);
            Font_Label.Name = "Font_Label";
            Font_Label.Size = new Size(34, 15);
            Font_Label.TabIndex = 0;
            Font_Label.Text = "Font:";
            // 
            // FontName_TextBox
            // 
            FontName_TextBox.Anchor = AnchorStyles.Left;
            FontName_TextBox.Location = new Point(44, 6);
            FontName_TextBox.Margin = new Padding(4);
            FontName_TextBox.Name = "FontName_TextBox";
            FontName_TextBox.ReadOnly = true;
            FontName_TextBox.Size = new Size(218, 21);
            FontName_TextBox.TabIndex = 1;
            // 
            // FontBrowse_Button
            // 
            FontBrowse_Button.Anchor = AnchorStyles.Left;
            FontBrowse_Button.Location = new Point(266, 4);
            FontBrowse_Button.Margin = new Padding(0, 4, 4, 4);
            FontBrowse_Button.Name = "FontBrowse_Button";
            FontBrowse_Button.Size = new Size(30, 25);
            FontBrowse_Button.TabIndex = 5;
            FontBrowse_Button.Text = "...";
            Form_ToolTips.SetToolTip(FontBrowse_Button, "Select from the list of available fonts");
            FontBrowse_Button.UseVisualStyleBackColor = true;
            FontBrowse_Button.Click += FontBrowse_Click;
            // 
            // FontSize_TextBox
            // 
            FontSize_TextBox.Anchor = AnchorStyles.Left;
            FontSize_TextBox.Location = new Point(304, 6);
            FontSize_TextBox.Margin = new Padding(4);
            FontSize_TextBox.Name = "FontSize_TextBox";
            FontSize_TextBox.Size = new Size(79, 21);
            FontSize_TextBox.TabIndex = 7;
            FontSize_TextBox.Text = "10";
            Form_ToolTips.SetToolTip(FontSize_TextBox, "Enter the font size (8 or higher)");
            FontSize_TextBox.KeyPress += FontSize_TextBox_KeyPress;
            FontSize_TextBox.Leave += FontSize_TextBox_Leave;
            // 
            // FontStyle_TextBox
            // 
            FontStyle_TextBox.Anchor = AnchorStyles.Left;
            FontStyle_TextBox.Location = new Point(391, 6);
            FontStyle_TextBox.Margin = new Padding(4);
            FontStyle_TextBox.Name = "FontStyle_TextBox";
            FontStyle_TextBox.ReadOnly = true;
            FontStyle_TextBox.Size = new Size(97, 21);
            FontStyle_TextBox.TabIndex = 6;
            FontStyle_TextBox.TabStop = false;
            FontStyle_TextBox.Text = "Regular";
            // 
            // Colour_FlowLayoutPanel
            // 
            Colour_FlowLayoutPanel.AutoSize = true;
            Colour_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Colour_FlowLayoutPanel.Controls.Add(Colour_Label);
            Colour_FlowLayoutPanel.Controls.Add(Colour_ComboBox);
            Colour_FlowLayoutPanel.Dock = DockStyle.Fill;
            Colour_FlowLayoutPanel.Location = new Point(0, 36);
            Colour_FlowLayoutPanel.Margin = new Padding(0);
            Colour_FlowLayoutPanel.MinimumSize = new Size(0, 36);
            Colour_FlowLayoutPanel.Name = "Colour_FlowLayoutPanel";
            Colour_FlowLayoutPanel.Size = new Size(506, 36);
            Colour_FlowLayoutPanel.TabIndex = 2;
            Colour_FlowLayoutPanel.WrapContents = false;
            // 
            // Colour_Label
            // 
            Colour_Label.Anchor = AnchorStyles.Left;
            Colour_Label.AutoSize = true;
            Colour_Label.Location = new Point(3, 8);
            Colour_Label.Margin = new Padding(3);
            Colour_Label.Name = "Colour_Label";
            Colour_Label.Size = new Size(46, 15);
            Colour_Label.TabIndex = 0;
            Colour_Label.Text = "Colour:";
            // 
            // Colour_ComboBox
            // 
            Colour_ComboBox.Anchor = AnchorStyles.Left;
            Colour_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Colour_ComboBox.FormattingEnabled = true;
            Colour_ComboBox.Location = new Point(56, 4);
            Colour_ComboBox.Margin = new Padding(4);
            Colour_ComboBox.Name = "Colour_ComboBox";
            Colour_ComboBox.Size = new Size(117, 23);
            Colour_ComboBox.TabIndex = 1;
            Form_ToolTips.SetToolTip(Colour_ComboBox, "The colour of the text");
            // 
            // Page_FlowLayoutPanel
            // 
            Page_FlowLayoutPanel.AutoSize = true;
            Page_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Page_FlowLayoutPanel.Controls.Add(Page_Label);
            Page_FlowLayoutPanel.Controls.Add(Page_TextBox);
            Page_FlowLayoutPanel.Dock = DockStyle.Fill;
            Page_FlowLayoutPanel.Location = new Point(0, 72);
            Page_FlowLayoutPanel.Margin = new Padding(0);
            Page_FlowLayoutPanel.MinimumSize = new Size(0, 36);
            Page_FlowLayoutPanel.Name = "Page_FlowLayoutPanel";
            Page_FlowLayoutPanel.Size = new Size(506, 36);
            Page_FlowLayoutPanel.TabIndex = 3;
            Page_FlowLayoutPanel.WrapContents = false;
            // 
            // Page_Label
            // 
            Page_Label.Anchor = AnchorStyles.Left;
            Page_Label.AutoSize = true;
            Page_Label.Location = new Point(3, 6);
            Page_Label.Margin = new Padding(3);
            Page_Label.Name = "Page_Label";
            Page_Label.Size = new Size(39, 15);
            Page_Label.TabIndex = 0;
            Page_Label.Text = "Page:";
            // 
            // Page_TextBox
            // 
            Page_TextBox.Anchor = AnchorStyles.Left;
            Page_TextBox.Location = new Point(48, 3);
            Page_TextBox.Name = "Page_TextBox";
            Page_TextBox.Size = new Size(52, 21);
            Page_TextBox.TabIndex = 1;
            Form_ToolTips.SetToolTip(Page_TextBox, "The page to apply the markup to (also 0 = All, -1 = same page as field's zone)");
            Page_TextBox.KeyPress += Page_TextBox_KeyPress;
            // 
            // HorizontalResolution_FlowLayoutPanel
            // 
            HorizontalResolution_FlowLayoutPanel.AutoSize = true;
            HorizontalResolution_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            HorizontalResolution_FlowLayoutPanel.Controls.Add(HorizontalJustification_Label);
            HorizontalResolution_FlowLayoutPanel.Controls.Add(HorizontalJustification_ComboBox);
            HorizontalResolution_FlowLayoutPanel.Dock = DockStyle.Fill;
            HorizontalResolution_FlowLayoutPanel.Location = new Point(0, 108);
            HorizontalResolution_FlowLayoutPanel.Margin = new Padding(0);
            HorizontalResolution_FlowLayoutPanel.MinimumSize = new Size(0, 36);
            HorizontalResolution_FlowLayoutPanel.Name = "HorizontalResolution_FlowLayoutPanel";
            HorizontalResolution_FlowLayoutPanel.Size = new Size(506, 36);
            HorizontalResolution_FlowLayoutPanel.TabIndex = 4;
            HorizontalResolution_FlowLayoutPanel.WrapContents = false;
            // 
            // HorizontalJustification_Label
            // 
            HorizontalJustification_Label.Anchor = AnchorStyles.Left;
            HorizontalJustification_Label.AutoSize = true;
            HorizontalJustification_Label.Location = new Point(3, 8);
            HorizontalJustification_Label.Margin = new Padding(3);
            HorizontalJustification_Label.Name = "HorizontalJustification_Label";
            HorizontalJustification_Label.Size = new Size(133, 15);
            HorizontalJustification_Label.TabIndex = 0;
            HorizontalJustification_Label.Text = "Horizontal Justification:";
            // 
            // HorizontalJustification_ComboBox
            // 
            HorizontalJustification_ComboBox.Anchor = AnchorStyles.Left;
            HorizontalJustification_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            HorizontalJustification_ComboBox.FormattingEnabled = true;
            HorizontalJustification_ComboBox.Location = new Point(143, 4);
            HorizontalJustification_ComboBox.Margin = new Padding(4);
            HorizontalJustification_ComboBox.Name = "HorizontalJustification_ComboBox";
            HorizontalJustification_ComboBox.Size = new Size(107, 23);
            HorizontalJustification_ComboBox.TabIndex = 1;
            Form_ToolTips.SetToolTip(HorizontalJustification_ComboBox, "The horizontal alignment of the text markup in relation to the field's zone");
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(417, 4);
            Cancel_Button.Margin = new Padding(4);
            Cancel_Button.MinimumSize = new Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new Point(314, 4);
            OK_Button.Margin = new Padding(4);
            OK_Button.MinimumSize = new Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(95, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Markup_Frame, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point(0, 0);
            Main_TableLayoutPanel.Margin = new Padding(4);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new Size(522, 256);
            Main_TableLayoutPanel.TabIndex = 3;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new Point(3, 215);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new Size(516, 38);
            Buttons_FlowLayoutPanel.TabIndex = 2;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // FieldMarkup_Dialog
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(522, 256);
            Controls.Add(Main_TableLayoutPanel);
            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FieldMarkup_Dialog";
            Text = "FieldMarkup_Dialog";
            Markup_Frame.ResumeLayout(false);
            Markup_Frame.PerformLayout();
            MarkupSettings_TableLayoutPanel.ResumeLayout(false);
            MarkupSettings_TableLayoutPanel.PerformLayout();
            VerticalJustification_FlowLayoutPanel.ResumeLayout(false);
            VerticalJustification_FlowLayoutPanel.PerformLayout();
            Font_FlowLayoutPanel.ResumeLayout(false);
            Font_FlowLayoutPanel.PerformLayout();
            Colour_FlowLayoutPanel.ResumeLayout(false);
            Colour_FlowLayoutPanel.PerformLayout();
            Page_FlowLayoutPanel.ResumeLayout(false);
            Page_FlowLayoutPanel.PerformLayout();
            HorizontalResolution_FlowLayoutPanel.ResumeLayout(false);
            HorizontalResolution_FlowLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
