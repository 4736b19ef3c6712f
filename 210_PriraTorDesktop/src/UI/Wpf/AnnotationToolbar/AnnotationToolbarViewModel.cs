/*
 * Holds the annotation toolbar's bindable state: whether it is enabled, which button is selected,
 * one settings view model for each drawing tool, and the commands that select each tool. Property
 * changes raise notifications through the ObservableObject setters. The commands are plain
 * auto-properties that raise no notification, so they should be set before the view binds to them.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

internal class AnnotationToolbarViewModel : ObservableObject
{
    private bool _enabled;
    private ToolbarButtons _selectedButton;
    /// <summary>
    /// Each tool view model starts as null behind default!, so it must be assigned before the view
    /// reads it.
    /// </summary>
    private FreehandToolViewModel _freehandTool = default!;
    private HighlightToolViewModel _highlightTool = default!;
    private LineToolViewModel _lineTool = default!;
    private StampToolViewModel _stampTool = default!;
    private TextToolViewModel _textTool = default!;
    private RectangleToolViewModel _rectangleTool = default!;
    private StickyNoteToolViewModel _stickyNoteTool = default!;

    public bool Enabled
    {
        get { return _enabled; }
        set { SetValueProperty(ref _enabled, value); }
    }

    /// <summary>
    /// No code in this class changes this value when a Select command runs. Whoever runs those
    /// commands has to set it.
    /// </summary>
    public ToolbarButtons SelectedButton
    {
        get { return _selectedButton; }
        set { SetValueProperty(ref _selectedButton, value); }
    }

    public FreehandToolViewModel FreehandTool
    {
        get { return _freehandTool; }
        set { SetProperty(ref _freehandTool, value); }
    }

    public HighlightToolViewModel HighlightTool
    {
        get { return _highlightTool; }
        set { SetProperty(ref _highlightTool, value); }
    }
    public LineToolViewModel LineTool
    {
        get { return _lineTool; }
        set { SetProperty(ref _lineTool, value); }
    }

    public StampToolViewModel StampTool
    {
        get { return _stampTool; }
        set { SetProperty(ref _stampTool, value); }
    }

    public TextToolViewModel TextTool
    {
        get { return _textTool; }
        set { SetProperty(ref _textTool, value); }
    }

    public RectangleToolViewModel RectangleTool
    {
        get { return _rectangleTool; }
        set { SetProperty(ref _rectangleTool, value); }
    }

    public StickyNoteToolViewModel StickyNoteTool
    {
        get { return _stickyNoteTool; }
        set { SetProperty(ref _stickyNoteTool, value); }
    }

    /// <summary>
    /// The Select commands have no initializer, so each one is null until it is assigned.
    /// </summary>
    public IDelegateCommand SelectPointerTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectHighlightTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectFreehandTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectLineTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectRectangleTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectRedactWordsTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectTextTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectStickyNoteTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectRubberStampTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectPictureTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectBrandTool
    {
        get;
        set;
    }

    public IDelegateCommand SelectLayersTool
    {
        get;
        set;
    }
}
