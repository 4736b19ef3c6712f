/*
 * Lays out the field input-rule rows and the zone enhancement tab, attaching tooltips and event
 * handlers.
 */
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;


namespace PriraTor.Desktop.Dialogs;

partial class KFI_Field_Form : FenveTia
{
    /// <summary>
    /// Only sets properties on existing controls, so they must be constructed before this runs.
    /// </summary>
    private void InitializeComponentPart4()
    {


        this.ToolTipMessage_FlowLayoutPanel.Name = "ToolTipMessage_FlowLayoutPanel";
        this.ToolTipMessage_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.ToolTipMessage_FlowLayoutPanel.TabIndex = 6;
        this.ToolTipMessage_FlowLayoutPanel.WrapContents = false;

        this.TooltipMessage_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.TooltipMessage_Label.AutoSize = true;
        this.TooltipMessage_Label.Location = new System.Drawing.Point(3, 6);
        this.TooltipMessage_Label.Name = "TooltipMessage_Label";
        this.TooltipMessage_Label.Size = new System.Drawing.Size(101, 15);
        this.TooltipMessage_Label.TabIndex = 0;
        this.TooltipMessage_Label.Text = "Tooltip Message:";

        this.TooltipMessage_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.TooltipMessage_TextBox.Location = new System.Drawing.Point(110, 3);
        this.TooltipMessage_TextBox.Name = "TooltipMessage_TextBox";
        this.TooltipMessage_TextBox.Size = new System.Drawing.Size(623, 21);
        this.TooltipMessage_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.TooltipMessage_TextBox, "Enter the field tooltip message you want to display to the operator");

        this.SetError_FlowLayoutPanel.AutoSize = true;
        this.SetError_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.SetError_FlowLayoutPanel.Controls.Add(this.SetErrorWhenTextEquals_Label);
        this.SetError_FlowLayoutPanel.Controls.Add(this.SetErrorWhenTextEquals_TextBox);
        this.SetError_FlowLayoutPanel.Controls.Add(this.SetErrorWhenTextDoesNotEqual_Label);
        this.SetError_FlowLayoutPanel.Controls.Add(this.SetErrorWhenTextDoesNotEqual_TextBox);
        this.SetError_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.SetError_FlowLayoutPanel.Location = new System.Drawing.Point(3, 180);
        this.SetError_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.SetError_FlowLayoutPanel.Name = "SetError_FlowLayoutPanel";
        this.SetError_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.SetError_FlowLayoutPanel.TabIndex = 5;
        this.SetError_FlowLayoutPanel.WrapContents = false;

        this.SetErrorWhenTextEquals_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.SetErrorWhenTextEquals_Label.AutoSize = true;
        this.SetErrorWhenTextEquals_Label.Location = new System.Drawing.Point(3, 6);
        this.SetErrorWhenTextEquals_Label.Name = "SetErrorWhenTextEquals_Label";
        this.SetErrorWhenTextEquals_Label.Size = new System.Drawing.Size(160, 15);
        this.SetErrorWhenTextEquals_Label.TabIndex = 0;
        this.SetErrorWhenTextEquals_Label.Text = "Set Error When Text Equals:";

