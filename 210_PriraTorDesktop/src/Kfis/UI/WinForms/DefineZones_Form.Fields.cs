// The fields of DefineZones_Form that its files use and that only its older copy (src/Dialogs/DefineZones_Form*.cs, left out of the build)
// declares; taken from there as they stand.
using Toolbar = Drarivan.NotateXpressSdk.Toolbar;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Desktop.Kfis.Discovery;
using PriraTor.Desktop.UI.WinForms.Events;
using PriraTor.Documents.Abstractions;
using PriraTor.Documents.Visitors;
using PriraTor.Images.Abstractions;
using PriraTor.Images.Toolkits;
using PriraTor.Images.Toolkits.Notations;
using PriraTor.Integrations.Http.Metadata;
using MediatR;
using Microsoft.Extensions.Logging.Abstractions;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form
{
    private ToolMode_Enum _currentToolMode;
    private bool _showingModalForm;
    private string _debugImageFilePath;
    private PlaceholderReplacer _placeholderReplacer;
    private bool _changingTemplateMode;
    private TemplateMode_Enum _currentTemplateMode;
    private bool _reorderZones;
    private ContextMode_Enum _contextMode;
    private Toolbar _annotationsToolbar;
    private RectangleTool _cloneSourceElement;
    /// <summary>
    /// Readonly and created empty, so this list is never null and never swapped for another; only
    /// its contents change.
    /// </summary>
    private readonly List<Element> _cloneZones = new();
    private RectangleTool _alignSourceElement;
    private AlignmentType_Enum _alignmentType;
    private string _zoneLocations;
    private Rectangle _currentElementRectangle;
    private bool _reorderingFields;
    /// <summary>
    /// Also created empty, but not readonly, so the whole list may be replaced.
    /// </summary>
    private List<int> _reorderArray = new();
    private int _dataFieldsOnPage;
    private int _groupsOnPage;
    private RectangleTool _resizeSourceElement;
    /// <summary>
    /// Both resize percentages are decimal and start at 0.
    /// </summary>
    private decimal _widthResizePercentage;
    private decimal _heightResizePercentage;
    /// <summary>
    /// Both copy page fields start at -1 rather than 0, so 0 differs from the starting value.
    /// </summary>
    private int _lastCopyFromPage = -1;
    private int _lastCopyToPage = -1;
    private bool _templateImageModified;
    /// <summary>
    /// The only bool here that starts true; every other flag starts false.
    /// </summary>
    private bool _promptToSaveTemplate = true;
    /// <summary>
    /// The path strings, like _zoneLocations and the other reference fields without an initialiser,
    /// start null rather than empty.
    /// </summary>
    private string _tempImageFilePath;
    private string _imageFilePath;
    private bool _processingPageMove;
    /// <summary>
    /// Starts at Rotate_None; _currentToolMode, _currentTemplateMode, _contextMode and
    /// _alignmentType start at their enum's 0 value instead.
    /// </summary>
    private Rotations _documentRotation = Rotations.Rotate_None;
    private bool _multiSelecting;
    private bool _rubberBandActive;
    private bool _justReordered;
    private bool _settingUpForm;
    private bool _haveWarnedAboutRotating;
}
