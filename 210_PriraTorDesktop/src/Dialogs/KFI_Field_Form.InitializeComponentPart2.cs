/*
 * Builds the second part of the dialog's control tree, in the designer's property-assignment
 * style. It sets up the bottom button bar and the Test, Plugin, Automation, field-action and
 * Output panels. Each block creates no objects: it configures controls that already exist as
 * fields, nests them into their parent panels or table cells, and wires their events to handlers
 * defined elsewhere in the partial class. The method must run after those fields are constructed.
 * It also depends on the layout suspension it opens at its start.
 */
using PriraTor.Desktop.Dialogs.Fields.CustomCheckBoxField;
using PriraTor.Desktop.Dialogs.Fields.CustomListBox;
using PriraTor.Desktop.Dialogs.Fields.CustomPictureBox;
using PriraTor.Desktop.Dialogs.Fields.ExcludeCharacters;
using PriraTor.Desktop.Dialogs.Fields.OutputOriginalFile;
using PriraTor.Desktop.Dialogs.Fields.TestAdhocZone;
using PriraTor.Desktop.Dialogs.PostProcStratos_Field.ExecuteStratosRule;
using PriraTor.Desktop.Dialogs.PostProcStratos_Field.SelectAliases;
using PriraTor.Data.Stores;
using PriraTor.Data.Updaters;
using PriraTor.Data.Validator;
using PriraTor.Data;
using PriraTor.Desktop.Appearance;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Dialogs.Credentials;
using PriraTor.Desktop.Dialogs.Database.SqlQuery;
using PriraTor.Desktop.Dialogs.Fields.ActionExecution.AddActionExecution;
using PriraTor.Desktop.Dialogs.Fields.ActionExecution.SkipFieldEvaluator;
using PriraTor.Desktop.Dialogs.Fields.ActionExecution;
using PriraTor.Desktop.Dialogs.Fields.Advanced.ManageLineMarkRecog;
using PriraTor.Desktop.Dialogs.Fields.Advanced.SelectDataTable;
using PriraTor.Desktop.Dialogs.Fields.Advanced.SelectDataTableColumn;
using PriraTor.Desktop.Dialogs.Fields.AlternativeEDRMS.DockMaximize;
using PriraTor.Desktop.Dialogs.Fields.AlternativeEDRMS.ManageAttributes;
using PriraTor.Desktop.Dialogs.Fields.AlternativeEDRMS.UpdateAttribute;
using PriraTor.Desktop.Dialogs.Fields.Automation.Validate;
using PriraTor.Desktop.Dialogs.Fields.BarcodeParsing.SharedBarcodeForm;
using PriraTor.Desktop.Dialogs.Fields.Database.SelectDatabase;
using PriraTor.Desktop.Dialogs.Fields.DocumentFields.KFI;
using PriraTor.Desktop.Dialogs.Fields.GridValue.AddCustomErrorMessage;
using PriraTor.Desktop.Dialogs.Fields.GridValue.DNN_TemplateParser;
using PriraTor.Desktop.Dialogs.Fields.GridValue.GridValue_Base;
using PriraTor.Desktop.Dialogs.Fields.GridValue.GridValue_ColumnSelector;
using PriraTor.Desktop.Dialogs.Fields.GridValue.GridValue_PageTaskMngr;
using PriraTor.Desktop.Dialogs.Fields.GridValue.GridView;
using PriraTor.Desktop.Dialogs.Fields.GridValue.GridView_ColumnSelector;
using PriraTor.Desktop.Dialogs.Fields.Input_DatabaseLookupColumns;
using PriraTor.Desktop.Dialogs.Fields.Input_ODBC_MultipleRecords2;
using PriraTor.Desktop.Dialogs.Fields.InputProperties.IndexZoneTemplate;
using PriraTor.Desktop.Dialogs.Fields.InputValue.InputValue_Above;
using PriraTor.Desktop.Dialogs.Fields.InputValue.InputValue_Below;
using PriraTor.Desktop.Dialogs.Fields.InputValue.InputValue_Left;
using PriraTor.Desktop.Dialogs.Fields.InputValue.InputValue_PageTaskMngr;
using PriraTor.Desktop.Dialogs.Fields.InputValue.InputValue_Relating;
using PriraTor.Desktop.Dialogs.Fields.InputValue.InputValue_Right;
using PriraTor.Desktop.Dialogs.Fields.NoZones;
using PriraTor.Desktop.Dialogs.Fields.OMR;
using PriraTor.Desktop.Dialogs.Fields.OutputTokenMapping;
using PriraTor.Desktop.Dialogs.Fields.Plugins.Connections.AddConnection;
using PriraTor.Desktop.Dialogs.Fields.Plugins.Connections.AddSourceDriver;
using PriraTor.Desktop.Dialogs.Fields.Plugins.Connections.ConnectionSelect;
using PriraTor.Desktop.Dialogs.Fields.Plugins.Connections.ListExistingConnections;
using PriraTor.Desktop.Dialogs.Fields.Plugins.Connections.ProcessDataExport;
using PriraTor.Desktop.Dialogs.Fields.Plugins.Coordinates;
using PriraTor.Desktop.Dialogs.Fields.PostProcessMacros.AdvancedExecuteRules;
using PriraTor.Desktop.Dialogs.Fields.PostProcessMacros.FilterCSVFile;
using PriraTor.Desktop.Dialogs.Fields.PostProcessMacros.UpdateFieldFromMapFile;
using PriraTor.Desktop.Dialogs.Fields.PostProcXPO_Field.ExecuteXPORule;
using PriraTor.Desktop.Dialogs.Fields.ProcessingProfile;
using PriraTor.Desktop.Dialogs.Fields.ProcessingProfile.Condition;
using PriraTor.Desktop.Dialogs.Fields.PropertyGridBase;
using PriraTor.Desktop.Dialogs.Fields.Rules.CustomEvaluation;
using PriraTor.Desktop.Dialogs.Fields.Rules.TestRuleFields;
using PriraTor.Desktop.Dialogs.Fields.Rules;
using PriraTor.Desktop.Dialogs.Fields.RulesSmartDocument.MRZDataRule;
using PriraTor.Desktop.Dialogs.Fields.RulesUsingFindPattern;
using PriraTor.Desktop.Dialogs.Fields.RulesUsingSql.CommandTestResults;
using PriraTor.Desktop.Dialogs.Fields.SmartDocument.Excel;
using PriraTor.Desktop.Dialogs.Fields.Sql.CompileSql;
using PriraTor.Desktop.Dialogs.Fields.Sql.FiltersTabPageRow;
using PriraTor.Desktop.Dialogs.Fields.Sql.TestFilter;
using PriraTor.Desktop.Dialogs.Fields.Sql.TestWhereClause;
using PriraTor.Desktop.Dialogs.Fields.TestRuleFields;
using PriraTor.Desktop.Dialogs.Fields.WM.Properties.DropDownList;
using PriraTor.Desktop.Dialogs.Fields.Automation.DefineAutomationFieldRequirement;
using PriraTor.Desktop.Dialogs.SetAreaSnapTolerance;
using PriraTor.Desktop.Extensions.IDataModelTConverter;
using PriraTor.Desktop.Extensions.StringExtensions;
using PriraTor.Desktop.Extensions.StringValidator;
using PriraTor.Desktop.Forms;
using PriraTor.Desktop.Global;
using PriraTor.Desktop.Helpers.List;
using PriraTor.Desktop.Services;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.PropertyGrid;
using PriraTor.Desktop.Utility.DragFileUtility;
using PriraTor.Desktop.Utility.OpenImageDialog;
using PriraTor.Desktop.Global.Enums;
using PriraTor.Desktop.Global.Functions;
using PriraTor.JobStatistics;
using PriraTor.Settings.Serialisers;
using PriraTor.Shared.Global;
using PriraTor.Sql;
using PriraTor.StringMaths;
using PriraTor.TaskJobController;
using PriraTor.Uploads;
using PriraTor.WebServices;
using PriraTor.Xml;
using FluentResults;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Linq;
using PriraTor.Desktop.Dialogs.DataMatrixBarcodeFields;
using PriraTor.Desktop.Dialogs.Macros_DataTableMacros.CreateDataTableMacro;
using PriraTor.Desktop.Dialogs.PostProcessMacros.CreateDataTableMacro_1;
using PriraTor.Desktop.Dialogs.PostProcessMacros.StratosRuleMacro;
using PriraTor.Desktop.Helpers.XPath.ExportToDataTableParams;
using PriraTor.Desktop.Dialogs.USI;
using PriraTor.DataCapture;
using PriraTor.Desktop.Dialogs.DataCaptureSettingsForm;
using PriraTor.Uploads.Contracts;
using PriraTor.ConnectorProxiesCommon;
using PriraTor.ConnectorProxiesCommon.XmlModels;
using PriraTor.Ocr;
using System.Xml.Serialization;
using PriraTor.Desktop.Utils.RecognitionTestFieldEditor;
using System.IO.Compression;
using static PriraTor.Desktop.Dialogs.PostProcessMacros.UpdateFieldFromMapFile.UpdateFieldFromMapFile_Form;
using System.Security.Policy;
using PriraTor.Helpers;
using static PriraTor.Desktop.Global.Defaults.FieldProcessingCondition;
using PriraTor.Desktop.Dialogs.Fields.ProcessingProfile.Condition.AddCondition;
using PriraTor.Desktop.Dialogs.Fields.ProcessingProfile.Condition.AddConditionGroup;
using PriraTor.Desktop.Dialogs.Fields.ConditionalProcessing.ConditionalProcessingSettings;
using ConditionalConfigurationSettings = PriraTor.Desktop.Global.Functions.DesktopGlobal.ConfigurationGroup.ConditionalConfigurationSettings;
using PriraTor.Desktop.Utils.Enums;
using PriraTor.Desktop.Dialogs.DataCaptureSettingsForm.PlaceholderStripping;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Utils.RosterTable;
using PriraTor.XPO;
using static PriraTor.Desktop.Global.Functions.DesktopGlobal;
using PriraTor.Integrations;
using PriraTor.Core;
using PriraTor.Recognition;
using PriraTor.Desktop.Services.PatchCode;
using System.ComponentModel.Design;
using PriraTor.Desktop.Dialogs.LoadProfile;
using PriraTor.Desktop.Dialogs.Fields.AlternativeEDRMS.ManageAttributes.AddAttributeDialog;
using PriraTor.Desktop.Dialogs.Navigation;
using PriraTor.Desktop.Dialogs.Action;
using PriraTor.Desktop.Dialogs.Fields.FileNameResolution;
using PriraTor.Desktop.Dialogs.Scan;
using PriraTor.Pdf;
using PriraTor.Desktop.Dialogs.MacroExecution;
using PriraTor.Desktop.Dialogs.Fields.FieldValidationMacro;
using PriraTor.Desktop.Dialogs.AddAdhocZonePenPlaceholder;
using PriraTor.Desktop.Helpers.XPath.ExportToDataTableParams.BatchProfileParams;
using PriraTor.Data.Exceptions;
using PriraTor.Data.Abstractions;
using PriraTor.Desktop.Dialogs.Fields.FieldColour;
using PriraTor.Desktop.Dialogs.Route;
using PriraTor.Desktop.Global.Functions.WaitCursor;
using PriraTor.Desktop.Utility.Ocr;
using PriraTor.Desktop.Document.WizardBusinessLogic;
using PriraTor.Desktop.Forms.Process_Tasks;
using PriraTor.Desktop.Forms.Process_Tasks.ChildClasses;
using PriraTor.UI.Wpf.Dialogs.WaitDialog;
using PriraTor.Shared.WaitDialog;
using PriraTor.Desktop.Global.Functions.WaitCursor.Impl;
using PriraTor.Discovery;
using PriraTor.Desktop.Dialogs.Fields.Automation.NavigationEvents;
using PriraTor.Desktop.Dialogs.Fields.Automation.testCurrentLicenseFromXPO;
using PriraTor.Desktop.Dialogs.Fields.Automation.SpellCheckerDictionaryEditor;
using PriraTor.Settings;
using PriraTor.Recognition.Contracts;

namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Field_Form
    {
        /// <summary>
        /// Suspends layout on the containers first so that the many size and position assignments
        /// do not trigger repeated relayouts. The BeginInit on bindingSource1 defers its
        /// initialisation in the same way; each suspend and BeginInit needs its matching resume or
        /// EndInit before the form is shown. The button bar flows right to left, so Cancel, added
        /// first, sits rightmost. Each later 95-pixel button with 3-pixel margins steps 101 pixels
        /// left: 692, 591, 490 and so on down to 86. GridToTooltipRatio's decimal bits
        /// {8,0,0,65536} carry scale 1, giving 0.8. In the Test table, columns share the free width
        /// 30/70, and the two image rows split the free height equally.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KFI_Field_Form));
            MICR_GroupBox.SuspendLayout();
            MICR_TableLayoutPanel.SuspendLayout();
            OMR_TabPage.SuspendLayout();
            OMR_GroupBox.SuspendLayout();
            OMR_TableLayoutPanel.SuspendLayout();
            LineMarkRecognition_TabPage.SuspendLayout();
            LineMarkRecognition_GroupBox.SuspendLayout();
            AdvancedRecognitionOptions_GroupBox.SuspendLayout();
            AdvancedRecognition_TableLayoutPanel.SuspendLayout();
            AllowMultipleAdhocSelections_FlowLayoutPanel.SuspendLayout();
            Action_TabPage.SuspendLayout();
            AlternativeEDRMS_TabPage.SuspendLayout();
            EDRMS_TableLayoutPanel.SuspendLayout();
            ConnectionSettings_GroupBox.SuspendLayout();
            Exception_TabPage.SuspendLayout();
            Exceptions_GroupBox.SuspendLayout();
            Exceptions_TableLayoutPanel.SuspendLayout();
            GridProfiles_ContextMenuStrip.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(bindingSource1)).BeginInit();
            DiscoveryProfileSets_ContextMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Next_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Previous_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Test_Button);
            Buttons_FlowLayoutPanel.Controls.Add(DefineZone_Button);
            Buttons_FlowLayoutPanel.Controls.Add(LoadDebug_Button);
            Buttons_FlowLayoutPanel.Controls.Add(EditNotes_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new Point(3, 602);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new Size(790, 36);
            Buttons_FlowLayoutPanel.TabIndex = 1;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(692, 3);
            Cancel_Button.MinimumSize = new Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 30);
            Cancel_Button.TabIndex = 0;
            Cancel_Button.Text = "&Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Cancel any changes");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new Point(591, 3);
            OK_Button.MinimumSize = new Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(95, 30);
            OK_Button.TabIndex = 1;
            OK_Button.Text = "&OK";
            Main_ToolTip.SetToolTip(OK_Button, "Save changes");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Next_Button
            // 
            Next_Button.AutoSize = true;
            Next_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Next_Button.Location = new Point(490, 3);
            Next_Button.MinimumSize = new Size(95, 30);
            Next_Button.Name = "Next_Button";
            Next_Button.Size = new Size(95, 30);
            Next_Button.TabIndex = 2;
            Next_Button.Text = "&Next";
            Main_ToolTip.SetToolTip(Next_Button, "Move to the next field");
            Next_Button.UseVisualStyleBackColor = true;
            Next_Button.Click += Next_Button_Click;
            // 
            // Previous_Button
            // 
            Previous_Button.AutoSize = true;
            Previous_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Previous_Button.Location = new Point(389, 3);
            Previous_Button.MinimumSize = new Size(95, 30);
            Previous_Button.Name = "Previous_Button";
            Previous_Button.Size = new Size(95, 30);
            Previous_Button.TabIndex = 3;
            Previous_Button.Text = "&Previous";
            Main_ToolTip.SetToolTip(Previous_Button, "Move to the previous field");
            Previous_Button.UseVisualStyleBackColor = true;
            Previous_Button.Click += Previous_Button_Click;
            // 
            // Test_Button
            // 
            Test_Button.AutoSize = true;
            Test_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Test_Button.Enabled = false;
            Test_Button.Location = new Point(288, 3);
            Test_Button.MinimumSize = new Size(95, 30);
            Test_Button.Name = "Test_Button";
            Test_Button.Size = new Size(95, 30);
            Test_Button.TabIndex = 4;
            Test_Button.Text = "&Test";
            Main_ToolTip.SetToolTip(Test_Button, "Test the BCR, ICR, OCR or OMR recognition of the zone");
            Test_Button.UseVisualStyleBackColor = true;
            Test_Button.Click += Test_Button_Click;
            // 
            // DefineZone_Button
            // 
            DefineZone_Button.AutoSize = true;
            DefineZone_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            DefineZone_Button.Location = new Point(187, 3);
            DefineZone_Button.MinimumSize = new Size(95, 30);
            DefineZone_Button.Name = "DefineZone_Button";
            DefineZone_Button.Size = new Size(95, 30);
            DefineZone_Button.TabIndex = 5;
            DefineZone_Button.Text = "&Define Zone";
            Main_ToolTip.SetToolTip(DefineZone_Button, "Define field area pixel co-ordinates on the image (left, top, right, bottom)");
            DefineZone_Button.UseVisualStyleBackColor = true;
            DefineZone_Button.Click += DefineZone_Button_Click;
            // 
            // LoadDebug_Button
            // 
            LoadDebug_Button.AutoSize = true;
            LoadDebug_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LoadDebug_Button.Location = new Point(86, 3);
            LoadDebug_Button.MinimumSize = new Size(95, 30);
            LoadDebug_Button.Name = "LoadDebug_Button";
            LoadDebug_Button.Size = new Size(95, 30);
            LoadDebug_Button.TabIndex = 6;
            LoadDebug_Button.Text = "&Load Debug";
            Main_ToolTip.SetToolTip(LoadDebug_Button, "Browse to load a debug image, rather than the template");
            LoadDebug_Button.UseVisualStyleBackColor = true;
            LoadDebug_Button.Click += LoadDebug_Button_Click;
            // 
            // EditNotes_Button
            // 
            EditNotes_Button.AutoSize = true;
            EditNotes_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            EditNotes_Button.Image = Properties.Resources.EditNotes;
            EditNotes_Button.ImageAlign = ContentAlignment.MiddleLeft;
            EditNotes_Button.Location = new Point(52, 3);
            EditNotes_Button.Margin = new Padding(6, 3, 3, 3);
            EditNotes_Button.MinimumSize = new Size(28, 28);
            EditNotes_Button.Name = "EditNotes_Button";
            EditNotes_Button.Size = new Size(28, 28);
            EditNotes_Button.TabIndex = 8;
            Main_ToolTip.SetToolTip(EditNotes_Button, "Edit Notes");
            EditNotes_Button.UseVisualStyleBackColor = true;
            EditNotes_Button.Click += EditNotes_Button_Click;
            // 
            // Test_TabPage
            // 
            Test_TabPage.Controls.Add(Test_GroupBox);
            Test_TabPage.Location = new Point(4, 24);
            Test_TabPage.Name = "Test_TabPage";
            Test_TabPage.Size = new Size(782, 565);
            Test_TabPage.TabIndex = 16;
            Test_TabPage.Text = "Test";
            Test_TabPage.UseVisualStyleBackColor = true;
            // 
            // Test_GroupBox
            // 
            Test_GroupBox.AutoSize = true;
            Test_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Test_GroupBox.Controls.Add(Test_TableLayoutPanel);
            Test_GroupBox.Dock = DockStyle.Fill;
            Test_GroupBox.Location = new Point(0, 0);
            Test_GroupBox.Name = "Test_GroupBox";
            Test_GroupBox.Size = new Size(782, 565);
            Test_GroupBox.TabIndex = 0;
            Test_GroupBox.TabStop = false;
            Test_GroupBox.Text = "Test";
            // 
            // RecognitionResult_TableLayoutPanel
            // 
            RecognitionResult_TableLayoutPanel.AutoSize = true;
            RecognitionResult_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            RecognitionResult_TableLayoutPanel.ColumnCount = 3;
            RecognitionResult_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            RecognitionResult_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            RecognitionResult_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            RecognitionResult_TableLayoutPanel.Controls.Add(TestConfidence_TextBox, 0, 1);
            RecognitionResult_TableLayoutPanel.Controls.Add(TestConfidence_Label, 0, 0);
            RecognitionResult_TableLayoutPanel.Controls.Add(TestFill_TextBox, 1, 1);
            RecognitionResult_TableLayoutPanel.Controls.Add(TestFill_Label, 1, 0);
            RecognitionResult_TableLayoutPanel.Location = new Point(3, 492);
            RecognitionResult_TableLayoutPanel.Name = "RecognitionResult_TableLayoutPanel";
            RecognitionResult_TableLayoutPanel.RowCount = 2;
            RecognitionResult_TableLayoutPanel.RowStyles.Add(new RowStyle());
            RecognitionResult_TableLayoutPanel.RowStyles.Add(new RowStyle());
            RecognitionResult_TableLayoutPanel.Size = new Size(158, 50);
            RecognitionResult_TableLayoutPanel.TabIndex = 1;
            // 
            // RecognitionResult_Label
            // 
            RecognitionResult_Label.Anchor = AnchorStyles.Left;
            RecognitionResult_Label.AutoSize = true;
            RecognitionResult_Label.Location = new Point(3, 374);
            RecognitionResult_Label.Margin = new Padding(3, 10, 3, 0);
            RecognitionResult_Label.Name = "RecognitionResult_Label";
            RecognitionResult_Label.Size = new Size(111, 15);
            RecognitionResult_Label.TabIndex = 0;
            RecognitionResult_Label.Text = "Recognition Result";
            // 
            // TestConfidence_Label
            // 
            TestConfidence_Label.Anchor = AnchorStyles.Left;
            TestConfidence_Label.AutoSize = true;
            TestConfidence_Label.Location = new Point(3, 0);
            TestConfidence_Label.Name = "TestConfidence_Label";
            TestConfidence_Label.Size = new Size(43, 15);
            TestConfidence_Label.TabIndex = 1;
            TestConfidence_Label.Text = "%Conf";
            // 
            // TestFill_Label
            // 
            TestFill_Label.Anchor = AnchorStyles.Left;
            TestFill_Label.AutoSize = true;
            TestFill_Label.Location = new Point(79, 0);
            TestFill_Label.Name = "TestFill_Label";
            TestFill_Label.Size = new Size(37, 15);
            TestFill_Label.TabIndex = 2;
            TestFill_Label.Text = "% Fill";
            // 
            // AfterValidation_Label
            // 
            AfterValidation_Label.Anchor = AnchorStyles.Left;
            AfterValidation_Label.AutoSize = true;
            AfterValidation_Label.Location = new Point(3, 424);
            AfterValidation_Label.Name = "AfterValidation_Label";
            AfterValidation_Label.Size = new Size(171, 30);
            AfterValidation_Label.TabIndex = 3;
            AfterValidation_Label.Text = "After Validation By Processing Rules";
            // 
            // BrowseDiscoveryOCRWorkList_Button
            // 
            BrowseDiscoveryOCRWorkList_Button.Location = new Point(740, 392);
            BrowseDiscoveryOCRWorkList_Button.Name = "BrowseDiscoveryOCRWorkList_Button";
            BrowseDiscoveryOCRWorkList_Button.Size = new Size(32, 29);
            BrowseDiscoveryOCRWorkList_Button.TabIndex = 5;
            BrowseDiscoveryOCRWorkList_Button.Text = "...";
            BrowseDiscoveryOCRWorkList_Button.UseVisualStyleBackColor = true;
            BrowseDiscoveryOCRWorkList_Button.Click += BrowseDiscoveryOCRWorkList_Button_Click;
            // 
            // RecognitionResult_TextBox
            // 
            RecognitionResult_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Test_TableLayoutPanel.SetColumnSpan(RecognitionResult_TextBox, 3);
            RecognitionResult_TextBox.Font = new Font("Microsoft Sans Serif", 14F);
            RecognitionResult_TextBox.Location = new Point(3, 392);
            RecognitionResult_TextBox.Name = "RecognitionResult_TextBox";
            RecognitionResult_TextBox.Size = new Size(731, 29);
            RecognitionResult_TextBox.TabIndex = 4;
            // 
            // TestConfidence_TextBox
            // 
            TestConfidence_TextBox.Font = new Font("Microsoft Sans Serif", 14F);
            TestConfidence_TextBox.Location = new Point(3, 18);
            TestConfidence_TextBox.Name = "TestConfidence_TextBox";
            TestConfidence_TextBox.Size = new Size(70, 29);
            TestConfidence_TextBox.TabIndex = 6;
            // 
            // TestFill_TextBox
            // 
            TestFill_TextBox.Font = new Font("Microsoft Sans Serif", 14F);
            TestFill_TextBox.Location = new Point(79, 18);
            TestFill_TextBox.Name = "TestFill_TextBox";
            TestFill_TextBox.Size = new Size(76, 29);
            TestFill_TextBox.TabIndex = 7;
            // 
            // AfterValidation_TextBox
            // 
            AfterValidation_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Test_TableLayoutPanel.SetColumnSpan(AfterValidation_TextBox, 3);
            AfterValidation_TextBox.Font = new Font("Microsoft Sans Serif", 14F);
            AfterValidation_TextBox.Location = new Point(3, 457);
            AfterValidation_TextBox.Name = "AfterValidation_TextBox";
            AfterValidation_TextBox.Size = new Size(731, 29);
            AfterValidation_TextBox.TabIndex = 8;
            // 
            // Test_TableLayoutPanel
            // 
            Test_TableLayoutPanel.ColumnCount = 4;
            Test_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            Test_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Test_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70F));
            Test_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Test_TableLayoutPanel.Controls.Add(RecognitionResult_Label, 0, 4);
            Test_TableLayoutPanel.Controls.Add(ImagePath_Label, 0, 2);
            Test_TableLayoutPanel.Controls.Add(TemplateImage_Label, 0, 0);
            Test_TableLayoutPanel.Controls.Add(AfterValidation_Label, 0, 6);
            Test_TableLayoutPanel.Controls.Add(AfterValidation_TextBox, 0, 7);
            Test_TableLayoutPanel.Controls.Add(RecognitionResult_TableLayoutPanel, 0, 8);
            Test_TableLayoutPanel.Controls.Add(TestBarcodeType_Label, 0, 9);
            Test_TableLayoutPanel.Controls.Add(ZoneAfterEnhancement_ImageXView, 2, 3);
            Test_TableLayoutPanel.Controls.Add(Template_ImageXView, 0, 1);
            Test_TableLayoutPanel.Controls.Add(ZoneAfterEnhancement_Label, 2, 2);
            Test_TableLayoutPanel.Controls.Add(ZoneBeforeEnhancement_ImageXView, 2, 1);
            Test_TableLayoutPanel.Controls.Add(RulerButton_CheckBox, 1, 1);
            Test_TableLayoutPanel.Controls.Add(Temp_ImageXView, 0, 3);
            Test_TableLayoutPanel.Controls.Add(flowLayoutPanel3, 2, 0);
            Test_TableLayoutPanel.Controls.Add(RecognitionResult_TextBox, 0, 5);
            Test_TableLayoutPanel.Controls.Add(BrowseDiscoveryOCRWorkList_Button, 3, 5);
            Test_TableLayoutPanel.Dock = DockStyle.Fill;
            Test_TableLayoutPanel.Location = new Point(3, 17);
            Test_TableLayoutPanel.Name = "Test_TableLayoutPanel";
            Test_TableLayoutPanel.RowCount = 9;
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Test_TableLayoutPanel.Size = new Size(776, 545);
            Test_TableLayoutPanel.TabIndex = 0;
            // 
            // ImagePath_Label
            // 
            ImagePath_Label.AutoSize = true;
            Test_TableLayoutPanel.SetColumnSpan(ImagePath_Label, 2);
            ImagePath_Label.Location = new Point(3, 185);
            ImagePath_Label.Name = "ImagePath_Label";
            ImagePath_Label.Size = new Size(105, 15);
            ImagePath_Label.TabIndex = 12;
            ImagePath_Label.Text = "ImagePath_Label";
            // 
            // TemplateImage_Label
            // 
            TemplateImage_Label.AutoSize = true;
            TemplateImage_Label.Location = new Point(3, 0);
            TemplateImage_Label.Name = "TemplateImage_Label";
            TemplateImage_Label.Size = new Size(97, 15);
            TemplateImage_Label.TabIndex = 0;
            TemplateImage_Label.Text = "Template Image";
            // 
            // ZoneAfterEnhancement_ImageXView
            // 
            ZoneAfterEnhancement_ImageXView.BackColor = Color.LightGray;
            Test_TableLayoutPanel.SetColumnSpan(ZoneAfterEnhancement_ImageXView, 2);
            ZoneAfterEnhancement_ImageXView.Dock = DockStyle.Fill;
            ZoneAfterEnhancement_ImageXView.Location = new Point(255, 203);
            ZoneAfterEnhancement_ImageXView.Name = "ZoneAfterEnhancement_ImageXView";
            ZoneAfterEnhancement_ImageXView.Size = new Size(518, 158);
            ZoneAfterEnhancement_ImageXView.TabIndex = 8;
            // 
            // Template_ImageXView
            // 
            Template_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.FitAlways;
            Template_ImageXView.BackColor = Color.LightGray;
            Template_ImageXView.Dock = DockStyle.Fill;
            Template_ImageXView.Location = new Point(3, 24);
            Template_ImageXView.Name = "Template_ImageXView";
            Template_ImageXView.Size = new Size(202, 158);
            Template_ImageXView.TabIndex = 7;
            Template_ImageXView.ZoomFactor = 2.8469228735840995E-07D;
            // 
            // ZoneBeforeEnhancement_Label
            // 
            ZoneBeforeEnhancement_Label.AutoSize = true;
            ZoneBeforeEnhancement_Label.Location = new Point(3, 0);
            ZoneBeforeEnhancement_Label.Name = "ZoneBeforeEnhancement_Label";
            ZoneBeforeEnhancement_Label.Size = new Size(154, 15);
            ZoneBeforeEnhancement_Label.TabIndex = 2;
            ZoneBeforeEnhancement_Label.Text = "Zone Before Enhancement";
            // 
            // ZoneAfterEnhancement_Label
            // 
            ZoneAfterEnhancement_Label.AutoSize = true;
            ZoneAfterEnhancement_Label.Dock = DockStyle.Bottom;
            ZoneAfterEnhancement_Label.Location = new Point(255, 185);
            ZoneAfterEnhancement_Label.Name = "ZoneAfterEnhancement_Label";
            ZoneAfterEnhancement_Label.Size = new Size(479, 15);
            ZoneAfterEnhancement_Label.TabIndex = 6;
            ZoneAfterEnhancement_Label.Text = "Zone After Enhancement";
            // 
            // Dimensions_Label
            // 
            Dimensions_Label.AutoSize = true;
            Dimensions_Label.Location = new Point(163, 0);
            Dimensions_Label.Name = "Dimensions_Label";
            Dimensions_Label.Size = new Size(111, 15);
            Dimensions_Label.TabIndex = 3;
            Dimensions_Label.Text = "Dimensions_Label";
            // 
            // TestBarcodeType_Label
            // 
            TestBarcodeType_Label.AutoSize = true;
            TestBarcodeType_Label.Location = new Point(368, 175);
            TestBarcodeType_Label.Name = "TestBarcodeType_Label";
            TestBarcodeType_Label.Size = new Size(0, 15);
            TestBarcodeType_Label.TabIndex = 9;
            // 
            // ZoneBeforeEnhancement_ImageXView
            // 
            ZoneBeforeEnhancement_ImageXView.BackColor = Color.LightGray;
            Test_TableLayoutPanel.SetColumnSpan(ZoneBeforeEnhancement_ImageXView, 2);
            ZoneBeforeEnhancement_ImageXView.Dock = DockStyle.Fill;
            ZoneBeforeEnhancement_ImageXView.Location = new Point(255, 24);
            ZoneBeforeEnhancement_ImageXView.Name = "ZoneBeforeEnhancement_ImageXView";
            ZoneBeforeEnhancement_ImageXView.Size = new Size(518, 158);
            ZoneBeforeEnhancement_ImageXView.TabIndex = 6;
            ZoneBeforeEnhancement_ImageXView.MouseDown += ZoneBeforeEnhancement_ImageXView_MouseDown;
            ZoneBeforeEnhancement_ImageXView.MouseMove += ZoneBeforeEnhancement_ImageXView_MouseMove;
            ZoneBeforeEnhancement_ImageXView.MouseUp += ZoneBeforeEnhancement_ImageXView_MouseUp;
            // 
            // RulerButton_CheckBox
            // 
            RulerButton_CheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            RulerButton_CheckBox.AutoSize = true;
            RulerButton_CheckBox.Image = (Image)Properties.Resources.Rulers;
            RulerButton_CheckBox.Location = new Point(211, 24);
            RulerButton_CheckBox.Name = "RulerButton_CheckBox";
            RulerButton_CheckBox.Size = new Size(38, 38);
            RulerButton_CheckBox.TabIndex = 11;
            RulerButton_CheckBox.UseVisualStyleBackColor = true;
            RulerButton_CheckBox.CheckedChanged += RulerButton_CheckBox_CheckedChanged;
            // 
            // Temp_ImageXView
            // 
            Temp_ImageXView.Dock = DockStyle.Fill;
            Temp_ImageXView.Location = new Point(3, 203);
            Temp_ImageXView.Name = "Temp_ImageXView";
            Temp_ImageXView.Size = new Size(202, 158);
            Temp_ImageXView.TabIndex = 13;
            Temp_ImageXView.Visible = false;
            // 
            // flowLayoutPanel3
            // 
            flowLayoutPanel3.AutoSize = true;
            flowLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel3.Controls.Add(ZoneBeforeEnhancement_Label);
            flowLayoutPanel3.Controls.Add(Dimensions_Label);
            flowLayoutPanel3.Location = new Point(255, 3);
            flowLayoutPanel3.Name = "flowLayoutPanel3";
            flowLayoutPanel3.Size = new Size(277, 15);
            flowLayoutPanel3.TabIndex = 14;
            // 
            // Plugin_TabPage
            // 
            Plugin_TabPage.Controls.Add(Plugin_GroupBox);
            Plugin_TabPage.Location = new Point(4, 24);
            Plugin_TabPage.Name = "Plugin_TabPage";
            Plugin_TabPage.Size = new Size(782, 565);
            Plugin_TabPage.TabIndex = 9;
            Plugin_TabPage.Text = "Plugin";
            Plugin_TabPage.UseVisualStyleBackColor = true;
            // 
            // Plugin_GroupBox
            // 
            Plugin_GroupBox.AutoSize = true;
            Plugin_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Plugin_GroupBox.Controls.Add(Plugin_PropertyGrid);
            Plugin_GroupBox.Dock = DockStyle.Fill;
            Plugin_GroupBox.Location = new Point(0, 0);
            Plugin_GroupBox.Name = "Plugin_GroupBox";
            Plugin_GroupBox.Size = new Size(782, 565);
            Plugin_GroupBox.TabIndex = 0;
            Plugin_GroupBox.TabStop = false;
            Plugin_GroupBox.Text = "Plugin";
            // 
            // Plugin_PropertyGrid
            // 
            Plugin_PropertyGrid.AutoAddMissingCategories = false;
            Plugin_PropertyGrid.AutoSize = true;
            Plugin_PropertyGrid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Plugin_PropertyGrid.Dock = DockStyle.Fill;
            Plugin_PropertyGrid.GridLinesColour = Color.FromArgb(241, 239, 226);
            Plugin_PropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
            Plugin_PropertyGrid.HeaderBackColour = Color.FromArgb(241, 239, 226);
            Plugin_PropertyGrid.HeaderForeColour = Color.FromArgb(113, 111, 100);
            Plugin_PropertyGrid.Location = new Point(3, 17);
            Plugin_PropertyGrid.Margin = new Padding(4);
            Plugin_PropertyGrid.Name = "Plugin_PropertyGrid";
            Plugin_PropertyGrid.ShowTooltipPopup = false;
            Plugin_PropertyGrid.Size = new Size(776, 545);
            Plugin_PropertyGrid.TabIndex = 0;
            Plugin_PropertyGrid.PropertyBrowsing += Plugin_PropertyGrid_PropertyBrowsing;
            Plugin_PropertyGrid.PropertyChanging += Plugin_PropertyGrid_PropertyChanging;
            Plugin_PropertyGrid.PropertyChanged += Plugin_PropertyGrid_PropertyChanged;
            // 
            // Automation_TabPage
            // 
            Automation_TabPage.Controls.Add(Automation_GroupBox);
            Automation_TabPage.Location = new Point(4, 24);
            Automation_TabPage.Name = "Automation_TabPage";
            Automation_TabPage.Padding = new Padding(3);
            Automation_TabPage.Size = new Size(782, 565);
            Automation_TabPage.TabIndex = 8;
            Automation_TabPage.Text = "Automation";
            Automation_TabPage.UseVisualStyleBackColor = true;
            // 
            // Automation_GroupBox
            // 
            Automation_GroupBox.AutoSize = true;
            Automation_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Automation_GroupBox.Controls.Add(AutomationSettings_TableLayoutPanel);
            Automation_GroupBox.Dock = DockStyle.Fill;
            Automation_GroupBox.Location = new Point(3, 3);
            Automation_GroupBox.Margin = new Padding(6);
            Automation_GroupBox.Name = "Automation_GroupBox";
            Automation_GroupBox.Size = new Size(776, 559);
            Automation_GroupBox.TabIndex = 0;
            Automation_GroupBox.TabStop = false;
            Automation_GroupBox.Text = "Automation";
            // 
            // AutomationSettings_TableLayoutPanel
            // 
            AutomationSettings_TableLayoutPanel.AutoScroll = true;
            AutomationSettings_TableLayoutPanel.AutoSize = true;
            AutomationSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AutomationSettings_TableLayoutPanel.ColumnCount = 4;
            AutomationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AutomationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AutomationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AutomationSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AutomationSettings_TableLayoutPanel.Controls.Add(AutoMoveToNextField_CheckBox, 0, 0);
            AutomationSettings_TableLayoutPanel.Controls.Add(AutoSubmitDocument_CheckBox, 0, 1);
            AutomationSettings_TableLayoutPanel.Controls.Add(AllowFieldValidationOverride_CheckBox, 0, 5);
            AutomationSettings_TableLayoutPanel.Controls.Add(ActivateAddZonePen_CheckBox, 0, 6);
            AutomationSettings_TableLayoutPanel.Controls.Add(Validation_Button, 0, 9);
            AutomationSettings_TableLayoutPanel.Controls.Add(IgnoreErrors_Label, 0, 10);
            AutomationSettings_TableLayoutPanel.Controls.Add(IgnoreErrors_TextBox, 2, 10);
            AutomationSettings_TableLayoutPanel.Controls.Add(SpellCheckInputData_Label, 0, 11);
            AutomationSettings_TableLayoutPanel.Controls.Add(SpellCheckDictionary_ComboBox, 2, 11);
            AutomationSettings_TableLayoutPanel.Controls.Add(FieldAppearsOnBatchHeader_CheckBox, 3, 11);
            AutomationSettings_TableLayoutPanel.Controls.Add(AutoCompleteDate_CheckBox, 0, 7);
            AutomationSettings_TableLayoutPanel.Controls.Add(AutoBrowseIntegration_ComboBox, 2, 2);
            AutomationSettings_TableLayoutPanel.Controls.Add(AutoBrowseIntegration_Label, 0, 2);
            AutomationSettings_TableLayoutPanel.Controls.Add(ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox, 0, 3);
            AutomationSettings_TableLayoutPanel.Controls.Add(SkipLookupWhenFieldAlreadyHasValue_CheckBox, 0, 4);
            AutomationSettings_TableLayoutPanel.Dock = DockStyle.Fill;
            AutomationSettings_TableLayoutPanel.Location = new Point(3, 17);
            AutomationSettings_TableLayoutPanel.Name = "AutomationSettings_TableLayoutPanel";
            AutomationSettings_TableLayoutPanel.RowCount = 17;
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AutomationSettings_TableLayoutPanel.Size = new Size(770, 539);
            AutomationSettings_TableLayoutPanel.TabIndex = 0;
            // 
            // AutoMoveToNextField_CheckBox
            // 
            AutoMoveToNextField_CheckBox.Anchor = AnchorStyles.Left;
            AutoMoveToNextField_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(AutoMoveToNextField_CheckBox, 4);
            AutoMoveToNextField_CheckBox.Location = new Point(3, 3);
            AutoMoveToNextField_CheckBox.Name = "AutoMoveToNextField_CheckBox";
            AutoMoveToNextField_CheckBox.Size = new Size(422, 19);
            AutoMoveToNextField_CheckBox.TabIndex = 0;
            AutoMoveToNextField_CheckBox.Text = "Automatically move to the next field after successfully processing this field";
            AutoMoveToNextField_CheckBox.UseVisualStyleBackColor = true;
            AutoMoveToNextField_CheckBox.CheckedChanged += AutoMoveToNextField_CheckBox_CheckedChanged;
            // 
            // AutoSubmitDocument_CheckBox
            // 
            AutoSubmitDocument_CheckBox.Anchor = AnchorStyles.Left;
            AutoSubmitDocument_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(AutoSubmitDocument_CheckBox, 4);
            AutoSubmitDocument_CheckBox.Location = new Point(3, 28);
            AutoSubmitDocument_CheckBox.Name = "AutoSubmitDocument_CheckBox";
            AutoSubmitDocument_CheckBox.Size = new Size(402, 19);
            AutoSubmitDocument_CheckBox.TabIndex = 1;
            AutoSubmitDocument_CheckBox.Text = "Automatically submit document after successfully processing this field";
            AutoSubmitDocument_CheckBox.UseVisualStyleBackColor = true;
            AutoSubmitDocument_CheckBox.CheckedChanged += AutoSubmitDocument_CheckBox_CheckedChanged;
            // 
            // AllowFieldValidationOverride_CheckBox
            // 
            AllowFieldValidationOverride_CheckBox.Anchor = AnchorStyles.Left;
            AllowFieldValidationOverride_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(AllowFieldValidationOverride_CheckBox, 2);
            AllowFieldValidationOverride_CheckBox.Location = new Point(3, 132);
            AllowFieldValidationOverride_CheckBox.Name = "AllowFieldValidationOverride_CheckBox";
            AllowFieldValidationOverride_CheckBox.Size = new Size(183, 19);
            AllowFieldValidationOverride_CheckBox.TabIndex = 3;
            AllowFieldValidationOverride_CheckBox.Text = "Allow field validation override";
            AllowFieldValidationOverride_CheckBox.UseVisualStyleBackColor = true;
            // 
            // ActivateAddZonePen_CheckBox
            // 
            ActivateAddZonePen_CheckBox.Anchor = AnchorStyles.Left;
            ActivateAddZonePen_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(ActivateAddZonePen_CheckBox, 2);
            ActivateAddZonePen_CheckBox.Location = new Point(3, 157);
            ActivateAddZonePen_CheckBox.Name = "ActivateAddZonePen_CheckBox";
            ActivateAddZonePen_CheckBox.Size = new Size(147, 19);
            ActivateAddZonePen_CheckBox.TabIndex = 4;
            ActivateAddZonePen_CheckBox.Text = "Activate Add Zone Pen";
            ActivateAddZonePen_CheckBox.UseVisualStyleBackColor = true;
            ActivateAddZonePen_CheckBox.CheckedChanged += ActivateAddZonePen_CheckBox_CheckedChanged;
            // 
            // Validation_Button
            // 
            Validation_Button.Anchor = AnchorStyles.Left;
            Validation_Button.AutoSize = true;
            Validation_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Validation_Button.Location = new Point(3, 207);
            Validation_Button.MinimumSize = new Size(95, 30);
            Validation_Button.Name = "Validation_Button";
            Validation_Button.Size = new Size(95, 30);
            Validation_Button.TabIndex = 6;
            Validation_Button.Text = "Validation";
            Validation_Button.UseVisualStyleBackColor = true;
            Validation_Button.Click += Validation_Button_Click;
            // 
            // IgnoreErrors_Label
            // 
            IgnoreErrors_Label.Anchor = AnchorStyles.Left;
            IgnoreErrors_Label.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(IgnoreErrors_Label, 2);
            IgnoreErrors_Label.Location = new Point(3, 246);
            IgnoreErrors_Label.Name = "IgnoreErrors_Label";
            IgnoreErrors_Label.Size = new Size(183, 15);
            IgnoreErrors_Label.TabIndex = 7;
            IgnoreErrors_Label.Text = "Ignore errors, replace them with:";
            // 
            // IgnoreErrors_TextBox
            // 
            IgnoreErrors_TextBox.Anchor = AnchorStyles.Left;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(IgnoreErrors_TextBox, 2);
            IgnoreErrors_TextBox.Location = new Point(227, 243);
            IgnoreErrors_TextBox.Name = "IgnoreErrors_TextBox";
            IgnoreErrors_TextBox.Size = new Size(315, 21);
            IgnoreErrors_TextBox.TabIndex = 8;
            // 
            // SpellCheckInputData_Label
            // 
            SpellCheckInputData_Label.Anchor = AnchorStyles.Left;
            SpellCheckInputData_Label.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(SpellCheckInputData_Label, 2);
            SpellCheckInputData_Label.Location = new Point(3, 274);
            SpellCheckInputData_Label.Name = "SpellCheckInputData_Label";
            SpellCheckInputData_Label.Size = new Size(218, 15);
            SpellCheckInputData_Label.TabIndex = 9;
            SpellCheckInputData_Label.Text = "Spell check input data using dictionary:";
            // 
            // SpellCheckDictionary_ComboBox
            // 
            SpellCheckDictionary_ComboBox.Anchor = AnchorStyles.Left;
            SpellCheckDictionary_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            SpellCheckDictionary_ComboBox.FormattingEnabled = true;
            SpellCheckDictionary_ComboBox.Location = new Point(227, 270);
            SpellCheckDictionary_ComboBox.Name = "SpellCheckDictionary_ComboBox";
            SpellCheckDictionary_ComboBox.Size = new Size(248, 23);
            SpellCheckDictionary_ComboBox.TabIndex = 10;
            // 
            // FieldAppearsOnBatchHeader_CheckBox
            // 
            FieldAppearsOnBatchHeader_CheckBox.Anchor = AnchorStyles.Left;
            FieldAppearsOnBatchHeader_CheckBox.AutoSize = true;
            FieldAppearsOnBatchHeader_CheckBox.Location = new Point(481, 272);
            FieldAppearsOnBatchHeader_CheckBox.Name = "FieldAppearsOnBatchHeader_CheckBox";
            FieldAppearsOnBatchHeader_CheckBox.Size = new Size(238, 19);
            FieldAppearsOnBatchHeader_CheckBox.TabIndex = 11;
            FieldAppearsOnBatchHeader_CheckBox.Text = "Field only appears on the batch header";
            FieldAppearsOnBatchHeader_CheckBox.UseVisualStyleBackColor = true;
            FieldAppearsOnBatchHeader_CheckBox.Visible = false;
            // 
            // AutoCompleteDate_CheckBox
            // 
            AutoCompleteDate_CheckBox.Anchor = AnchorStyles.Left;
            AutoCompleteDate_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(AutoCompleteDate_CheckBox, 2);
            AutoCompleteDate_CheckBox.Location = new Point(3, 182);
            AutoCompleteDate_CheckBox.Name = "AutoCompleteDate_CheckBox";
            AutoCompleteDate_CheckBox.Size = new Size(131, 19);
            AutoCompleteDate_CheckBox.TabIndex = 14;
            AutoCompleteDate_CheckBox.Text = "Auto complete date";
            Main_ToolTip.SetToolTip(AutoCompleteDate_CheckBox, "Enable this to auto complete the field value when the enter key is pressed");
            AutoCompleteDate_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoBrowseIntegration_ComboBox
            // 
            AutoBrowseIntegration_ComboBox.Anchor = AnchorStyles.Left;
            AutoBrowseIntegration_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AutoBrowseIntegration_ComboBox.FormattingEnabled = true;
            AutoBrowseIntegration_ComboBox.Location = new Point(227, 53);
            AutoBrowseIntegration_ComboBox.MinimumSize = new Size(160, 0);
            AutoBrowseIntegration_ComboBox.Name = "AutoBrowseIntegration_ComboBox";
            AutoBrowseIntegration_ComboBox.Size = new Size(160, 23);
            AutoBrowseIntegration_ComboBox.TabIndex = 15;
            Main_ToolTip.SetToolTip(AutoBrowseIntegration_ComboBox, resources.GetString("AutoBrowseIntegration_ComboBox.ToolTip"));
            // 
            // AutoBrowseIntegration_Label
            // 
            AutoBrowseIntegration_Label.Anchor = AnchorStyles.Left;
            AutoBrowseIntegration_Label.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(AutoBrowseIntegration_Label, 2);
            AutoBrowseIntegration_Label.Location = new Point(3, 57);
            AutoBrowseIntegration_Label.Name = "AutoBrowseIntegration_Label";
            AutoBrowseIntegration_Label.Size = new Size(182, 15);
            AutoBrowseIntegration_Label.TabIndex = 16;
            AutoBrowseIntegration_Label.Text = "Automatically show browse form";
            // 
            // ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox
            // 
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox, 4);
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Location = new Point(3, 82);
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Name = "ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox";
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Size = new Size(380, 19);
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.TabIndex = 17;
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Text = "Re-evaluate ODBC lookup when dependency field values change";
            Main_ToolTip.SetToolTip(ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox, "Always re-evaluate the ODBC lookup when any fields referenced by placeholders change, otherwise only when field is processed.");
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.UseVisualStyleBackColor = true;
            // 
            // SkipLookupWhenFieldAlreadyHasValue_CheckBox
            // 
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.AutoSize = true;
            AutomationSettings_TableLayoutPanel.SetColumnSpan(SkipLookupWhenFieldAlreadyHasValue_CheckBox, 3);
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.Location = new Point(3, 107);
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.Name = "SkipLookupWhenFieldAlreadyHasValue_CheckBox";
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.Size = new Size(355, 19);
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.TabIndex = 17;
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.Text = "Skip ODBC/Integration lookup when field already has a value";
            Main_ToolTip.SetToolTip(SkipLookupWhenFieldAlreadyHasValue_CheckBox, "Skips the ODBC/Integration lookup in field processing if a value has already been populated from another input source such as Recognition or Custom Extract.");
            SkipLookupWhenFieldAlreadyHasValue_CheckBox.UseVisualStyleBackColor = true;
            // 
            // FieldAction_GroupBox
            // 
            FieldAction_GroupBox.AutoSize = true;
            FieldAction_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FieldAction_GroupBox.Controls.Add(FieldAction_TableLayoutPanel);
            FieldAction_GroupBox.Dock = DockStyle.Fill;
            FieldAction_GroupBox.Location = new Point(3, 3);
            FieldAction_GroupBox.Margin = new Padding(6);
            FieldAction_GroupBox.Name = "FieldAction_GroupBox";
            FieldAction_GroupBox.Size = new Size(776, 559);
            FieldAction_GroupBox.TabIndex = 1;
            FieldAction_GroupBox.TabStop = false;
            FieldAction_GroupBox.Text = "Field Action";
            // 
            // FieldAction_TableLayoutPanel
            // 
            FieldAction_TableLayoutPanel.AutoSize = true;
            FieldAction_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FieldAction_TableLayoutPanel.ColumnCount = 1;
            FieldAction_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            FieldAction_TableLayoutPanel.Controls.Add(IgnoreIfPageIsMissing_CheckBox, 0, 3);
            FieldAction_TableLayoutPanel.Controls.Add(HideField_CheckBox, 0, 4);
            FieldAction_TableLayoutPanel.Controls.Add(HideAndSkipActions_GroupBox, 0, 2);
            FieldAction_TableLayoutPanel.Controls.Add(ProcessOrSkipActions_GroupBox, 0, 1);
            FieldAction_TableLayoutPanel.Controls.Add(EnableConditionalProcessing_CheckBox, 0, 0);
            FieldAction_TableLayoutPanel.Dock = DockStyle.Fill;
            FieldAction_TableLayoutPanel.Location = new Point(3, 17);
            FieldAction_TableLayoutPanel.Name = "FieldAction_TableLayoutPanel";
            FieldAction_TableLayoutPanel.RowCount = 6;
            FieldAction_TableLayoutPanel.RowStyles.Add(new RowStyle());
            FieldAction_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            FieldAction_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            FieldAction_TableLayoutPanel.RowStyles.Add(new RowStyle());
            FieldAction_TableLayoutPanel.RowStyles.Add(new RowStyle());
            FieldAction_TableLayoutPanel.RowStyles.Add(new RowStyle());
            FieldAction_TableLayoutPanel.Size = new Size(770, 539);
            FieldAction_TableLayoutPanel.TabIndex = 0;
            // 
            // IgnoreIfPageIsMissing_CheckBox
            // 
            IgnoreIfPageIsMissing_CheckBox.Anchor = AnchorStyles.Left;
            IgnoreIfPageIsMissing_CheckBox.AutoSize = true;
            IgnoreIfPageIsMissing_CheckBox.Location = new Point(15, 492);
            IgnoreIfPageIsMissing_CheckBox.Margin = new Padding(15, 3, 3, 3);
            IgnoreIfPageIsMissing_CheckBox.Name = "IgnoreIfPageIsMissing_CheckBox";
            IgnoreIfPageIsMissing_CheckBox.Size = new Size(160, 19);
            IgnoreIfPageIsMissing_CheckBox.TabIndex = 3;
            IgnoreIfPageIsMissing_CheckBox.Text = "Ignore If Page Is Missing";
            IgnoreIfPageIsMissing_CheckBox.UseVisualStyleBackColor = true;
            // 
            // HideField_CheckBox
            // 
            HideField_CheckBox.Anchor = AnchorStyles.Left;
            HideField_CheckBox.AutoSize = true;
            HideField_CheckBox.Location = new Point(15, 517);
            HideField_CheckBox.Margin = new Padding(15, 3, 3, 3);
            HideField_CheckBox.Name = "HideField_CheckBox";
            HideField_CheckBox.Size = new Size(82, 19);
            HideField_CheckBox.TabIndex = 4;
            HideField_CheckBox.Text = "Hide Field";
            HideField_CheckBox.UseVisualStyleBackColor = true;
            // 
            // HideAndSkipActions_GroupBox
            // 
            HideAndSkipActions_GroupBox.Controls.Add(HideAndSkipActions_GridView);
            HideAndSkipActions_GroupBox.Dock = DockStyle.Fill;
            HideAndSkipActions_GroupBox.Location = new Point(3, 260);
            HideAndSkipActions_GroupBox.Name = "HideAndSkipActions_GroupBox";
            HideAndSkipActions_GroupBox.Size = new Size(765, 226);
            HideAndSkipActions_GroupBox.TabIndex = 7;
            HideAndSkipActions_GroupBox.TabStop = false;
            HideAndSkipActions_GroupBox.Text = "Hide and skip field when";
            // 
            // HideAndSkipActions_GridView
            // 
            HideAndSkipActions_GridView.Dock = DockStyle.Fill;
            HideAndSkipActions_GridView.Location = new Point(3, 17);
            HideAndSkipActions_GridView.Margin = new Padding(4, 5, 4, 5);
            HideAndSkipActions_GridView.Name = "HideAndSkipActions_GridView";
            HideAndSkipActions_GridView.Size = new Size(759, 206);
            HideAndSkipActions_GridView.TabIndex = 6;
            // 
            // ProcessOrSkipActions_GroupBox
            // 
            ProcessOrSkipActions_GroupBox.Controls.Add(ProcessOrSkipActions_TableLayoutPanel);
            ProcessOrSkipActions_GroupBox.Dock = DockStyle.Fill;
            ProcessOrSkipActions_GroupBox.Location = new Point(3, 28);
            ProcessOrSkipActions_GroupBox.Name = "ProcessOrSkipActions_GroupBox";
            ProcessOrSkipActions_GroupBox.Size = new Size(765, 226);
            ProcessOrSkipActions_GroupBox.TabIndex = 8;
            ProcessOrSkipActions_GroupBox.TabStop = false;
            ProcessOrSkipActions_GroupBox.Text = "Process or skip field when";
            // 
            // ProcessOrSkipActions_TableLayoutPanel
            // 
            ProcessOrSkipActions_TableLayoutPanel.ColumnCount = 1;
            ProcessOrSkipActions_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            ProcessOrSkipActions_TableLayoutPanel.Controls.Add(FieldProcessAction_ComboBox, 0, 0);
            ProcessOrSkipActions_TableLayoutPanel.Controls.Add(ProcessOrSkipActions_GridView, 0, 1);
            ProcessOrSkipActions_TableLayoutPanel.Dock = DockStyle.Fill;
            ProcessOrSkipActions_TableLayoutPanel.Location = new Point(3, 17);
            ProcessOrSkipActions_TableLayoutPanel.Name = "ProcessOrSkipActions_TableLayoutPanel";
            ProcessOrSkipActions_TableLayoutPanel.RowCount = 2;
            ProcessOrSkipActions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ProcessOrSkipActions_TableLayoutPanel.RowStyles.Add(new RowStyle());
            ProcessOrSkipActions_TableLayoutPanel.Size = new Size(759, 206);
            ProcessOrSkipActions_TableLayoutPanel.TabIndex = 6;
            // 
            // FieldProcessAction_ComboBox
            // 
            FieldProcessAction_ComboBox.Anchor = AnchorStyles.Left;
            FieldProcessAction_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            FieldProcessAction_ComboBox.FormattingEnabled = true;
            FieldProcessAction_ComboBox.Location = new Point(3, 3);
            FieldProcessAction_ComboBox.Name = "FieldProcessAction_ComboBox";
            FieldProcessAction_ComboBox.Size = new Size(200, 23);
            FieldProcessAction_ComboBox.TabIndex = 0;
            // 
            // ProcessOrSkipActions_GridView
            // 
            ProcessOrSkipActions_GridView.Dock = DockStyle.Fill;
            ProcessOrSkipActions_GridView.Location = new Point(4, 34);
            ProcessOrSkipActions_GridView.Margin = new Padding(4, 5, 4, 5);
            ProcessOrSkipActions_GridView.Name = "ProcessOrSkipActions_GridView";
            ProcessOrSkipActions_GridView.Size = new Size(751, 182);
            ProcessOrSkipActions_GridView.TabIndex = 5;
            // 
            // EnableConditionalProcessing_CheckBox
            // 
            EnableConditionalProcessing_CheckBox.AutoSize = true;
            EnableConditionalProcessing_CheckBox.Location = new Point(3, 3);
            EnableConditionalProcessing_CheckBox.Name = "EnableConditionalProcessing_CheckBox";
            EnableConditionalProcessing_CheckBox.Size = new Size(230, 19);
            EnableConditionalProcessing_CheckBox.TabIndex = 9;
            EnableConditionalProcessing_CheckBox.Text = "Enable conditional processing of field";
            EnableConditionalProcessing_CheckBox.UseVisualStyleBackColor = true;
            EnableConditionalProcessing_CheckBox.CheckedChanged += EnableConditionalProcessing_CheckBox_CheckedChanged;
            // 
            // Output_TabPage
            // 
            Output_TabPage.Controls.Add(Output_TableLayoutPanel);
            Output_TabPage.Location = new Point(4, 24);
            Output_TabPage.Name = "Output_TabPage";
            Output_TabPage.Size = new Size(782, 565);
            Output_TabPage.TabIndex = 7;
            Output_TabPage.Text = "Output";
            Output_TabPage.UseVisualStyleBackColor = true;
            // 
            // Output_TableLayoutPanel
            // 
            Output_TableLayoutPanel.AutoSize = true;
            Output_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Output_TableLayoutPanel.ColumnCount = 1;
            Output_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Output_TableLayoutPanel.Controls.Add(OutputValue_GroupBox, 0, 0);
            Output_TableLayoutPanel.Controls.Add(ExecuteSQLStatement_GroupBox, 0, 2);
            Output_TableLayoutPanel.Controls.Add(UseOutputValue_GroupBox, 0, 1);
            Output_TableLayoutPanel.Controls.Add(OutputOriginalFile_GroupBox, 0, 3);
            Output_TableLayoutPanel.Dock = DockStyle.Fill;
            Output_TableLayoutPanel.Location = new Point(0, 0);
            Output_TableLayoutPanel.Name = "Output_TableLayoutPanel";
            Output_TableLayoutPanel.RowCount = 4;
            Output_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Output_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Output_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Output_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Output_TableLayoutPanel.Size = new Size(782, 565);
            Output_TableLayoutPanel.TabIndex = 3;
            // 
            // OutputValue_GroupBox
            // 
            OutputValue_GroupBox.AutoSize = true;
            OutputValue_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OutputValue_GroupBox.Controls.Add(OutputValue_TableLayoutPanel);
            OutputValue_GroupBox.Dock = DockStyle.Fill;
            OutputValue_GroupBox.Location = new Point(6, 6);
            OutputValue_GroupBox.Margin = new Padding(6);
            OutputValue_GroupBox.Name = "OutputValue_GroupBox";
            OutputValue_GroupBox.Size = new Size(770, 197);
            OutputValue_GroupBox.TabIndex = 0;
            OutputValue_GroupBox.TabStop = false;
            OutputValue_GroupBox.Text = "Output Value";
            // 
            // OutputValue_TableLayoutPanel
            // 
            OutputValue_TableLayoutPanel.AutoSize = true;
            OutputValue_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OutputValue_TableLayoutPanel.ColumnCount = 5;
            OutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            OutputValue_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        }
    }
}