        this.SetErrorWhenTextEquals_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.SetErrorWhenTextEquals_TextBox.Location = new System.Drawing.Point(169, 3);
        this.SetErrorWhenTextEquals_TextBox.Name = "SetErrorWhenTextEquals_TextBox";
        this.SetErrorWhenTextEquals_TextBox.Size = new System.Drawing.Size(157, 21);
        this.SetErrorWhenTextEquals_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.SetErrorWhenTextEquals_TextBox, "Force a validation error when the value of the field is equal to the entered text value");

        this.SetErrorWhenTextDoesNotEqual_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.SetErrorWhenTextDoesNotEqual_Label.AutoSize = true;
        this.SetErrorWhenTextDoesNotEqual_Label.Location = new System.Drawing.Point(332, 6);
        this.SetErrorWhenTextDoesNotEqual_Label.Name = "SetErrorWhenTextDoesNotEqual_Label";
        this.SetErrorWhenTextDoesNotEqual_Label.Size = new System.Drawing.Size(199, 15);
        this.SetErrorWhenTextDoesNotEqual_Label.TabIndex = 2;
        this.SetErrorWhenTextDoesNotEqual_Label.Text = "Set Error When Text Doesn't Equal:";

        this.SetErrorWhenTextDoesNotEqual_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.SetErrorWhenTextDoesNotEqual_TextBox.Location = new System.Drawing.Point(537, 3);
        this.SetErrorWhenTextDoesNotEqual_TextBox.Name = "SetErrorWhenTextDoesNotEqual_TextBox";
        this.SetErrorWhenTextDoesNotEqual_TextBox.Size = new System.Drawing.Size(196, 21);
        this.SetErrorWhenTextDoesNotEqual_TextBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.SetErrorWhenTextDoesNotEqual_TextBox, "Force a validation error when the value of the field is not equal to the entered text value");

        this.Validation_FlowLayoutPanel.AutoSize = true;
        this.Validation_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Validation_FlowLayoutPanel.Controls.Add(this.InputValidationMask_Label);
        this.Validation_FlowLayoutPanel.Controls.Add(this.InputValidationMask_TextBox);
        this.Validation_FlowLayoutPanel.Controls.Add(this.InputValidationString_Label);
        this.Validation_FlowLayoutPanel.Controls.Add(this.InputValidationString_TextBox);
        this.Validation_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Validation_FlowLayoutPanel.Location = new System.Drawing.Point(3, 147);
        this.Validation_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.Validation_FlowLayoutPanel.Name = "Validation_FlowLayoutPanel";
        this.Validation_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.Validation_FlowLayoutPanel.TabIndex = 4;
        this.Validation_FlowLayoutPanel.WrapContents = false;

        this.InputValidationMask_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputValidationMask_Label.AutoSize = true;
        this.InputValidationMask_Label.Location = new System.Drawing.Point(3, 6);
        this.InputValidationMask_Label.Name = "InputValidationMask_Label";
        this.InputValidationMask_Label.Size = new System.Drawing.Size(97, 15);
        this.InputValidationMask_Label.TabIndex = 0;
        this.InputValidationMask_Label.Text = "Validation Mask:";

        this.InputValidationMask_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputValidationMask_TextBox.Location = new System.Drawing.Point(106, 3);
        this.InputValidationMask_TextBox.Name = "InputValidationMask_TextBox";
        this.InputValidationMask_TextBox.Size = new System.Drawing.Size(198, 21);
        this.InputValidationMask_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.InputValidationMask_TextBox, "Enter validation mask as any combination of the following characters A9Z?*.,/\\|-_  e.g. AAA.999.999Z (where A=Alpha, 9=Numeric, Z=AlphaNumeric, ?=Any, *=Accept All Remaining characters)");

        this.InputValidationString_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputValidationString_Label.AutoSize = true;
        this.InputValidationString_Label.Location = new System.Drawing.Point(310, 6);
        this.InputValidationString_Label.Name = "InputValidationString_Label";
        this.InputValidationString_Label.Size = new System.Drawing.Size(99, 15);
        this.InputValidationString_Label.TabIndex = 2;
        this.InputValidationString_Label.Text = "Validation String:";

        this.InputValidationString_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputValidationString_TextBox.Location = new System.Drawing.Point(415, 3);
        this.InputValidationString_TextBox.Name = "InputValidationString_TextBox";
        this.InputValidationString_TextBox.Size = new System.Drawing.Size(198, 21);
        this.InputValidationString_TextBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.InputValidationString_TextBox, "A specific text string that must appear in the field value. ?=Any single character, *=Zero or more characters, #=Any single digit (0–9)");

        this.ReplaceTextUsingRegex_FlowLayoutPanel.AutoSize = true;
        this.ReplaceTextUsingRegex_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Controls.Add(this.InputReplaceRegex_Label);
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Controls.Add(this.InputRegexEdit_Button);
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Controls.Add(this.InputReplaceTextUsingRegex_TextBox);
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Location = new System.Drawing.Point(3, 105);
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Name = "ReplaceTextUsingRegex_FlowLayoutPanel";
        this.ReplaceTextUsingRegex_FlowLayoutPanel.Size = new System.Drawing.Size(764, 36);
        this.ReplaceTextUsingRegex_FlowLayoutPanel.TabIndex = 3;
        this.ReplaceTextUsingRegex_FlowLayoutPanel.WrapContents = false;

        this.InputReplaceRegex_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputReplaceRegex_Label.AutoSize = true;
        this.InputReplaceRegex_Label.Location = new System.Drawing.Point(3, 10);
        this.InputReplaceRegex_Label.Name = "InputReplaceRegex_Label";
        this.InputReplaceRegex_Label.Size = new System.Drawing.Size(156, 15);
        this.InputReplaceRegex_Label.TabIndex = 0;
        this.InputReplaceRegex_Label.Text = "Replace Text Using Regex:";

        this.InputRegexEdit_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputRegexEdit_Button.AutoSize = true;
        this.InputRegexEdit_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.InputRegexEdit_Button.Location = new System.Drawing.Point(165, 3);
        this.InputRegexEdit_Button.MinimumSize = new System.Drawing.Size(95, 30);
        this.InputRegexEdit_Button.Name = "InputRegexEdit_Button";
        this.InputRegexEdit_Button.Size = new System.Drawing.Size(95, 30);
        this.InputRegexEdit_Button.TabIndex = 1;
        this.InputRegexEdit_Button.Text = "Regex Edit";
        this.InputRegexEdit_Button.UseVisualStyleBackColor = true;
        this.InputRegexEdit_Button.Click += new System.EventHandler(this.InputRegexEdit_Button_Click);

        this.InputReplaceTextUsingRegex_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputReplaceTextUsingRegex_TextBox.Location = new System.Drawing.Point(266, 7);
        this.InputReplaceTextUsingRegex_TextBox.Name = "InputReplaceTextUsingRegex_TextBox";
        this.InputReplaceTextUsingRegex_TextBox.ReadOnly = true;
        this.InputReplaceTextUsingRegex_TextBox.Size = new System.Drawing.Size(410, 21);
        this.InputReplaceTextUsingRegex_TextBox.TabIndex = 2;
        this.Main_ToolTip.SetToolTip(this.InputReplaceTextUsingRegex_TextBox, "These are the regex replace/with pairs");

        this.ReplaceTextMatching_FlowLayoutPanel.AutoSize = true;
        this.ReplaceTextMatching_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ReplaceTextMatching_FlowLayoutPanel.Controls.Add(this.InputReplaceText_Label);
        this.ReplaceTextMatching_FlowLayoutPanel.Controls.Add(this.InputReplaceMatching_TextBox);
        this.ReplaceTextMatching_FlowLayoutPanel.Controls.Add(this.InputReplaceWith_Label);
        this.ReplaceTextMatching_FlowLayoutPanel.Controls.Add(this.InputReplaceWith_TextBox);
        this.ReplaceTextMatching_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ReplaceTextMatching_FlowLayoutPanel.Location = new System.Drawing.Point(3, 72);
        this.ReplaceTextMatching_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.ReplaceTextMatching_FlowLayoutPanel.Name = "ReplaceTextMatching_FlowLayoutPanel";
        this.ReplaceTextMatching_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.ReplaceTextMatching_FlowLayoutPanel.TabIndex = 2;
        this.ReplaceTextMatching_FlowLayoutPanel.WrapContents = false;

        this.InputReplaceText_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputReplaceText_Label.AutoSize = true;
        this.InputReplaceText_Label.Location = new System.Drawing.Point(3, 6);
        this.InputReplaceText_Label.Name = "InputReplaceText_Label";
        this.InputReplaceText_Label.Size = new System.Drawing.Size(136, 15);
        this.InputReplaceText_Label.TabIndex = 0;
        this.InputReplaceText_Label.Text = "Replace Text Matching:";

        this.InputReplaceMatching_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputReplaceMatching_TextBox.Location = new System.Drawing.Point(145, 3);
        this.InputReplaceMatching_TextBox.Name = "InputReplaceMatching_TextBox";
        this.InputReplaceMatching_TextBox.Size = new System.Drawing.Size(198, 21);
        this.InputReplaceMatching_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.InputReplaceMatching_TextBox, "Enter the character/string you want to find, or use E_M_P_T_Y to replace a blank zone with the replacement string");

        this.InputReplaceWith_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputReplaceWith_Label.AutoSize = true;
        this.InputReplaceWith_Label.Location = new System.Drawing.Point(349, 6);
        this.InputReplaceWith_Label.Name = "InputReplaceWith_Label";
        this.InputReplaceWith_Label.Size = new System.Drawing.Size(34, 15);
        this.InputReplaceWith_Label.TabIndex = 2;
        this.InputReplaceWith_Label.Text = "With:";

        this.InputReplaceWith_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputReplaceWith_TextBox.Location = new System.Drawing.Point(389, 3);
        this.InputReplaceWith_TextBox.Name = "InputReplaceWith_TextBox";
        this.InputReplaceWith_TextBox.Size = new System.Drawing.Size(198, 21);
        this.InputReplaceWith_TextBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.InputReplaceWith_TextBox, "Enter the character/string you want to replace it with (supports using system placeholders)");

        this.RemoveTheseCharacters_FlowLayoutPanel.AutoSize = true;
        this.RemoveTheseCharacters_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.RemoveTheseCharacters_FlowLayoutPanel.Controls.Add(this.InputRemoveCharacters_Label);
        this.RemoveTheseCharacters_FlowLayoutPanel.Controls.Add(this.InputRemoveCharacters_TextBox);
        this.RemoveTheseCharacters_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.RemoveTheseCharacters_FlowLayoutPanel.Location = new System.Drawing.Point(3, 39);
        this.RemoveTheseCharacters_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.RemoveTheseCharacters_FlowLayoutPanel.Name = "RemoveTheseCharacters_FlowLayoutPanel";
        this.RemoveTheseCharacters_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.RemoveTheseCharacters_FlowLayoutPanel.TabIndex = 1;
        this.RemoveTheseCharacters_FlowLayoutPanel.WrapContents = false;

        this.InputRemoveCharacters_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputRemoveCharacters_Label.AutoSize = true;
        this.InputRemoveCharacters_Label.Location = new System.Drawing.Point(0, 6);
        this.InputRemoveCharacters_Label.Margin = new System.Windows.Forms.Padding(0, 6, 0, 6);
        this.InputRemoveCharacters_Label.Name = "InputRemoveCharacters_Label";
        this.InputRemoveCharacters_Label.Size = new System.Drawing.Size(155, 15);
        this.InputRemoveCharacters_Label.TabIndex = 0;
        this.InputRemoveCharacters_Label.Text = "Remove These Characters:";

        this.InputRemoveCharacters_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputRemoveCharacters_TextBox.Location = new System.Drawing.Point(158, 3);
        this.InputRemoveCharacters_TextBox.Name = "InputRemoveCharacters_TextBox";
        this.InputRemoveCharacters_TextBox.Size = new System.Drawing.Size(428, 21);
        this.InputRemoveCharacters_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.InputRemoveCharacters_TextBox, "Enter the characters you want to remove from the field input text");

        this.NumberOfRows_FlowLayoutPanel.AutoSize = true;
        this.NumberOfRows_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.NumberOfRows_FlowLayoutPanel.Controls.Add(this.InputNumberOfRows_Label);
        this.NumberOfRows_FlowLayoutPanel.Controls.Add(this.InputNumberOfRows_TextBox);
        this.NumberOfRows_FlowLayoutPanel.Controls.Add(this.InputRowTextDelimiter_Label);
        this.NumberOfRows_FlowLayoutPanel.Controls.Add(this.InputRowTextDelimiter_TextBox);
        this.NumberOfRows_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.NumberOfRows_FlowLayoutPanel.Location = new System.Drawing.Point(3, 6);
        this.NumberOfRows_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.NumberOfRows_FlowLayoutPanel.Name = "NumberOfRows_FlowLayoutPanel";
        this.NumberOfRows_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.NumberOfRows_FlowLayoutPanel.TabIndex = 0;
        this.NumberOfRows_FlowLayoutPanel.WrapContents = false;

        this.InputNumberOfRows_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputNumberOfRows_Label.AutoSize = true;
        this.InputNumberOfRows_Label.Location = new System.Drawing.Point(3, 6);
        this.InputNumberOfRows_Label.Name = "InputNumberOfRows_Label";
        this.InputNumberOfRows_Label.Size = new System.Drawing.Size(147, 15);
        this.InputNumberOfRows_Label.TabIndex = 0;
        this.InputNumberOfRows_Label.Text = "Number Of Rows In Field:";

        this.InputNumberOfRows_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputNumberOfRows_TextBox.Location = new System.Drawing.Point(156, 3);
        this.InputNumberOfRows_TextBox.Name = "InputNumberOfRows_TextBox";
        this.InputNumberOfRows_TextBox.Size = new System.Drawing.Size(43, 21);
        this.InputNumberOfRows_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.InputNumberOfRows_TextBox, "Enter the number of rows in the field (0 for all)");
        this.InputNumberOfRows_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.InputNumberOfRows_TextBox_KeyPress);

        this.InputRowTextDelimiter_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputRowTextDelimiter_Label.AutoSize = true;
        this.InputRowTextDelimiter_Label.Location = new System.Drawing.Point(205, 6);
        this.InputRowTextDelimiter_Label.Name = "InputRowTextDelimiter_Label";
        this.InputRowTextDelimiter_Label.Size = new System.Drawing.Size(114, 15);
        this.InputRowTextDelimiter_Label.TabIndex = 2;
        this.InputRowTextDelimiter_Label.Text = "Row Text Delimiter:";

        this.InputRowTextDelimiter_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.InputRowTextDelimiter_TextBox.Location = new System.Drawing.Point(325, 3);
        this.InputRowTextDelimiter_TextBox.Name = "InputRowTextDelimiter_TextBox";
        this.InputRowTextDelimiter_TextBox.Size = new System.Drawing.Size(43, 21);
        this.InputRowTextDelimiter_TextBox.TabIndex = 3;
        this.Main_ToolTip.SetToolTip(this.InputRowTextDelimiter_TextBox, "Enter the row text delimiter used when joining multiple rows");

        this.ExpectedAnswer_FlowLayoutPanel.AutoSize = true;
        this.ExpectedAnswer_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ExpectedAnswer_FlowLayoutPanel.Controls.Add(this.ExpectedAnswer_Label);
        this.ExpectedAnswer_FlowLayoutPanel.Controls.Add(this.ExpectedAnswer_TextBox);
        this.ExpectedAnswer_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.ExpectedAnswer_FlowLayoutPanel.Location = new System.Drawing.Point(3, 368);
        this.ExpectedAnswer_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.ExpectedAnswer_FlowLayoutPanel.Name = "ExpectedAnswer_FlowLayoutPanel";
        this.ExpectedAnswer_FlowLayoutPanel.Size = new System.Drawing.Size(764, 27);
        this.ExpectedAnswer_FlowLayoutPanel.TabIndex = 9;
        this.ExpectedAnswer_FlowLayoutPanel.WrapContents = false;

        this.ExpectedAnswer_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ExpectedAnswer_Label.AutoSize = true;
        this.ExpectedAnswer_Label.Location = new System.Drawing.Point(3, 6);
        this.ExpectedAnswer_Label.Name = "ExpectedAnswer_Label";
        this.ExpectedAnswer_Label.Size = new System.Drawing.Size(138, 15);
        this.ExpectedAnswer_Label.TabIndex = 0;
        this.ExpectedAnswer_Label.Text = "Expected Answer Value:";

        this.ExpectedAnswer_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ExpectedAnswer_TextBox.Location = new System.Drawing.Point(147, 3);
        this.ExpectedAnswer_TextBox.Name = "ExpectedAnswer_TextBox";
        this.ExpectedAnswer_TextBox.Size = new System.Drawing.Size(146, 21);
        this.ExpectedAnswer_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.ExpectedAnswer_TextBox, "Enter the correct answer value from the exam marking sheet");

        this.flowLayoutPanel2.AutoSize = true;
        this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.flowLayoutPanel2.Controls.Add(this.DefaultCursorLocation_Label);
        this.flowLayoutPanel2.Controls.Add(this.DefaultCursorLocation_ComboBox);
        this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
        this.flowLayoutPanel2.Location = new System.Drawing.Point(6, 401);
        this.flowLayoutPanel2.MinimumSize = new System.Drawing.Size(0, 27);
        this.flowLayoutPanel2.Name = "flowLayoutPanel2";
        this.flowLayoutPanel2.Size = new System.Drawing.Size(758, 29);
        this.flowLayoutPanel2.TabIndex = 10;
        this.flowLayoutPanel2.WrapContents = false;

        this.DefaultCursorLocation_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.DefaultCursorLocation_Label.AutoSize = true;
        this.DefaultCursorLocation_Label.Location = new System.Drawing.Point(3, 7);
        this.DefaultCursorLocation_Label.Name = "DefaultCursorLocation_Label";
        this.DefaultCursorLocation_Label.Size = new System.Drawing.Size(138, 15);
        this.DefaultCursorLocation_Label.TabIndex = 1;
        this.DefaultCursorLocation_Label.Text = "Default Cursor Location:";

        this.DefaultCursorLocation_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.DefaultCursorLocation_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.DefaultCursorLocation_ComboBox.FormattingEnabled = true;
        this.DefaultCursorLocation_ComboBox.Location = new System.Drawing.Point(147, 3);
        this.DefaultCursorLocation_ComboBox.Name = "DefaultCursorLocation_ComboBox";
        this.DefaultCursorLocation_ComboBox.Size = new System.Drawing.Size(150, 23);
        this.DefaultCursorLocation_ComboBox.TabIndex = 2;
        this.Main_ToolTip.SetToolTip(this.DefaultCursorLocation_ComboBox, "Specify the default cursor location to use when the field has focus");

        this.ChecksumTooltip_Label.AutoSize = true;
        this.ChecksumTooltip_Label.Location = new System.Drawing.Point(6, 312);
        this.ChecksumTooltip_Label.Name = "ChecksumTooltip_Label";
        this.ChecksumTooltip_Label.Size = new System.Drawing.Size(337, 15);
        this.ChecksumTooltip_Label.TabIndex = 11;
        this.ChecksumTooltip_Label.Text = "(Note: Use the 'Luhn' option to validate Credit Card numbers)";

        this.Enhancement_TabPage.Controls.Add(this.ZoneEnhancement_GroupBox);
        this.Enhancement_TabPage.Location = new System.Drawing.Point(4, 24);
        this.Enhancement_TabPage.Name = "Enhancement_TabPage";
        this.Enhancement_TabPage.Size = new System.Drawing.Size(782, 565);
        this.Enhancement_TabPage.TabIndex = 5;
        this.Enhancement_TabPage.Text = "Enhancement";
        this.Enhancement_TabPage.UseVisualStyleBackColor = true;

        this.ZoneEnhancement_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ZoneEnhancement_GroupBox.Controls.Add(this.tableLayoutPanel2);
        this.ZoneEnhancement_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ZoneEnhancement_GroupBox.Location = new System.Drawing.Point(0, 0);
        this.ZoneEnhancement_GroupBox.Margin = new System.Windows.Forms.Padding(6);
        this.ZoneEnhancement_GroupBox.Name = "ZoneEnhancement_GroupBox";
        this.ZoneEnhancement_GroupBox.Padding = new System.Windows.Forms.Padding(6);
        this.ZoneEnhancement_GroupBox.Size = new System.Drawing.Size(782, 565);
        this.ZoneEnhancement_GroupBox.TabIndex = 3;
        this.ZoneEnhancement_GroupBox.TabStop = false;
        this.ZoneEnhancement_GroupBox.Text = "Zone Enhancement";

        this.tableLayoutPanel2.ColumnCount = 2;
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel2.Controls.Add(this.MoveEnhancementUp_Button, 1, 0);
        this.tableLayoutPanel2.Controls.Add(this.Enhancement_FlowLayoutPanel, 0, 0);
        this.tableLayoutPanel2.Controls.Add(this.ResetEnhancementOrder_Button, 1, 2);
        this.tableLayoutPanel2.Controls.Add(this.MoveEnhancementDown_Button, 1, 1);
        this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel2.Location = new System.Drawing.Point(6, 20);
        this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(2);
        this.tableLayoutPanel2.Name = "tableLayoutPanel2";
        this.tableLayoutPanel2.RowCount = 3;
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanel2.Size = new System.Drawing.Size(770, 539);
        this.tableLayoutPanel2.TabIndex = 6;

        this.MoveEnhancementUp_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.MoveEnhancementUp_Button.AutoSize = true;
        this.MoveEnhancementUp_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.MoveEnhancementUp_Button.Image = global::PriraTor.Desktop.Properties.Resources.ArrowUp16;
        this.MoveEnhancementUp_Button.Location = new System.Drawing.Point(684, 3);
        this.MoveEnhancementUp_Button.MaximumSize = new System.Drawing.Size(32, 32);
        this.MoveEnhancementUp_Button.MinimumSize = new System.Drawing.Size(32, 32);
        this.MoveEnhancementUp_Button.Name = "MoveEnhancementUp_Button";
        this.MoveEnhancementUp_Button.Size = new System.Drawing.Size(32, 32);
        this.MoveEnhancementUp_Button.TabIndex = 3;
        this.MoveEnhancementUp_Button.UseVisualStyleBackColor = true;
        this.MoveEnhancementUp_Button.Click += new System.EventHandler(this.MoveEnhancementUp_Button_Click);

        this.Enhancement_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.Enhancement_FlowLayoutPanel.AutoScroll = true;
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.ConvertColourOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.RotateOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.CombRemovalOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.LineRemovalOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.ResizeOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.NegateOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.DotMatrixOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.SmoothOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.DynamicThickenThinOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.ThickenOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.ThinOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.DespeckleOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.DeskewOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.Controls.Add(this.ShearOptions_FlowLayoutPanel);
        this.Enhancement_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        this.Enhancement_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        this.Enhancement_FlowLayoutPanel.Name = "Enhancement_FlowLayoutPanel";
        this.tableLayoutPanel2.SetRowSpan(this.Enhancement_FlowLayoutPanel, 3);
        this.Enhancement_FlowLayoutPanel.Size = new System.Drawing.Size(675, 533);
        this.Enhancement_FlowLayoutPanel.TabIndex = 2;
        this.Enhancement_FlowLayoutPanel.WrapContents = false;
        this.Enhancement_FlowLayoutPanel.Resize += new System.EventHandler(this.Enhancement_FlowLayoutPanel_Resize);

        this.ConvertColourOptions_FlowLayoutPanel.AutoSize = true;
        this.ConvertColourOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ConvertColourOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.BinariseImage_CheckBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.Start_Label);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.StartRed_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.StartGreen_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.StartBlue_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.StartReset_Button);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.End_Label);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.EndRed_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.EndGreen_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.EndBlue_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.EndReset_Button);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.To_Label);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.ToRed_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.ToGreen_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.ToBlue_TextBox);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.ToReset_Button);
        this.ConvertColourOptions_FlowLayoutPanel.Controls.Add(this.DropoutExclusiveColourRange_CheckBox);
        this.ConvertColourOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ConvertColourOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        this.ConvertColourOptions_FlowLayoutPanel.Name = "ConvertColourOptions_FlowLayoutPanel";
        this.ConvertColourOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 145);
        this.ConvertColourOptions_FlowLayoutPanel.TabIndex = 3;
        this.ConvertColourOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
        this.ConvertColourOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);

        this.BinariseImage_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.BinariseImage_CheckBox.AutoSize = true;
        this.ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(this.BinariseImage_CheckBox, true);
        this.BinariseImage_CheckBox.Location = new System.Drawing.Point(3, 3);
        this.BinariseImage_CheckBox.Name = "BinariseImage_CheckBox";
        this.BinariseImage_CheckBox.Size = new System.Drawing.Size(204, 19);
        this.BinariseImage_CheckBox.TabIndex = 34;
        this.BinariseImage_CheckBox.Text = "Binarise - Convert Colours (RGB)";
        this.Main_ToolTip.SetToolTip(this.BinariseImage_CheckBox, "Replace the following colours before converting the field area to black and white");
        this.BinariseImage_CheckBox.UseVisualStyleBackColor = true;
        this.BinariseImage_CheckBox.CheckedChanged += new System.EventHandler(this.BinariseImage_CheckBox_CheckedChanged);

        this.Start_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Start_Label.AutoSize = true;
        this.Start_Label.Location = new System.Drawing.Point(15, 33);
        this.Start_Label.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.Start_Label.Name = "Start_Label";
        this.Start_Label.Size = new System.Drawing.Size(35, 15);
        this.Start_Label.TabIndex = 19;
        this.Start_Label.Text = "Start:";

        this.StartRed_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.StartRed_TextBox.Location = new System.Drawing.Point(53, 30);
        this.StartRed_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.StartRed_TextBox.Name = "StartRed_TextBox";
        this.StartRed_TextBox.Size = new System.Drawing.Size(40, 21);
        this.StartRed_TextBox.TabIndex = 20;
        this.Main_ToolTip.SetToolTip(this.StartRed_TextBox, "Start Red (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as End Colour");
        this.StartRed_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartRed_TextBox_KeyPress);

        this.StartGreen_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.StartGreen_TextBox.Location = new System.Drawing.Point(96, 30);
        this.StartGreen_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.StartGreen_TextBox.Name = "StartGreen_TextBox";
        this.StartGreen_TextBox.Size = new System.Drawing.Size(40, 21);
        this.StartGreen_TextBox.TabIndex = 21;
        this.Main_ToolTip.SetToolTip(this.StartGreen_TextBox, "Start Green (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as End Colour");
        this.StartGreen_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartGreen_TextBox_KeyPress);

        this.StartBlue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.StartBlue_TextBox.Location = new System.Drawing.Point(139, 30);
        this.StartBlue_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.StartBlue_TextBox.Name = "StartBlue_TextBox";
        this.StartBlue_TextBox.Size = new System.Drawing.Size(40, 21);
        this.StartBlue_TextBox.TabIndex = 22;
        this.Main_ToolTip.SetToolTip(this.StartBlue_TextBox, "Start Blue  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as End Colour");
        this.StartBlue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.StartBlue_TextBox_KeyPress);

        this.StartReset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.StartReset_Button.AutoSize = true;
        this.StartReset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(this.StartReset_Button, true);
        this.StartReset_Button.Location = new System.Drawing.Point(182, 28);
        this.StartReset_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.StartReset_Button.Name = "StartReset_Button";
        this.StartReset_Button.Size = new System.Drawing.Size(49, 25);
        this.StartReset_Button.TabIndex = 23;
        this.StartReset_Button.Text = "Reset";
        this.Main_ToolTip.SetToolTip(this.StartReset_Button, "Reset row values to 0");
        this.StartReset_Button.UseVisualStyleBackColor = true;
        this.StartReset_Button.Click += new System.EventHandler(this.StartReset_Button_Click);

        this.End_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.End_Label.AutoSize = true;
        this.End_Label.Location = new System.Drawing.Point(15, 64);
        this.End_Label.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.End_Label.Name = "End_Label";
        this.End_Label.Size = new System.Drawing.Size(32, 15);
        this.End_Label.TabIndex = 24;
        this.End_Label.Text = "End:";

        this.EndRed_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.EndRed_TextBox.Location = new System.Drawing.Point(50, 61);
        this.EndRed_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.EndRed_TextBox.Name = "EndRed_TextBox";
        this.EndRed_TextBox.Size = new System.Drawing.Size(40, 21);
        this.EndRed_TextBox.TabIndex = 25;
        this.Main_ToolTip.SetToolTip(this.EndRed_TextBox, "End Red  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as Start Colour");
        this.EndRed_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndRed_TextBox_KeyPress);

        this.EndGreen_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.EndGreen_TextBox.Location = new System.Drawing.Point(93, 61);
        this.EndGreen_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.EndGreen_TextBox.Name = "EndGreen_TextBox";
        this.EndGreen_TextBox.Size = new System.Drawing.Size(40, 21);
        this.EndGreen_TextBox.TabIndex = 26;
        this.Main_ToolTip.SetToolTip(this.EndGreen_TextBox, "End Green  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as Start Colour");
        this.EndGreen_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndGreen_TextBox_KeyPress);

        this.EndBlue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.EndBlue_TextBox.Location = new System.Drawing.Point(136, 61);
        this.EndBlue_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.EndBlue_TextBox.Name = "EndBlue_TextBox";
        this.EndBlue_TextBox.Size = new System.Drawing.Size(40, 21);
        this.EndBlue_TextBox.TabIndex = 27;
        this.Main_ToolTip.SetToolTip(this.EndBlue_TextBox, "End Blue  (0-255, where 0 = no colour, 255 = full colour). To disable make it the same as Start Colour");
        this.EndBlue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EndBlue_TextBox_KeyPress);

        this.EndReset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.EndReset_Button.AutoSize = true;
        this.EndReset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(this.EndReset_Button, true);
        this.EndReset_Button.Location = new System.Drawing.Point(179, 59);
        this.EndReset_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.EndReset_Button.Name = "EndReset_Button";
        this.EndReset_Button.Size = new System.Drawing.Size(49, 25);
        this.EndReset_Button.TabIndex = 28;
        this.EndReset_Button.Text = "Reset";
        this.Main_ToolTip.SetToolTip(this.EndReset_Button, "Reset row values to 0");
        this.EndReset_Button.UseVisualStyleBackColor = true;
        this.EndReset_Button.Click += new System.EventHandler(this.EndReset_Button_Click);

        this.To_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.To_Label.AutoSize = true;
        this.To_Label.Location = new System.Drawing.Point(15, 95);
        this.To_Label.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.To_Label.Name = "To_Label";
        this.To_Label.Size = new System.Drawing.Size(24, 15);
        this.To_Label.TabIndex = 29;
        this.To_Label.Text = "To:";

        this.ToRed_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ToRed_TextBox.Location = new System.Drawing.Point(42, 92);
        this.ToRed_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.ToRed_TextBox.Name = "ToRed_TextBox";
        this.ToRed_TextBox.Size = new System.Drawing.Size(40, 21);
        this.ToRed_TextBox.TabIndex = 30;
        this.Main_ToolTip.SetToolTip(this.ToRed_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
        this.ToRed_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToRed_TextBox_KeyPress);

        this.ToGreen_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ToGreen_TextBox.Location = new System.Drawing.Point(85, 92);
        this.ToGreen_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.ToGreen_TextBox.Name = "ToGreen_TextBox";
        this.ToGreen_TextBox.Size = new System.Drawing.Size(40, 21);
        this.ToGreen_TextBox.TabIndex = 31;
        this.Main_ToolTip.SetToolTip(this.ToGreen_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
        this.ToGreen_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToGreen_TextBox_KeyPress);

        this.ToBlue_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ToBlue_TextBox.Location = new System.Drawing.Point(128, 92);
        this.ToBlue_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.ToBlue_TextBox.Name = "ToBlue_TextBox";
        this.ToBlue_TextBox.Size = new System.Drawing.Size(40, 21);
        this.ToBlue_TextBox.TabIndex = 32;
        this.Main_ToolTip.SetToolTip(this.ToBlue_TextBox, "Replace with Colour (0-255, where 0 = no colour, 255 = full colour)");
        this.ToBlue_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToBlue_TextBox_KeyPress);

        this.ToReset_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ToReset_Button.AutoSize = true;
        this.ToReset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.ConvertColourOptions_FlowLayoutPanel.SetFlowBreak(this.ToReset_Button, true);
        this.ToReset_Button.Location = new System.Drawing.Point(171, 90);
        this.ToReset_Button.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.ToReset_Button.Name = "ToReset_Button";
        this.ToReset_Button.Size = new System.Drawing.Size(49, 25);
        this.ToReset_Button.TabIndex = 33;
        this.ToReset_Button.Text = "Reset";
        this.Main_ToolTip.SetToolTip(this.ToReset_Button, "Reset row values to 0");
        this.ToReset_Button.UseVisualStyleBackColor = true;
        this.ToReset_Button.Click += new System.EventHandler(this.ToReset_Button_Click);

        this.DropoutExclusiveColourRange_CheckBox.AutoSize = true;
        this.DropoutExclusiveColourRange_CheckBox.Location = new System.Drawing.Point(15, 121);
        this.DropoutExclusiveColourRange_CheckBox.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.DropoutExclusiveColourRange_CheckBox.Name = "DropoutExclusiveColourRange_CheckBox";
        this.DropoutExclusiveColourRange_CheckBox.Size = new System.Drawing.Size(252, 19);
        this.DropoutExclusiveColourRange_CheckBox.TabIndex = 35;
        this.DropoutExclusiveColourRange_CheckBox.Text = "Drop-out colours not in this range to white";
        this.Main_ToolTip.SetToolTip(this.DropoutExclusiveColourRange_CheckBox, "Check this option to convert colours outside the Start to End ranges to white befo" +
                "re binarising the image");
        this.DropoutExclusiveColourRange_CheckBox.UseVisualStyleBackColor = true;

        this.RotateOptions_FlowLayoutPanel.AutoSize = true;
        this.RotateOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.RotateOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.RotateOptions_FlowLayoutPanel.Controls.Add(this.Rotate_Label);
        this.RotateOptions_FlowLayoutPanel.Controls.Add(this.RotateZero_RadioButton);
        this.RotateOptions_FlowLayoutPanel.Controls.Add(this.RotatePlus90_RadioButton);
        this.RotateOptions_FlowLayoutPanel.Controls.Add(this.Rotate180_RadioButton);
        this.RotateOptions_FlowLayoutPanel.Controls.Add(this.RotateMinus90_RadioButton);
        this.RotateOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.RotateOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 154);
        this.RotateOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
        this.RotateOptions_FlowLayoutPanel.Name = "RotateOptions_FlowLayoutPanel";
        this.RotateOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 27);
        this.RotateOptions_FlowLayoutPanel.TabIndex = 17;
        this.RotateOptions_FlowLayoutPanel.WrapContents = false;
        this.RotateOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
        this.RotateOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);

        this.Rotate_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Rotate_Label.AutoSize = true;
        this.Rotate_Label.Location = new System.Drawing.Point(3, 5);
        this.Rotate_Label.Name = "Rotate_Label";
        this.Rotate_Label.Size = new System.Drawing.Size(46, 15);
        this.Rotate_Label.TabIndex = 0;
        this.Rotate_Label.Text = "Rotate:";

        this.RotateZero_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.RotateZero_RadioButton.AutoSize = true;
        this.RotateZero_RadioButton.Location = new System.Drawing.Point(55, 3);
        this.RotateZero_RadioButton.Name = "RotateZero_RadioButton";
        this.RotateZero_RadioButton.Size = new System.Drawing.Size(32, 19);
        this.RotateZero_RadioButton.TabIndex = 1;
        this.RotateZero_RadioButton.TabStop = true;
        this.RotateZero_RadioButton.Text = "0";
        this.Main_ToolTip.SetToolTip(this.RotateZero_RadioButton, "Do not rotate zone");
        this.RotateZero_RadioButton.UseVisualStyleBackColor = true;

        this.RotatePlus90_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.RotatePlus90_RadioButton.AutoSize = true;
        this.RotatePlus90_RadioButton.Location = new System.Drawing.Point(93, 3);
        this.RotatePlus90_RadioButton.Name = "RotatePlus90_RadioButton";
        this.RotatePlus90_RadioButton.Size = new System.Drawing.Size(46, 19);
        this.RotatePlus90_RadioButton.TabIndex = 2;
        this.RotatePlus90_RadioButton.TabStop = true;
        this.RotatePlus90_RadioButton.Text = "+90";
        this.Main_ToolTip.SetToolTip(this.RotatePlus90_RadioButton, "Rotate zone right by 90 degrees");
        this.RotatePlus90_RadioButton.UseVisualStyleBackColor = true;

        this.Rotate180_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Rotate180_RadioButton.AutoSize = true;
        this.Rotate180_RadioButton.Location = new System.Drawing.Point(145, 3);
        this.Rotate180_RadioButton.Name = "Rotate180_RadioButton";
        this.Rotate180_RadioButton.Size = new System.Drawing.Size(46, 19);
        this.Rotate180_RadioButton.TabIndex = 3;
        this.Rotate180_RadioButton.TabStop = true;
        this.Rotate180_RadioButton.Text = "180";
        this.Main_ToolTip.SetToolTip(this.Rotate180_RadioButton, "Rotate zone 180 degrees");
        this.Rotate180_RadioButton.UseVisualStyleBackColor = true;

        this.RotateMinus90_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.RotateMinus90_RadioButton.AutoSize = true;
        this.RotateMinus90_RadioButton.Location = new System.Drawing.Point(197, 3);
        this.RotateMinus90_RadioButton.Name = "RotateMinus90_RadioButton";
        this.RotateMinus90_RadioButton.Size = new System.Drawing.Size(43, 19);
        this.RotateMinus90_RadioButton.TabIndex = 4;
        this.RotateMinus90_RadioButton.TabStop = true;
        this.RotateMinus90_RadioButton.Text = "-90";
        this.Main_ToolTip.SetToolTip(this.RotateMinus90_RadioButton, "Rotate zone left by 90 degrees");
        this.RotateMinus90_RadioButton.UseVisualStyleBackColor = true;

        this.CombRemovalOptions_FlowLayoutPanel.AutoSize = true;
        this.CombRemovalOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.CombRemovalOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.PerformCombRemoval_CheckBox);
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.Spacing_Label);
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.Spacing_TextBox);
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.Thickness_Label);
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.Thickness_TextBox);
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.Height_Label);
        this.CombRemovalOptions_FlowLayoutPanel.Controls.Add(this.Height_TextBox);
        this.CombRemovalOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.CombRemovalOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 187);
        this.CombRemovalOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
        this.CombRemovalOptions_FlowLayoutPanel.Name = "CombRemovalOptions_FlowLayoutPanel";
        this.CombRemovalOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 54);
        this.CombRemovalOptions_FlowLayoutPanel.TabIndex = 2;
        this.CombRemovalOptions_FlowLayoutPanel.Click += new System.EventHandler(this.EnhancementControl_OnClick);
        this.CombRemovalOptions_FlowLayoutPanel.Enter += new System.EventHandler(this.EnhancementControl_OnEnter);

        this.PerformCombRemoval_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.PerformCombRemoval_CheckBox.AutoSize = true;
        this.CombRemovalOptions_FlowLayoutPanel.SetFlowBreak(this.PerformCombRemoval_CheckBox, true);
        this.PerformCombRemoval_CheckBox.Location = new System.Drawing.Point(3, 3);
        this.PerformCombRemoval_CheckBox.Name = "PerformCombRemoval_CheckBox";
        this.PerformCombRemoval_CheckBox.Size = new System.Drawing.Size(158, 19);
        this.PerformCombRemoval_CheckBox.TabIndex = 13;
        this.PerformCombRemoval_CheckBox.Text = "Perform Comb Removal";
        this.Main_ToolTip.SetToolTip(this.PerformCombRemoval_CheckBox, "Remove combs from the ICR field area");
        this.PerformCombRemoval_CheckBox.UseVisualStyleBackColor = true;
        this.PerformCombRemoval_CheckBox.CheckedChanged += new System.EventHandler(this.PerformCombRemoval_CheckBox_CheckedChanged);

        this.Spacing_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Spacing_Label.AutoSize = true;
        this.Spacing_Label.Enabled = false;
        this.Spacing_Label.Location = new System.Drawing.Point(15, 31);
        this.Spacing_Label.Margin = new System.Windows.Forms.Padding(15, 3, 0, 3);
        this.Spacing_Label.Name = "Spacing_Label";
        this.Spacing_Label.Size = new System.Drawing.Size(55, 15);
        this.Spacing_Label.TabIndex = 14;
        this.Spacing_Label.Text = "Spacing:";

        this.Spacing_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Spacing_TextBox.Enabled = false;
        this.Spacing_TextBox.Location = new System.Drawing.Point(70, 28);
        this.Spacing_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.Spacing_TextBox.Name = "Spacing_TextBox";
        this.Spacing_TextBox.Size = new System.Drawing.Size(63, 21);
        this.Spacing_TextBox.TabIndex = 15;
        this.Main_ToolTip.SetToolTip(this.Spacing_TextBox, "The typical distance (in pixels) between comb marks");
        this.Spacing_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Spacing_TextBox_KeyPress);

        this.Thickness_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Thickness_Label.AutoSize = true;
        this.Thickness_Label.Enabled = false;
        this.Thickness_Label.Location = new System.Drawing.Point(139, 31);
        this.Thickness_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        this.Thickness_Label.Name = "Thickness_Label";
        this.Thickness_Label.Size = new System.Drawing.Size(65, 15);
        this.Thickness_Label.TabIndex = 16;
        this.Thickness_Label.Text = "Thickness:";

        this.Thickness_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Thickness_TextBox.Enabled = false;
        this.Thickness_TextBox.Location = new System.Drawing.Point(204, 28);
        this.Thickness_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.Thickness_TextBox.Name = "Thickness_TextBox";
        this.Thickness_TextBox.Size = new System.Drawing.Size(63, 21);
        this.Thickness_TextBox.TabIndex = 17;
        this.Main_ToolTip.SetToolTip(this.Thickness_TextBox, "The typical thickness (in pixels) of the comb lines");
        this.Thickness_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Thickness_TextBox_KeyPress);

        this.Height_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Height_Label.AutoSize = true;
        this.Height_Label.Enabled = false;
        this.Height_Label.Location = new System.Drawing.Point(273, 31);
        this.Height_Label.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        this.Height_Label.Name = "Height_Label";
        this.Height_Label.Size = new System.Drawing.Size(46, 15);
        this.Height_Label.TabIndex = 18;
        this.Height_Label.Text = "Height:";

        this.Height_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.Height_TextBox.Enabled = false;
        this.Height_TextBox.Location = new System.Drawing.Point(319, 28);
        this.Height_TextBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.Height_TextBox.Name = "Height_TextBox";
        this.Height_TextBox.Size = new System.Drawing.Size(63, 21);
        this.Height_TextBox.TabIndex = 19;
        this.Main_ToolTip.SetToolTip(this.Height_TextBox, "The typical height (in pixels) of a comb mark");
        this.Height_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Height_TextBox_KeyPress);

        this.LineRemovalOptions_FlowLayoutPanel.AutoSize = true;
        this.LineRemovalOptions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.LineRemovalOptions_FlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.PerformBoxLineRemoval_CheckBox);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveHLinesMinLength_Label);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveHLinesMinLength_TextBox);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveVLinesMinLength_Label);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveVLinesMinLength_TextBox);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMaxThickness_Label);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMaxThickness_TextBox);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.LineMaxGap_Label);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMaxGap_TextBox);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesCharacterRepairSize_Label);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesCharacterRepairSize_TextBox);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMinimumAspectRatio_Label);
        this.LineRemovalOptions_FlowLayoutPanel.Controls.Add(this.RemoveLinesMinimumAspectRatio_TextBox);
        this.LineRemovalOptions_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.LineRemovalOptions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 247);
        this.LineRemovalOptions_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(500, 2);
        this.LineRemovalOptions_FlowLayoutPanel.Name = "LineRemovalOptions_FlowLayoutPanel";
        this.LineRemovalOptions_FlowLayoutPanel.Size = new System.Drawing.Size(500, 108);
        this.LineRemovalOptions_FlowLayoutPanel.TabIndex = 3;
    }
}
