/*
 * Shows a page image beside an editable results grid for one grid-recognised field, and keeps that
 * grid in step with the current table of the field's grid document. The constructor stores the
 * page reference, the grid result and its GridTables document, then unlocks the imaging control.
 * Load builds the context menus and initialises the output and results grids.
 * ShowGridProcessingForm hooks the table events, installs a mouse message filter and runs the
 * dialog with SetupForm as its setup callback, then undoes each of these steps and writes the
 * outcome back onto the grid result. The table event handlers map table positions to DataGridView
 * positions through the Current table's Convert methods, and the flags _loadingCellValue and
 * _ignoreColumnWidthChangeLocks mark the moments when the form itself is changing the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Images.Drarivan;
using PriraTor.Ocr.Models;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Documents.Abstractions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
  internal partial class GridProcessing_Form : FenveTia
  {
    private const string IGNORE_ROW_TEXT = "Ignore row";
    private const string UN_IGNORE_ROW_TEXT = "Un-ignore row";
    private readonly KfiContext _kfiContext;
    /// <summary>
    /// Taken from field_context.FieldConfiguration; its Name, Index and AutoMergeOrphans values
    /// shape the title and toolbar in SetupForm.
    /// </summary>
    private readonly KfiFieldConfiguration _currentField;
    /// <summary>
    /// Not readonly; SetupForm checks that its Path exists before loading the image.
    /// </summary>
    private IFilePageReference _pageReference;
    private readonly IGridProfileManager _profileManager;
    private bool _matchCase;
    private bool _matchWholeWord;
    private bool _searchUp;

    /// <summary>
    /// Created lazily through ??= on first read and held in _lozengePainter, so later reads return
    /// the same instance.
    /// </summary>
    public LozengePainter LozengePainter => _lozengePainter ??= new LozengePainter();

    /// <summary>
    /// Starts at column 0, row 0 of the results DataGridView.
    /// </summary>
    private DataGridCellPosition _currentCell = new DataGridCellPosition(new DataGridColumnIndex(0),
      new DataGridRowIndex(0));

    /// <summary>
    /// Registered as an application-wide message filter only while ShowGridProcessingForm has the
    /// dialog open.
    /// </summary>
    private readonly MouseMessageFilter _mouseMessageFilter = new MouseMessageFilter();
    private string _findString = string.Empty;
    private string _replaceString = string.Empty;
    private bool _replaceMode = true;

    /// <summary>
    /// Receives the dialog's outcome: IsValid on OK, or the manual redirect flag otherwise.
    /// </summary>
    private readonly GridResult _gridResult;
    /// <summary>
    /// Same object as _gridResult.GridTables; its Current table feeds every table event handler and
    /// every position conversion in this form.
    /// </summary>
    private readonly GridDocument _gridDocument;

    // - Menu strips and Items
    private readonly ContextMenuStrip _gridMenu = new ContextMenuStrip();
    private ToolStripItem _insertRowAbove_MenuItem;
    private ToolStripItem _insertRowBelow_MenuItem;
    private ToolStripItem _splitRow_MenuItem;
    private ToolStripItem _duplicateRow_MenuItem;
    private ToolStripItem _mergeRowAbove_MenuItem;
    private ToolStripItem _mergeRowBelow_MenuItem;
    private ToolStripItem _ignoreRow_MenuItem;
    private ToolStripItem _deleteRow_MenuItem;
    private ToolStripItem _clearRow_MenuItem;
    private ToolStripItem _rowColumnSeparator_MenuItem;
    private ToolStripItem _insertColumnLeft_MenuItem;
    private ToolStripItem _insertColumnRight_MenuItem;
    private ToolStripItem _splitColumn_MenuItem;
    private ToolStripItem _mergeColumnLeft_MenuItem;
    private ToolStripItem _mergeColumnRight_MenuItem;
    private ToolStripItem _deleteColumn_MenuItem;
    private ToolStripItem _clearColumn_MenuItem;
    private ToolStripItem _copySeparator_MenuItem;
    private ToolStripItem _copyCellToAll_MenuItem;
    private ToolStripItem _copyCellToEmpty_MenuItem;
    private ToolStripItem _cellResetSeparator_MenuItem;
    private ToolStripItem _headerlessSeparator_MenuItem;
    private ToolStripMenuItem _headerless_MenuItem;
    private ToolStripItem _columnFormatTypeSeparator_MenuItem;
    private ToolStripMenuItem _columnFormatType_MenuItem;
    private ToolStripMenuItem _anyFormatType_MenuItem;
    private ToolStripMenuItem _currencyFormatType_MenuItem;
    private ToolStripMenuItem _dateFormatType_MenuItem;
    private ToolStripMenuItem _decimalFormatType_MenuItem;
    private ToolStripMenuItem _integerFormatType_MenuItem;
    private ToolStripItem _cellValidation_MenuItem; // Cell Assessment 
    private ToolStripItem _cellReset_MenuItem;
    private ToolStripItem _rowReset_MenuItem;
    private ToolStripItem _rowsSeparator_MenuItem;
    private ToolStripItem _deleteTrailingDataRows_MenuItem;

    private readonly List<ToolStripItem> _copyCellMenuItems = new List<ToolStripItem>();
    private readonly List<ToolStripItem> _columnFormatTypeMenuItems = new List<ToolStripItem>();
    private readonly List<ToolStripItem> _rowMenuItems = new List<ToolStripItem>();
    private readonly List<ToolStripItem> _columnMenuItems = new List<ToolStripItem>();
    private bool _isLoadingMapping;
    private bool _isResettingInputDocument;
    private bool _allowProcessing = true;
    /// <summary>
    /// Copied to _gridResult.ManualRedirectToExceptions only when the dialog closes with a result
    /// other than OK.
    /// </summary>
    private bool _manualRedirectToExceptions;
    private bool _resultsGridVisible;

    // - editing data fields
    private DataGridViewCell _sourceCell;
    private DataGridViewCell _targetCell;

    // Context Sensitive Menu Coordinates for line commands
    private Rectangle _dragBox;
    private Point _screenOffset;
    private int _firstDocumentIndex;
    private ToolStripItem _insertColumnLine_MenuItem;
    private ToolStripItem _deleteColumnLine_MenuItem;
    private ToolStripItem _insertRowLine_MenuItem;
    private ToolStripItem _deleteRowLine_MenuItem;
    private ToolStripItem _deleteTrailingRows_MenuItem;
    private ToolStripItem _toggleIgnoreRow_MenuItem;
    private readonly ContextMenuStrip _gridLinesMenu = new ContextMenuStrip();
    private ToolStripItem _imageContextSeparator_MenuItem;
    private ToolStripItem _insertColumnLineOnImage_MenuItem;
    private ToolStripItem _insertRowLineOnImage_MenuItem;
    private int _lastSelectedInputDocument = -1;
    /// <summary>
    /// Starts at -1, which lies outside every column.
    /// </summary>
    private DataGridColumnIndex _columnHeaderEditIndex = new DataGridColumnIndex(-1);
    private TextBox _columnHeaderEditControl;
    private TableLayoutPanel _columnHeaderEditPanel;
    private Font _existingDocumentFont;
    private Font _newDocumentFont;
    private Color _existingDocumentForeColour = Color.Black;

    /// <summary>
    /// Set by RefreshCellValue while it writes into the DataGridView; the CellValueChanged handler
    /// does nothing while this is true.
    /// </summary>
    private bool _loadingCellValue;

    private const bool USE_CUSTOM_CURSORS = true;

    private Element _userSelectionRectangle;

    /// <summary>
    /// The -1 indices here and on the next lines start outside every annotation line.
    /// </summary>
    private AnnotationColumnLineIndex _dragGridColumn = new AnnotationColumnLineIndex(-1);
    private AnnotationRowLineIndex _dragGridRow = new AnnotationRowLineIndex(-1);

    private AnnotationColumnLineIndex _targetColumnLine = new AnnotationColumnLineIndex(-1);
    private AnnotationRowLineIndex _targetRowLine = new AnnotationRowLineIndex(-1);

    private AnnotationCellPosition _targetImageCell;

    /// <summary>
    /// Starts at (-1, -1), outside the DataGridView.
    /// </summary>
    private DataGridCellPosition _mouseCell = new DataGridCellPosition(new DataGridColumnIndex(-1),
      new DataGridRowIndex(-1));

    // Private Coordinates
    private Point _dragStartCursorLocation;
    private Point _dragCursorLocation;
    private Rectangle _dragBoundary;
    private Point _lineMenuTargetLocation;
    private bool _allowMergeOrphans = true;
    private bool _formActivated = true;
    private DateTime _lastAutoScrollTime = DateTime.Now;
    private TableCellPosition _selectedCell;
    private bool _isManuallyDefiningGrid;
    private bool _isBrowsing;
    private GridAnnotation _gridAnnotation;
    private bool _skipValidation;
    private bool _isClosing;
    /// <summary>
    /// DataGridView column that receives a row's include flag from GetRowInclude when a table row
    /// is inserted.
    /// </summary>
    private int _includeColumnIndex;
    /// <summary>
    /// A counter rather than a bool, so nested column changes each add and remove their own lock;
    /// it is nonzero while a table event is changing the Columns collection.
    /// </summary>
    private int _ignoreColumnWidthChangeLocks;
    private int _maxDataColumnWidth;
    private int _lastMaxColumnChars;
    private int _lastDataFontScale;
    private Font _lastDataFont;
    private int _totalsRow;
    private int _checkRow;
    private int _differenceRow;
    private int _outputHeadersRow;
    private int _gridScrollLock;
    private LozengePainter _lozengePainter;
    /// <summary>
    /// Saved by AttachThisWindowToGridDocument and written back by RestoreGridDocumentOwnerWindow;
    /// attach must run first, or restore writes back the field's default value.
    /// </summary>
    private ConnectorUIContext _previousUiContext;
    private bool _updatingComboBoxListForCellBeginEdit;

    // - form controls
    private IContainer components;
    private GrabHandleSplitContainer Horizontal_SplitContainer;
    private GrabHandleSplitContainer Vertical_SplitContainer;
    private ImageXView Main_ImageXView;
    private ToolStrip Tools_ToolStrip;
    private ToolStripButton ZoomIn_ToolStripButton;
    private ToolStripButton ZoomOut_ToolStripButton;
    private ImagXpress ImagXpress_Control;
    private NotateXpress NotateXpress_Control;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Cancel_Button;
    private Button Reload_Button;
    private TextBox Details_TextBox;
    private GroupBox Results_GroupBox;
    private StyledDataGridView Results_DataGridView;
    private Button FindReplace_Button;
    private TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.Timer UserSelect_Timer;
    private EvdaNix GridInfo_TabControl;
    private TabPage Details_TabPage;
    private Label NewName_Label;
    private TextBox NewName_TextBox;
    private Label Description_Label;
    private TextBox Description_TextBox;
    private Label InputDocument_Label;
    private ComboBox InputDocument_ComboBox;
    private TableLayoutPanel Grid_TableLayoutPanel;
    private ToolTip Main_ToolTip;
    private FlowLayoutPanel Right_FlowLayoutPanel;
    private Button Route_Button;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton MergeOrphans_ToolStripButton;
    private ToolStripButton Define_ToolStripButton;
    private Button NextPage_Button;
    private TextBox PageNumber_TextBox;
    private Button PreviousPage_Button;
    private ToolStripButton Clear_ToolStripButton;
    private DropDownButton Advanced_DropDownButton;
    private System.Windows.Forms.Timer Refocus_Timer;
    private ToolStripDropDownButton Testing_DropDownButton;
    private ToolStripMenuItem TestOutput_MenuItem;
    private ToolStripMenuItem Details_MenuItem;
    private TableLayoutPanel Image_TableLayoutPanel;
    private Button Submit_Button;
    private StyledDataGridView Output_DataGridView;

    /// <summary>
    /// Only profile_manager is null-checked. field_context and grid_result are dereferenced
    /// directly, so passing null for either throws NullReferenceException.
    /// </summary>
    public GridProcessing_Form(PriraTor.Core.Common.AppContext app_context, IFilePageReference page_reference, GridResult grid_result,
      KfiContext kfi_context, KfiFieldContext field_context, IGridProfileManager profile_manager, Microsoft.Extensions.Logging.ILogger logger)
      : base(app_context, logger)
    {
      _pageReference = page_reference;
      _kfiContext = kfi_context;
      _currentField = field_context.FieldConfiguration;

      _profileManager = profile_manager ?? throw new ArgumentNullException(nameof(profile_manager));
      _gridResult = grid_result;
      _gridDocument = grid_result.GridTables;
      // InitializeComponent must run before UnlockControls, because the unlock call needs
      // ImagXpress_Control to exist.
      InitializeComponent();
      UnlockControls();
    }
    private void GridProcessing_Form_Load(object sender, EventArgs e)
    {
      // The three menus are built before the output and results grids are initialised.
      CreateGridMenu();
      CreateGridLinesMenu();
      CreateImageMenu();
      InitialiseOutputGrid();
      InitialiseResultsGrid();
    }

    private void GridProcessing_Form_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Persists both splitter positions and the details panel state to AppConfig, where
      // SetSplitterDistances and SetupForm read them when the form is next shown.
      _isClosing = true;
      _appContext.AppConfig.GridHorizontalSplitterPosition = Horizontal_SplitContainer.SplitterDistance;
      _appContext.AppConfig.GridVerticalSplitterPosition = Vertical_SplitContainer.SplitterDistance;
      // Stored inverted: a collapsed Panel2 means the details panel is not shown.
      _appContext.AppConfig.GridShowDetailsPanel = !Vertical_SplitContainer.Panel2Collapsed;
    }

    private void UnlockControls()
    {
      // A licensing failure is logged and not rethrown, so the form can still be constructed.
      try
      {
        ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
      }
      catch (Exception error)
      {
        _logger.LogError("{ex}", error);
      }
    }

    //----------------------- Form set-up and Close -----------------------
    internal DialogResult ShowGridProcessingForm(IWin32Window owner)
    {
      // Handlers are attached before the try, while the filter is added inside it, so the finally
      // block always removes the filter, disposes the image and detaches handlers even if the
      // dialog throws.
      AttachGridEventHandlers();
      try
      {
        Application.AddMessageFilter(_mouseMessageFilter);
        // SetupForm is passed as the setup callback and runs when the dialog is displayed.
        ShowOIDialog(owner, SetupForm, null);
      }
      finally
      {
        DisposeViewerImage();
        Application.RemoveMessageFilter(_mouseMessageFilter);
        DetachMouseEventHandlers();
        DettachGridEventHandlers();
      }

      // OK marks the result valid; any other result records only the manual redirect flag and
      // leaves IsValid unchanged.
      if (_dialogResult == DialogResult.OK)
      {
        _gridResult.IsValid = true;
      }
      else
      {
        _gridResult.ManualRedirectToExceptions = _manualRedirectToExceptions;
      }

      return _dialogResult;
    }

    private void AttachThisWindowToGridDocument()
    {
      // Keeps the existing context so it can be put back later; the with expression then copies
      // the record and replaces only the owner window and the progress factory.
      _previousUiContext = _gridDocument.UIContext;
      _gridDocument.UIContext = _gridDocument.UIContext with
      {
        OwnerWindow = new WrappedWindowReference(this),
        ItemProgressFactory = new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger)
      };
    }

    private void RestoreGridDocumentOwnerWindow()
    {
      _gridDocument.UIContext = _previousUiContext;
    }

    private void DisposeViewerImage()
    {
      try
      {
        // Annotation layers are cleared before the image is released.
        if (NotateXpress_Control != null)
        {
          NotateXpress_Control.Layers.Clear();
        }

        if (Main_ImageXView.Image != null)
        {
          // The using block holds the old image reference, clears the viewer's property inside the
          // block and disposes the old image on exit, so the viewer never shows an image that has
          // already been disposed.
          using (Main_ImageXView.Image)
          {
            Main_ImageXView.Image = null;
          }
        }
      }
      catch (Exception error)
      {
        _logger.LogError("{ex}", error);
      }
    }

    private void AttachGridEventHandlers()
    {
      // Only the Current table is hooked; if it is null, no table events reach the form.
      if (_gridDocument.Current != null)
      {
        _gridDocument.Current.CellValueChanged += GridProcessingTable_CellValueChanged;
        _gridDocument.Current.CellStatusChanged += GridProcessingTable_CellStatusChanged;
        _gridDocument.Current.ColumnInserted += GridProcessingTable_ColumnInserted;
        _gridDocument.Current.ColumnDeleted += GridProcessingTable_ColumnDeleted;
        _gridDocument.Current.GridCleared += GridProcessingTable_GridCleared;
        _gridDocument.Current.RowInserted += GridProcessingTable_RowInserted;
        _gridDocument.Current.RowDeleted += GridProcessingTable_RowDeleted;
      }
    }

    private void DettachGridEventHandlers()
    {
      // Unhooks every table in Existing; removing a handler that was never added to a C# event has
      // no effect, so tables other than the hooked one are unaffected.
      foreach (var table in _gridDocument.Existing)
      {
        table.CellValueChanged -= GridProcessingTable_CellValueChanged;
        table.CellStatusChanged -= GridProcessingTable_CellStatusChanged;
        table.ColumnInserted -= GridProcessingTable_ColumnInserted;
        table.ColumnDeleted -= GridProcessingTable_ColumnDeleted;
        table.GridCleared -= GridProcessingTable_GridCleared;
        table.RowInserted -= GridProcessingTable_RowInserted;
        table.RowDeleted -= GridProcessingTable_RowDeleted;
      }
    }

    //----------------------- GridProcessingTable events -----------------------

    private void GridProcessingTable_CellStatusChanged(object sender, CellChangedEventArgs e)
    {
      // Events that carry an invalid position are ignored.
      if (e.Position.IsValid)
      {
        RefreshCellStatus(e.Position);
      }
    }

    private void GridProcessingTable_RowInserted(object sender, RowCountChangedEventArgs e)
    {
      // Skips the case where table row 0 is inserted into an empty view; row 0 is the header row,
      // which RefreshCellValue writes to column headers rather than to grid rows.
      if (e.RowIndex.Value > 0 ||
          Results_DataGridView.RowCount > 0)
      {
        var rowPosition = _gridDocument.Current.ConvertTableToDataGridRow(e.RowIndex);
        // Clamped so that a negative converted index inserts at the top of the view instead of
        // throwing.
        rowPosition.Value = Math.Max(0, rowPosition.Value);

        Results_DataGridView.Rows.Insert(rowPosition.Value, 1);
        // Line numbers are renumbered from the insertion point downward, because every row below
        // has shifted by one.
        RefreshRowLineNumbers(rowPosition);

        // - Copy line column
        Results_DataGridView[_includeColumnIndex, rowPosition.Value].Value =
          _gridDocument.Current.GetRowInclude(e.RowIndex);

        RefreshColumnStyles(rowPosition);

        // Totals are recalculated because the new row may add to column sums.
        UpdateAllDisplayedTotals();
      }
    }

    private void GridProcessingTable_RowDeleted(object sender, RowCountChangedEventArgs e)
    {
      // Uses the same guard as row insertion, so deleting table row 0 from an empty view is a
      // no-op.
      if (e.RowIndex.Value > 0 ||
          Results_DataGridView.RowCount > 0)
      {
        var rowPosition = _gridDocument.Current.ConvertTableToDataGridRow(e.RowIndex);
        rowPosition.Value = Math.Max(0, rowPosition.Value);

        // Renumbering then starts at the removed row's index, which now holds the row that was
        // below it.
        Results_DataGridView.Rows.RemoveAt(rowPosition.Value);
        RefreshRowLineNumbers(rowPosition);

        UpdateAllDisplayedTotals();
      }
    }

    private void GridProcessingTable_GridCleared(object sender, EventArgs e)
    {
      ClearResultsGrid();
    }

    private void GridProcessingTable_ColumnDeleted(object sender, ColumnCountChangedEventArgs e)
    {
      try
      {
        // The lock is held across the removal so width-change handling can tell this change comes
        // from a table event.
        _ignoreColumnWidthChangeLocks++;
        Results_DataGridView.Columns.RemoveAt(
          _gridDocument.Current.ConvertTableToDataGridColumn(e.ColumnIndex).Value);
      }
      finally
      {
        _ignoreColumnWidthChangeLocks--;
      }
    }

    private void GridProcessingTable_ColumnInserted(object sender, ColumnCountChangedEventArgs e)
    {
      try
      {
        _ignoreColumnWidthChangeLocks++;
        // The new column starts with an empty header; RefreshCellValue later fills it from
        // OcrColumnHeader when row 0 of the table changes.
        Results_DataGridView.Columns.Insert(
          _gridDocument.Current.ConvertTableToDataGridColumn(e.ColumnIndex).Value, GenerateResultColumn(string.Empty));
      }
      finally
      {
        _ignoreColumnWidthChangeLocks--;
      }
    }

    private void GridProcessingTable_CellValueChanged(object sender, CellChangedEventArgs e)
    {
      // Changes made while RefreshCellValue is writing are not echoed back, which prevents a sync
      // loop between table and view.
      if (e.Position.IsValid && !_loadingCellValue)
      {
        RefreshCellValue(e.Position, true);
      }
    }

    /// <summary>
    /// Copies one table cell into the view by mapping the table position to a grid position. Row 0
    /// updates the column header text and returns without touching totals; other rows set the cell
    /// value and, when update_totals is true, update that column's displayed total.
    /// </summary>
    private void RefreshCellValue(TableCellPosition position, bool update_totals)
    {
      _loadingCellValue = true;

      // When syncing cell value between Grid and DataGridView, it seems that some of the DataGridView
      // function calls trigger a second "CellValueChanged" event.
      // This can lead to a reverse sync of cell values - Guard against re-entrancy
      try
      {
        var gridPosition = _gridDocument.Current.ConvertTableToDataGridPosition(position);

        // Table row 0 holds column headers, so it maps to HeaderText rather than to a data cell.
        if (position.RowIndex.Value == 0)
        {
          Results_DataGridView.Columns[gridPosition.ColumnIndex.Value].HeaderText =
            _gridDocument.Current.OcrColumnHeader(position.ColumnIndex);
          return;
        }

        if (Results_DataGridView[gridPosition.ColumnIndex.Value, gridPosition.RowIndex.Value].GetType() ==
            typeof(DataGridViewComboBoxCell))
        {
          var cell = (DataGridViewComboBoxCell) Results_DataGridView[
            gridPosition.ColumnIndex.Value, gridPosition.RowIndex.Value];
          // A combo cell whose single item is its current value is reset, so its list can be
          // rebuilt from the new table text.
          if (cell.Items.Count == 1 && cell.Value == cell.Items[0])
          {
            cell.Value = null;
            cell.Items.Clear();
          }

          // A DataGridViewComboBoxCell value must appear in its Items list, so the new text is
          // added before the Value assignment below.
          if (cell.Items.Count == 0)
          {
            // Null text is stored as an empty string in the item list.
            cell.Items.Add(_gridDocument.Current.Cell(position).Text ?? string.Empty);
          }
        }

        Results_DataGridView[gridPosition.ColumnIndex.Value, gridPosition.RowIndex.Value].Value =
          _gridDocument.Current.Cell(position).Text;

        if (update_totals)
        {
          UpdateDisplayedColumnTotal(position.ColumnIndex);
        }
      }
      finally
      {
        // The flag is cleared in finally, so an exception cannot leave cell-change events blocked
        // for good.
        _loadingCellValue = false;
      }
    }

    /// <summary>
    /// Picks the colours for one data cell in order of precedence: error, then low confidence, then
    /// the grid's defaults. The header row (row 0) is never coloured, and any exception is logged
    /// rather than thrown.
    /// </summary>
    private void RefreshCellStatus(TableCellPosition position)
    {
      try
      {
        if (position.RowIndex.Value > 0)
        {
          Color defaultColour;
          Color highlightColour;
          if (_gridDocument.Current.Cell(position).HasError)
          {
            defaultColour = GridColours.CellError;
            highlightColour = GridColours.CellError;
          }
          else if (_gridDocument.Current.Cell(position).IsLowConfidence &&
                   _gridDocument.Current.ColumnDetails(position.ColumnIndex).RequiredForOutput &&
                   !_gridDocument.Current.RecognitionResult.IgnoreOcrData &&
                   _gridDocument.Current.ColumnDetails(position.ColumnIndex).OutputColumn?.IgnoresConfidenceOnDesktop !=
                   true)
          {
            defaultColour = GridColours.LowConfidence;
            highlightColour = GridColours.LowConfidence;
          }
          else
          {
            // The default style colours return a previously flagged cell to normal appearance.
            defaultColour = Results_DataGridView.DefaultCellStyle.BackColor;
            highlightColour = Results_DataGridView.DefaultCellStyle.SelectionBackColor;
          }

          var gridPosition = _gridDocument.Current.ConvertTableToDataGridPosition(position);
          Results_DataGridView[gridPosition.ColumnIndex.Value, gridPosition.RowIndex.Value].Style.BackColor =
            defaultColour;
          // The selection fore colour is kept at the normal fore colour, so selected text stays
          // readable on the status backgrounds.
          Results_DataGridView[gridPosition.ColumnIndex.Value, gridPosition.RowIndex.Value].Style.SelectionForeColor =
            Results_DataGridView.DefaultCellStyle.ForeColor;
          Results_DataGridView[gridPosition.ColumnIndex.Value, gridPosition.RowIndex.Value].Style.SelectionBackColor =
            highlightColour;
        }
      }
      catch (Exception error)
      {
        _logger.LogError("{ex}", error);
      }
    }

    private void SetSplitterDistances()
    {
      // A saved value of -1 means nothing is stored. The vertical splitter is restored only while
      // the details panel is showing.
      if (!Vertical_SplitContainer.Panel2Collapsed &&
          _appContext.AppConfig.GridVerticalSplitterPosition > -1)
      {
        Vertical_SplitContainer.SplitterDistance = _appContext.AppConfig.GridVerticalSplitterPosition;
      }

      // The horizontal value is applied only if it fits, e.g. a saved 600 with a container height
      // of 500 leaves the current distance unchanged.
      if (_appContext.AppConfig.GridHorizontalSplitterPosition > -1 &&
          _appContext.AppConfig.GridHorizontalSplitterPosition < Horizontal_SplitContainer.Height)
      {
        Horizontal_SplitContainer.SplitterDistance = _appContext.AppConfig.GridHorizontalSplitterPosition;
      }
    }



    // - set up the form ready to be called when the dialog is displayed
    private bool SetupForm()
    {
      // Index is shown one-based, e.g. Index 0 appears as "field 1".
      Text =
        $"{PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName} - Grid Processing for {_currentField.Name} (field {_currentField.Index + 1})";
      // When the image is missing, the error is shown and Close is called, but the rest of the
      // setup still runs and the method returns true.
      if (File.Exists(_pageReference.Path))
      {
        LoadImage();
      }
      else
      {
        LoggingNotification.LogErrorAndShowUser("Error - File '" + _pageReference.Path +
                                                "' not found.  Unable to locate grid.",
          "Missing Image File");
        Close();
      }

      TestOutput_MenuItem.Enabled = false;
      // - turn on the details panel based on configuration and reposition the splitters
      Vertical_SplitContainer.Panel2Collapsed = !_appContext.AppConfig.GridShowDetailsPanel;
      SetSplitterDistances();
      UpdateDetailsMenuItemText();

      // Annotations are drawn over the image viewer's window by passing its handle as the client
      // window.
      NotateXpress_Control.ClientWindow =
        Main_ImageXView.Handle; // hook up the image to notate express display area
      NotateXpress_Control.InteractMode = AnnotationMode.Standard;

      //show navigation buttons if other records pending for verification
      var multipleRemainingImages = _gridDocument.RemainingPages > 0;
      PreviousPage_Button.Visible = multipleRemainingImages;
      PageNumber_TextBox.Visible = multipleRemainingImages;
      NextPage_Button.Visible = multipleRemainingImages;

      // Submit starts disabled at setup.
      Submit_Button.Enabled = false;

      Advanced_DropDownButton.ToolTipManager = Main_ToolTip;
      Advanced_DropDownButton.AddItem("&Create", null, CreateInputDocument_Button_Click,
        "Create the new input document and apply any output column clean up");

      // The manual merge-orphans button is hidden when the field is configured to merge orphans
      // automatically.
      MergeOrphans_ToolStripButton.Visible = !_currentField.AutoMergeOrphans;

      LoadDocumentNames();

      return true;
    }
  }
}
