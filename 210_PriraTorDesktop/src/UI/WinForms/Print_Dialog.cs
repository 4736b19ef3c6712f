/*
 * A WinForms print dialog that collects a page range, which annotation layers to print, full-page
 * or zoomed output and a printer, then sends the chosen pages to PrintUtil. ShowPrintDialog
 * selects the range button from the supplied options and shows the form with SetupForm as its
 * setup step, which fills the page boxes and records the page count. Range button changes run
 * SelectPageRange to fill or lock the page boxes and image-size choices. The Print handler turns
 * the boxes into zero-based indexes, slices SourcePages and closes with OK; a failure while
 * printing or picking a printer is logged and the dialog stays open.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Printing;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Printing;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms;

internal class Print_Dialog : FenveTia
{
    /// <summary>
    /// Falls back to PageRange whenever neither All Pages nor Current Page is checked.
    /// </summary>
    private PrintingPages PageRange => AllPages_RadioButton.Checked ? PrintingPages.WholeDocument : CurrentPage_RadioButton.Checked ? PrintingPages.CurrentPage : PrintingPages.PageRange;

    /// <summary>
    /// Falls back to displayed layers whenever neither No nor All Annotations is checked.
    /// </summary>
    private AnnotationsToPrint AnnotationLayers => NoAnnotations_RadioButton.Checked ? AnnotationsToPrint.NoAnnotationLayers : AllAnnotations_RadioButton.Checked ? AnnotationsToPrint.AllAnnotationLayers : AnnotationsToPrint.DisplayedAnnotationLayers;

    /// <summary>
    /// Set from SourcePages.Count in SetupForm; it is the upper bound for clamping page numbers and
    /// the default To value.
    /// </summary>
    private int _pageCount;
    /// <summary>
    /// Stays empty until Select Printer returns a printer, and is passed to PrintPages as it
    /// stands.
    /// </summary>
    private string _printerName = string.Empty;
    private PrintDialogOptions _printOptions;

    private System.ComponentModel.IContainer components;
    private GroupBox PrintRange_GroupBox;
    private TableLayoutPanel PrintRange_TableLayoutPanel;
    private GroupBox AnnotationLayers_GroupBox;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Cancel_Button;
    private Button Print_Button;
    private Button SelectPrinter_Button;
    private RadioButton AllPages_RadioButton;
    private RadioButton CurrentPage_RadioButton;
    private RadioButton Pages_RadioButton;
    private TextBox PageFrom_TextBox;
    private TextBox PageTo_TextBox;
    private Label To_Label;
    private TableLayoutPanel AnnotationLayers_TableLayoutPanel;
    private RadioButton NoAnnotations_RadioButton;
    private RadioButton AllAnnotations_RadioButton;
    private RadioButton DisplayedAnnotations_RadioButton;
    private GroupBox ImageSize_GroupBox;
    private TableLayoutPanel ImageSize_TableLayoutPanel;
    private RadioButton FullPage_RadioButton;
    private RadioButton AsZoomed_RadioButton;
    private ToolTip Main_ToolTip;
    private TableLayoutPanel Main_TableLayoutPanel;

    public Print_Dialog(PriraTor.Core.Common.AppContext app_context, PrintDialogOptions print_options, ILogger logger) : base(app_context, logger)
    {
        _printOptions = print_options;
        InitializeComponent();
    }

    public DialogResult ShowPrintDialog(IWin32Window owner)
    {
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Print";
        // Checking a button here can raise CheckedChanged and run SelectPageRange before
        // SetupForm, so SetupForm's page box text is written after it.
        switch (_printOptions.PrintPages)
        {
            case PrintingPages.WholeDocument:
                AllPages_RadioButton.Checked = true;
                break;
            case PrintingPages.CurrentPage:
                CurrentPage_RadioButton.Checked = true;
                break;
            case PrintingPages.PageRange:
                Pages_RadioButton.Checked = true;
                break;
        }
        return ShowOIDialog(owner, SetupForm, null);
    }

    private bool SetupForm()
    {
        PageFrom_TextBox.Text = "1";
        _pageCount = _printOptions.SourcePages.Count;
        PageTo_TextBox.Text = _pageCount.ToString();
        return true;
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// When zoom is disabled, Full Page is forced and both image-size buttons are locked, and the
    /// page boxes are left as they are. Otherwise the whole document shows 1 to the page count in
    /// locked boxes, the current page shows its one-based number in both boxes (PageIndex 4 shows 5
    /// to 5), and a range unlocks the boxes and keeps their text.
    /// </summary>
    private void SelectPageRange()
    {
        if (!_printOptions.ZoomEnabled)
        {
            FullPage_RadioButton.Enabled = false;
            FullPage_RadioButton.Checked = true;
            AsZoomed_RadioButton.Enabled = false;
        }
        else
        {
            switch (PageRange)
            {
                case PrintingPages.WholeDocument:
                    FullPage_RadioButton.Enabled = false;
                    FullPage_RadioButton.Checked = true;
                    AsZoomed_RadioButton.Enabled = false;
                    PageFrom_TextBox.Text = "1";
                    PageFrom_TextBox.Enabled = false;
                    PageTo_TextBox.Text = _pageCount.ToString();
                    PageTo_TextBox.Enabled = false;
                    break;

                case PrintingPages.CurrentPage:
                    FullPage_RadioButton.Enabled = true;
                    AsZoomed_RadioButton.Enabled = true;
                    PageFrom_TextBox.Text = (_printOptions.PageIndex + 1).ToString();
                    PageFrom_TextBox.Enabled = false;
                    PageTo_TextBox.Text = (_printOptions.PageIndex + 1).ToString();
                    PageTo_TextBox.Enabled = false;
                    break;

                case PrintingPages.PageRange:
                    FullPage_RadioButton.Enabled = true;
                    AsZoomed_RadioButton.Enabled = true;
                    PageFrom_TextBox.Enabled = true;
                    PageTo_TextBox.Enabled = true;
                    break;
            }
        }
    }

    private void AllPages_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        SelectPageRange();
    }

    private void CurrentPage_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        SelectPageRange();
    }

    private void Pages_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        SelectPageRange();
    }

    private void PageFrom_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        FormUtil.AllowDigitsOnly(sender, e, true);
    }

    private void PageTo_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        FormUtil.AllowDigitsOnly(sender, e, true);
    }

    private void SelectPrinter_Button_Click(object sender, EventArgs e)
    {
        try
        {
            using Drarivan.PrintProSdk.PrintPro printPro = new();
            ((IPrintProControl)ExternalLicensingProxy.Instance).Unlock(printPro);
            // A null result leaves any previously chosen printer name in place.
            Drarivan.PrintProSdk.Printer printer = Drarivan.PrintProSdk.Printer.SelectPrinter(printPro, true);
            if (printer != null) _printerName = printer.Name;
        }
        catch (Exception ex)
        {
            // Errors from the printer SDK are logged and the dialog stays open.
            _logger.LogError("{ex}", ex);
        }
    }

    private void Print_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Blank boxes become "1" so int.Parse has text to read; a blank To box therefore means
            // page 1, not the last page.
            FormUtil.SetTextBoxIfBlank(PageFrom_TextBox, "1");
            FormUtil.SetTextBoxIfBlank(PageTo_TextBox, "1");

            // One-based input is clamped and made zero-based: with 10 pages, From "0" gives index
            // 0 and To "25" gives index 9. If From is greater than To, for example 7 and 3, Take
            // gets -3 and yields no pages. Digit strings too long for an int make int.Parse throw,
            // and the catch below logs it.
            int sourcePageIndexFrom = int.Parse(PageFrom_TextBox.Text).Clamp(1, _pageCount) - 1;
            int sourcePageIndexTo = int.Parse(PageTo_TextBox.Text).Clamp(1, _pageCount) - 1;

            using (PrintUtil printUtil = new(_logger))
            {
                var cropRect = _printOptions.CropRect;
                var zoomType = AsZoomed_RadioButton.Checked ? PrintingZoomTypes.ZoomedArea : PrintingZoomTypes.FullPage;

                // Current Page ignores the boxes and takes the page at PageIndex; the whole
                // document takes every source page.
                IEnumerable<PrintSourcePage> pages = PageRange switch
                {
                    PrintingPages.CurrentPage => _printOptions.SourcePages.Skip(_printOptions.PageIndex).Take(1).ToList(),
                    PrintingPages.PageRange => _printOptions.SourcePages.Skip(sourcePageIndexFrom).Take(sourcePageIndexTo - sourcePageIndexFrom + 1).ToList(),
                    _ => _printOptions.SourcePages.ToList(),
                };
                printUtil.PrintPages(pages, _printerName, AnnotationLayers, zoomType, cropRect);
            }

            // Reached only if PrintPages returns without throwing; an exception skips this, so the
            // dialog stays open.
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// components owns the ToolTip created in InitializeComponent.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Defaults (All Pages, All Annotations, Full Page) are checked before the CheckedChanged
    /// handlers are attached, so building the form does not run SelectPageRange.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        PrintRange_GroupBox = new GroupBox();
        PrintRange_TableLayoutPanel = new TableLayoutPanel();
        AllPages_RadioButton = new RadioButton();
        CurrentPage_RadioButton = new RadioButton();
        Pages_RadioButton = new RadioButton();
        PageFrom_TextBox = new TextBox();
        PageTo_TextBox = new TextBox();
        To_Label = new Label();
        AnnotationLayers_GroupBox = new GroupBox();
        AnnotationLayers_TableLayoutPanel = new TableLayoutPanel();
        NoAnnotations_RadioButton = new RadioButton();
        AllAnnotations_RadioButton = new RadioButton();
        DisplayedAnnotations_RadioButton = new RadioButton();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Cancel_Button = new Button();
        Print_Button = new Button();
        SelectPrinter_Button = new Button();
        ImageSize_GroupBox = new GroupBox();
        ImageSize_TableLayoutPanel = new TableLayoutPanel();
        FullPage_RadioButton = new RadioButton();
        AsZoomed_RadioButton = new RadioButton();
        Main_ToolTip = new ToolTip(components);
        Main_TableLayoutPanel = new TableLayoutPanel();
        PrintRange_GroupBox.SuspendLayout();
        PrintRange_TableLayoutPanel.SuspendLayout();
        AnnotationLayers_GroupBox.SuspendLayout();
        AnnotationLayers_TableLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        ImageSize_GroupBox.SuspendLayout();
        ImageSize_TableLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        //
        // PrintRange_GroupBox
        //
        PrintRange_GroupBox.AutoSize = true;
        PrintRange_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(PrintRange_GroupBox, 2);
        PrintRange_GroupBox.Controls.Add(PrintRange_TableLayoutPanel);
        PrintRange_GroupBox.Dock = DockStyle.Fill;
        PrintRange_GroupBox.Location = new Point(3, 3);
        PrintRange_GroupBox.Name = "PrintRange_GroupBox";
        PrintRange_GroupBox.Size = new Size(329, 115);
        PrintRange_GroupBox.TabIndex = 0;
        PrintRange_GroupBox.TabStop = false;
        PrintRange_GroupBox.Text = "Print Range";
        //
        // PrintRange_TableLayoutPanel
        //
        PrintRange_TableLayoutPanel.AutoSize = true;
        PrintRange_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        PrintRange_TableLayoutPanel.ColumnCount = 4;
        PrintRange_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrintRange_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrintRange_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrintRange_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        PrintRange_TableLayoutPanel.Controls.Add(AllPages_RadioButton, 0, 0);
        PrintRange_TableLayoutPanel.Controls.Add(CurrentPage_RadioButton, 0, 1);
        PrintRange_TableLayoutPanel.Controls.Add(Pages_RadioButton, 0, 2);
        PrintRange_TableLayoutPanel.Controls.Add(PageFrom_TextBox, 1, 2);
        PrintRange_TableLayoutPanel.Controls.Add(PageTo_TextBox, 3, 2);
        PrintRange_TableLayoutPanel.Controls.Add(To_Label, 2, 2);
        PrintRange_TableLayoutPanel.Dock = DockStyle.Fill;
        PrintRange_TableLayoutPanel.Location = new Point(3, 17);
        PrintRange_TableLayoutPanel.Name = "PrintRange_TableLayoutPanel";
        PrintRange_TableLayoutPanel.RowCount = 4;
        PrintRange_TableLayoutPanel.RowStyles.Add(new RowStyle());
        PrintRange_TableLayoutPanel.RowStyles.Add(new RowStyle());
        PrintRange_TableLayoutPanel.RowStyles.Add(new RowStyle());
        PrintRange_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        PrintRange_TableLayoutPanel.Size = new Size(323, 95);
        PrintRange_TableLayoutPanel.TabIndex = 0;
        //
        // AllPages_RadioButton
        //
        AllPages_RadioButton.AutoSize = true;
        AllPages_RadioButton.Checked = true;
        AllPages_RadioButton.Location = new Point(3, 3);
        AllPages_RadioButton.Name = "AllPages_RadioButton";
        AllPages_RadioButton.Size = new Size(76, 19);
        AllPages_RadioButton.TabIndex = 0;
        AllPages_RadioButton.TabStop = true;
        AllPages_RadioButton.Text = "All Pages";
        Main_ToolTip.SetToolTip(AllPages_RadioButton, "Print all pages in the document");
        AllPages_RadioButton.UseVisualStyleBackColor = true;
        AllPages_RadioButton.CheckedChanged += AllPages_RadioButton_CheckedChanged;
        //
        // CurrentPage_RadioButton
        //
        CurrentPage_RadioButton.AutoSize = true;
        CurrentPage_RadioButton.Location = new Point(3, 28);
        CurrentPage_RadioButton.Name = "CurrentPage_RadioButton";
        CurrentPage_RadioButton.Size = new Size(97, 19);
        CurrentPage_RadioButton.TabIndex = 1;
        CurrentPage_RadioButton.Text = "Current Page";
        Main_ToolTip.SetToolTip(CurrentPage_RadioButton, "Print the current page only");
        CurrentPage_RadioButton.UseVisualStyleBackColor = true;
        CurrentPage_RadioButton.CheckedChanged += CurrentPage_RadioButton_CheckedChanged;
        //
        // Pages_RadioButton
        //
        Pages_RadioButton.Anchor = AnchorStyles.Left;
        Pages_RadioButton.AutoSize = true;
        Pages_RadioButton.Location = new Point(3, 54);
        Pages_RadioButton.Name = "Pages_RadioButton";
        Pages_RadioButton.Size = new Size(60, 19);
        Pages_RadioButton.TabIndex = 2;
        Pages_RadioButton.Text = "Pages";
        Main_ToolTip.SetToolTip(Pages_RadioButton, "Print all pages in the specified range (inclusive)");
        Pages_RadioButton.UseVisualStyleBackColor = true;
        Pages_RadioButton.CheckedChanged += Pages_RadioButton_CheckedChanged;
        //
        // PageFrom_TextBox
        //
        PageFrom_TextBox.Anchor = AnchorStyles.Left;
        PageFrom_TextBox.Location = new Point(106, 53);
        PageFrom_TextBox.Name = "PageFrom_TextBox";
        PageFrom_TextBox.Size = new Size(41, 21);
        PageFrom_TextBox.TabIndex = 3;
        PageFrom_TextBox.TextAlign = HorizontalAlignment.Center;
        PageFrom_TextBox.KeyPress += PageFrom_TextBox_KeyPress;
        //
        // PageTo_TextBox
        //
        PageTo_TextBox.Anchor = AnchorStyles.Left;
        PageTo_TextBox.Location = new Point(180, 53);
        PageTo_TextBox.Name = "PageTo_TextBox";
        PageTo_TextBox.Size = new Size(41, 21);
        PageTo_TextBox.TabIndex = 4;
        PageTo_TextBox.TextAlign = HorizontalAlignment.Center;
        PageTo_TextBox.KeyPress += PageTo_TextBox_KeyPress;
        //
        // To_Label
        //
        To_Label.Anchor = AnchorStyles.Left;
        To_Label.AutoSize = true;
        To_Label.Location = new Point(153, 56);
        To_Label.Name = "To_Label";
        To_Label.Size = new Size(21, 15);
        To_Label.TabIndex = 5;
        To_Label.Text = "To";
        //
        // AnnotationLayers_GroupBox
        //
        AnnotationLayers_GroupBox.AutoSize = true;
        AnnotationLayers_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AnnotationLayers_GroupBox.Controls.Add(AnnotationLayers_TableLayoutPanel);
        AnnotationLayers_GroupBox.Dock = DockStyle.Fill;
        AnnotationLayers_GroupBox.Location = new Point(3, 124);
        AnnotationLayers_GroupBox.Name = "AnnotationLayers_GroupBox";
        AnnotationLayers_GroupBox.Size = new Size(161, 115);
        AnnotationLayers_GroupBox.TabIndex = 1;
        AnnotationLayers_GroupBox.TabStop = false;
        AnnotationLayers_GroupBox.Text = "Annotation Layers";
        //
        // AnnotationLayers_TableLayoutPanel
        //
        AnnotationLayers_TableLayoutPanel.AutoSize = true;
        AnnotationLayers_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AnnotationLayers_TableLayoutPanel.ColumnCount = 1;
        AnnotationLayers_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        AnnotationLayers_TableLayoutPanel.Controls.Add(NoAnnotations_RadioButton, 0, 0);
        AnnotationLayers_TableLayoutPanel.Controls.Add(AllAnnotations_RadioButton, 0, 1);
        AnnotationLayers_TableLayoutPanel.Controls.Add(DisplayedAnnotations_RadioButton, 0, 2);
        AnnotationLayers_TableLayoutPanel.Dock = DockStyle.Fill;
        AnnotationLayers_TableLayoutPanel.Location = new Point(3, 17);
        AnnotationLayers_TableLayoutPanel.Name = "AnnotationLayers_TableLayoutPanel";
        AnnotationLayers_TableLayoutPanel.RowCount = 4;
        AnnotationLayers_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AnnotationLayers_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AnnotationLayers_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AnnotationLayers_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        AnnotationLayers_TableLayoutPanel.Size = new Size(155, 95);
        AnnotationLayers_TableLayoutPanel.TabIndex = 0;
        //
        // NoAnnotations_RadioButton
        //
        NoAnnotations_RadioButton.AutoSize = true;
        NoAnnotations_RadioButton.Location = new Point(3, 3);
        NoAnnotations_RadioButton.Name = "NoAnnotations_RadioButton";
        NoAnnotations_RadioButton.Size = new Size(108, 19);
        NoAnnotations_RadioButton.TabIndex = 0;
        NoAnnotations_RadioButton.Text = "No Annotations";
        Main_ToolTip.SetToolTip(NoAnnotations_RadioButton, "Don't print annotations");
        NoAnnotations_RadioButton.UseVisualStyleBackColor = true;
        //
        // AllAnnotations_RadioButton
        //
        AllAnnotations_RadioButton.AutoSize = true;
        AllAnnotations_RadioButton.Checked = true;
        AllAnnotations_RadioButton.Location = new Point(3, 28);
        AllAnnotations_RadioButton.Name = "AllAnnotations_RadioButton";
        AllAnnotations_RadioButton.Size = new Size(105, 19);
        AllAnnotations_RadioButton.TabIndex = 1;
        AllAnnotations_RadioButton.TabStop = true;
        AllAnnotations_RadioButton.Text = "All Annotations";
        Main_ToolTip.SetToolTip(AllAnnotations_RadioButton, "Print all annotations on the selected pages");
        AllAnnotations_RadioButton.UseVisualStyleBackColor = true;
        //
        // DisplayedAnnotations_RadioButton
        //
        DisplayedAnnotations_RadioButton.AutoSize = true;
        DisplayedAnnotations_RadioButton.Location = new Point(3, 53);
        DisplayedAnnotations_RadioButton.Name = "DisplayedAnnotations_RadioButton";
        DisplayedAnnotations_RadioButton.Size = new Size(146, 19);
        DisplayedAnnotations_RadioButton.TabIndex = 2;
        DisplayedAnnotations_RadioButton.Text = "Displayed Annotations";
        Main_ToolTip.SetToolTip(DisplayedAnnotations_RadioButton, "Print only displayed annotations");
        DisplayedAnnotations_RadioButton.UseVisualStyleBackColor = true;
        //
        // Buttons_FlowLayoutPanel
        //
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 2);
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Print_Button);
        Buttons_FlowLayoutPanel.Controls.Add(SelectPrinter_Button);
        Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new Point(3, 245);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new Size(329, 36);
        Buttons_FlowLayoutPanel.TabIndex = 0;
        Buttons_FlowLayoutPanel.WrapContents = false;
        //
        // Cancel_Button
        //
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.Location = new Point(231, 3);
        Cancel_Button.MinimumSize = new Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(95, 30);
        Cancel_Button.TabIndex = 0;
        Cancel_Button.Text = "&Cancel";
        Main_ToolTip.SetToolTip(Cancel_Button, "Cancel printing and close this screen");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        //
        // Print_Button
        //
        Print_Button.AutoSize = true;
        Print_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Print_Button.Location = new Point(130, 3);
        Print_Button.MinimumSize = new Size(95, 30);
        Print_Button.Name = "Print_Button";
        Print_Button.Size = new Size(95, 30);
        Print_Button.TabIndex = 2;
        Print_Button.Text = "&Print";
        Main_ToolTip.SetToolTip(Print_Button, "Print the document using the specified settings");
        Print_Button.UseVisualStyleBackColor = true;
        Print_Button.Click += Print_Button_Click;
        //
        // SelectPrinter_Button
        //
        SelectPrinter_Button.AutoSize = true;
        SelectPrinter_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        SelectPrinter_Button.Location = new Point(29, 3);
        SelectPrinter_Button.MinimumSize = new Size(95, 30);
        SelectPrinter_Button.Name = "SelectPrinter_Button";
        SelectPrinter_Button.Size = new Size(95, 30);
        SelectPrinter_Button.TabIndex = 1;
        SelectPrinter_Button.Text = "&Select Printer";
        Main_ToolTip.SetToolTip(SelectPrinter_Button, "Select a printer to print with");
        SelectPrinter_Button.UseVisualStyleBackColor = true;
        SelectPrinter_Button.Click += SelectPrinter_Button_Click;
        //
        // ImageSize_GroupBox
        //
        ImageSize_GroupBox.AutoSize = true;
        ImageSize_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ImageSize_GroupBox.Controls.Add(ImageSize_TableLayoutPanel);
        ImageSize_GroupBox.Dock = DockStyle.Fill;
        ImageSize_GroupBox.Location = new Point(170, 124);
        ImageSize_GroupBox.Name = "ImageSize_GroupBox";
        ImageSize_GroupBox.Size = new Size(162, 115);
        ImageSize_GroupBox.TabIndex = 2;
        ImageSize_GroupBox.TabStop = false;
        ImageSize_GroupBox.Text = "Image Size";
        //
        // ImageSize_TableLayoutPanel
        //
        ImageSize_TableLayoutPanel.AutoSize = true;
        ImageSize_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ImageSize_TableLayoutPanel.ColumnCount = 1;
        ImageSize_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        ImageSize_TableLayoutPanel.Controls.Add(FullPage_RadioButton, 0, 0);
        ImageSize_TableLayoutPanel.Controls.Add(AsZoomed_RadioButton, 0, 1);
        ImageSize_TableLayoutPanel.Dock = DockStyle.Fill;
        ImageSize_TableLayoutPanel.Location = new Point(3, 17);
        ImageSize_TableLayoutPanel.Name = "ImageSize_TableLayoutPanel";
        ImageSize_TableLayoutPanel.RowCount = 3;
        ImageSize_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ImageSize_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ImageSize_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        ImageSize_TableLayoutPanel.Size = new Size(156, 95);
        ImageSize_TableLayoutPanel.TabIndex = 0;
        //
        // FullPage_RadioButton
        //
        FullPage_RadioButton.AutoSize = true;
        FullPage_RadioButton.Checked = true;
        FullPage_RadioButton.Location = new Point(3, 3);
        FullPage_RadioButton.Name = "FullPage_RadioButton";
        FullPage_RadioButton.Size = new Size(77, 19);
        FullPage_RadioButton.TabIndex = 0;
        FullPage_RadioButton.TabStop = true;
        FullPage_RadioButton.Text = "Full Page";
        Main_ToolTip.SetToolTip(FullPage_RadioButton, "Print the full page");
        FullPage_RadioButton.UseVisualStyleBackColor = true;
        //
        // AsZoomed_RadioButton
        //
        AsZoomed_RadioButton.AutoSize = true;
        AsZoomed_RadioButton.Location = new Point(3, 28);
        AsZoomed_RadioButton.Name = "AsZoomed_RadioButton";
        AsZoomed_RadioButton.Size = new Size(87, 19);
        AsZoomed_RadioButton.TabIndex = 1;
        AsZoomed_RadioButton.Text = "As Zoomed";
        Main_ToolTip.SetToolTip(AsZoomed_RadioButton, "Print only the parts of the page visible in the zoomed area");
        AsZoomed_RadioButton.UseVisualStyleBackColor = true;
        //
        // Main_TableLayoutPanel
        //
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
        Main_TableLayoutPanel.Controls.Add(AnnotationLayers_GroupBox, 0, 1);
        Main_TableLayoutPanel.Controls.Add(PrintRange_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(ImageSize_GroupBox, 1, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(335, 284);
        Main_TableLayoutPanel.TabIndex = 2;
        //
        // Print_Dialog
        //
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ClientSize = new Size(335, 284);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Microsoft Sans Serif", 9F);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new Size(341, 312);
        Name = "Print_Dialog";
        Text = "Print";
        PrintRange_GroupBox.ResumeLayout(false);
        PrintRange_GroupBox.PerformLayout();
        PrintRange_TableLayoutPanel.ResumeLayout(false);
        PrintRange_TableLayoutPanel.PerformLayout();
        AnnotationLayers_GroupBox.ResumeLayout(false);
        AnnotationLayers_GroupBox.PerformLayout();
        AnnotationLayers_TableLayoutPanel.ResumeLayout(false);
        AnnotationLayers_TableLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        ImageSize_GroupBox.ResumeLayout(false);
        ImageSize_GroupBox.PerformLayout();
        ImageSize_TableLayoutPanel.ResumeLayout(false);
        ImageSize_TableLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
