/*
 * Holds the constants, state fields and construction for a route-editing dialog. The constructor
 * first builds the designer controls, then wraps the two server counter combo boxes and builds
 * four lookup tables that pair enum values with display text. Initialise is meant to follow
 * construction: it stores the service host factory, creates the rule output settings and calls
 * UnlockRuntimes. Any exception in Initialise is swallowed, so a failure there can leave later
 * fields unset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
	[SuppressMessage("Major Code Smell", "S104:\"RouteForm\" has 184 lines, which are greater than the 100 authorized. Split it into smaller methods.", Justification = "<Pending>")]
	[SuppressMessage("Maintainability", "CA1506:Avoid excessive class coupling", Justification = "<Pending>")]
	[SuppressMessage("Minor Code Smell", "S1121:Assignments within sub-expressions should not be made", Justification = "<Pending>")]
	[SuppressMessage("Major Code Smell", "S2259:Null pointers should not be dereferenced", Justification = "<Pending>")]
	[SuppressMessage("Critical Code Smell", "S1067:Expressions should not be too complex", Justification = "<Pending>")]
	[SuppressMessage("Minor Code Smell", "S2291:Checking \"List.Count\" equality with zero is suspicious", Justification = "<Pending>")]
	[SuppressMessage("Major Code Smell", "S2259:Null pointers should not be dereferenced", Justification = "<Pending>")]
	partial class Route_Form :
		FenveTia, IRouteEditorPresenter
	{
		#region Constants - Controls

		// Import input types ...
		private const string INPUT_SOURCE_NONE = "(None)";
		/// <summary>
		/// These are display strings. INPUT_SOURCE_OPTIONS lists them in this order with the none
		/// entry first. Text checks must match case exactly: "(None)" here is not the same string
		/// as "(none)", which the combo managers and two of the mappers use.
		/// </summary>
		private const string INPUT_SOURCE_VERIFY_KFI = "Verify KFI";
		private const string INPUT_SOURCE_CSV = "Text/CSV";
		private const string INPUT_SOURCE_XML = "XML";
		private const string INPUT_SOURCE_XST = "XST";
		private const string INPUT_SOURCE_INI = "INI";
		private const string INPUT_SOURCE_HPS = "HPS";

		// Image Enhancement ...
		private const string ADJUST_BRIGHTNESS_ID = "AdjustBrightness";
		/// <summary>
		/// These are setting identifiers, not display text. Renaming one changes the key it stands
		/// for.
		/// </summary>
		private const string MIRROR_ID = "Mirror";
		private const string NEGATE_ID = "Negate";
		private const string BINARISE_ID = "Binarise";
		private const string AUTO_BINARISE_THRESHOLD_ID = "AutoBinariseThreshold";

		// Deskew ...
		private const string DESKEW_NONE = "(None)";
		/// <summary>
		/// DESKEW_OPTIONS holds these three in this order. DESKEW_NONE has the same text as
		/// INPUT_SOURCE_NONE and ROTATE_NONE.
		/// </summary>
		private const string DESKEW_NORMAL = "Normal";
		private const string DESKEW_FAX = "Fax";

		// Erase Border ...
		private const string ERASE_BORDER_ID = "EraseBorder";
		private const string ERASE_BORDER_PIXELS_ID = "EraseBorderPixels";

		// Resize Images ...
		private const string RESIZE_IMAGE_ID = "ResizeImages";
		private const string RESIZE_OPTIONS_ID = "ResizeOptions";

		// Rotate images ...
		public const string ROTATE_NONE = "(None)";
		/// <summary>
		/// The rotate strings are public, so code outside this class can compare against them.
		/// ROTATE_90 reads "Right 90" and ROTATE_270 reads "Left 90", so the text names a direction
		/// rather than the number.
		/// </summary>
		public const string ROTATE_90 = "Right 90";
		public const string ROTATE_180 = "180";
		public const string ROTATE_270 = "Left 90";
		public const string ROTATE_PORTRAIT_LEFT = "Portrait Left";
		public const string ROTATE_PORTRAIT_RIGHT = "Portrait Right";
		public const string ROTATE_LANDSCAPE_LEFT = "Landscape Left";
		public const string ROTATE_LANDSCAPE_RIGHT = "Landscape Right";
		public const string ROTATE_OCR = "Using OCR";
		public const string ROTATE_BCR = "Using BCR";
		/// <summary>
		/// These name which pages a rotation covers: every page, the first pages, or the following
		/// pages.
		/// </summary>
		private const string ROTATE_ALL_PAGES = "All Pages";
		private const string ROTATE_FIRST_PAGES = "First Pages";
		private const string ROTATE_FOLLOWING_PAGES = "Following Pages";
		private const string ROTATE_ID = "Rotate";
		/// <summary>
		/// Unlike most identifiers here, these two contain spaces. Any lookup must use the exact
		/// text, spaces included.
		/// </summary>
		private const string ROTATE_RANGE_ID = "Rotate Range";
		private const string ROTATE_PAGE_COUNT_ID = "Rotate Count";

		// Rule names ...
		private const string RULE_OUTPUT_SETTINGS_ID = "OutputSettings";
		private const string RULE_KEYWORDS_SETTINGS_ID = "RuleKeywords";
		private const string RULE_OUTPUT_DESTINATIONS_SETTINGS_ID = "OutputDestinations";
		/// <summary>
		/// RULE_FOLDER_SETTINGS_ID also serves as the label for MoveLargeFilesTarget.Folder in the
		/// constructor. Changing it changes that label as well.
		/// </summary>
		private const string RULE_FOLDER_SETTINGS_ID = "Folder";
		private const string RULE_EMAIL_SETTINGS_ID = "Email";

		// Split Images ...
		private const string SPLIT_IMAGE_ID = "SplitImage";
		private const string SPLIT_OPTIONS_ID = "SplitOptions";

		// Despeckles ...
		private const string DESPECKLE_1X1_ID = "Despeckle1x1";
		private const string DESPECKLE_3X3_ID = "Despeckle3x3";
		/// <summary>
		/// This identifier holds spaces and an ampersand. The description below it is the text that
		/// goes with it.
		/// </summary>
		private const string DESPECKLE_BITONAL_PAGES_ONLY_ID = "Despeckle B&W pages only";
		private const string DESPECKLE_BITONAL_PAGES_ONLY_DESCRIPTION = "Restrict Despeckle 1x1 and Despeckle 3x3 to black & white pages only.";

		#endregion

		/// <summary>
		/// The route being edited. It is readable only through the private CurrentRoute property.
		/// </summary>
		private PriraTor.Configuration.Models.RouteConfiguration _currentRoute;

		/// <summary>
		/// Stays null until Initialise stores the factory passed to it.
		/// </summary>
		private RouteFormServiceHostFactory _routeServiceHostFactory;

		private IHost _routeServiceHost;

		/// <summary>
		/// These plain flags all start false. Nothing in the constructor sets them.
		/// </summary>
		private bool _startRouting;
		private bool _routingIsRunning;
		private bool _restrictedMode;
		private bool _isLoading;

		private RouteFormTab _lastSelectedTab;

		// Import source option Navbar items
		private NavbarItem _importFolderSources;

		// Rule output tab Navbar items ...
		private NavbarItem _outputDestinationsItem;
		private NavbarItem _outputToFolderItem;
		private NavbarItem _outputToEmailItem;

		/// <summary>
		/// Created in Initialise with the form's logger. It stays null if Initialise has not run,
		/// or if that construction throws.
		/// </summary>
		private RuleOutputSettings _ruleOutputSettings;

		// Schedule configuration settings
		private RouteScheduleTimeModes _scheduleMode;
		private PriraTor.Routing.RouteSchedules _schedules;
		/// <summary>
		/// Every index starts at 0. Until they are assigned, the day, time, enabled and schedule
		/// columns all point at the same column.
		/// </summary>
		private int _mondayColumnIndex;
		private int _tuesdayColumnIndex;
		private int _wednesdayColumnIndex;
		private int _thursdayColumnIndex;
		private int _fridayColumnIndex;
		private int _saturdayColumnIndex;
		private int _sundayColumnIndex;
		private int _startTimeColumnIndex;
		private int _finishTimeColumnIndex;
		private int _enabledColumnIndex;
		private int _scheduleColumnIndex;

		// Server batch ID & Doc ID counters (combo boxes)
		private readonly ComboBoxManager _serverBatchIDCombo;
		private readonly ComboBoxManager _serverDocIDCombo;

		/// <summary>
		/// Built for each instance from the constants above. Readonly fixes the array reference,
		/// not its elements.
		/// </summary>
		private readonly string[] INPUT_SOURCE_OPTIONS = new string[]
			{
				INPUT_SOURCE_NONE, INPUT_SOURCE_VERIFY_KFI, INPUT_SOURCE_CSV, INPUT_SOURCE_XML, INPUT_SOURCE_XST, INPUT_SOURCE_INI, INPUT_SOURCE_HPS
			};

		private readonly string[] DESKEW_OPTIONS = new string[]
			{
				DESKEW_NONE, DESKEW_NORMAL, DESKEW_FAX
			};

		/// <summary>
		/// Each mapper pairs an enum value with its label. All four are built in the constructor
		/// with chained Add calls.
		/// </summary>
		private readonly ValueMapper<ExceptionFileNamingAction, string> _errorFileNamingMapper;

		private readonly ValueMapper<BinariseOption, string> _binariseValueNamingMapper;

		private readonly ValueMapper<MoveLargeFilesTarget, string> _largeFileTargetNamingMapper;

		private readonly ValueMapper<DiscardPagesType, string> _discardPagesTypeMapper;

		// Resize options ...
		private ResizeSettings _currentResizeSettings;

		/// <summary>
		/// Split positions kept as decimals. These lists are null until they are assigned.
		/// </summary>
		private List<decimal> _rowSplits;
		private List<decimal> _columnSplits;

		public Route_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
			: base(app_context, logger)
		{
			// This must run before the combo managers are built. It creates
			// ServerBatchIDCounter_Combo and ServerDocIDCounter_Combo, which would otherwise still
			// be null when passed in.
			InitializeComponent();

			// "(none)" is given as the no-counter entry for both combo boxes.
			_serverBatchIDCombo = new ComboBoxManager( ServerBatchIDCounter_Combo, "(none)" );
			_serverDocIDCombo = new ComboBoxManager( ServerDocIDCounter_Combo, "(none)" );

			// Exception File Naming options ...
			_errorFileNamingMapper = new ValueMapper<ExceptionFileNamingAction, string>()
				.Add( ExceptionFileNamingAction.AppendCurrentTimestamp, "Append Current Timestamp (default)" )
				.Add( ExceptionFileNamingAction.AppendVersionOnDuplicate, "Append Version when File Already Exists" )
				.Add( ExceptionFileNamingAction.Overwrite, "Overwrite Existing Files" );

			// BinariseOption options ...
			_binariseValueNamingMapper = new ValueMapper<BinariseOption, string>()
				.Add( BinariseOption.None, "(None)" )
				.Add( BinariseOption.Auto, "Auto" )
				.Add( BinariseOption.ForceBitonal, "Force Bitonal" )
				.Add( BinariseOption.ForceGrayscale, "Force Grayscale" );

			// Configure MoveLargeFileTarget options ...
			_largeFileTargetNamingMapper = new ValueMapper<MoveLargeFilesTarget, string>()
				.Add( MoveLargeFilesTarget.None, "(none)" )
				.Add( MoveLargeFilesTarget.Folder, RULE_FOLDER_SETTINGS_ID )
				.Add( MoveLargeFilesTarget.Rule, "Rule" );

			// Configure DiscardPagesTypeOptions ...
			_discardPagesTypeMapper = new ValueMapper<DiscardPagesType, string>()
				.Add( DiscardPagesType.None, "(none)" )
				.Add( DiscardPagesType.StartOfDocument, "Start of Document" )
				.Add( DiscardPagesType.EndOfDocument, "End of Document" )
				.Add( DiscardPagesType.StartOfFirstDocument, "Start of the First Document Only" )
				.Add( DiscardPagesType.EndOfFirstDocument, "End of the First Document Only" );
		}

		/// <summary>
		/// Read-only access to the route being edited. It returns null while _currentRoute is
		/// unset.
		/// </summary>
		private PriraTor.Configuration.Models.RouteConfiguration CurrentRoute => _currentRoute;

		/// <summary>
		/// Call this after construction to give the dialog its service host factory.
		/// </summary>
		internal void Initialise(RouteFormServiceHostFactory route_service_host_factory)
		{
			// The empty catch drops every exception with no logging. For example, if the
			// RuleOutputSettings constructor throws, UnlockRuntimes is skipped and the caller is
			// not told.
			try
			{
				// Assigned first, so the factory is kept even when a later step throws.
				_routeServiceHostFactory = route_service_host_factory;

				_ruleOutputSettings = new RuleOutputSettings(_logger);
				// This runs only after _ruleOutputSettings exists, so it can rely on that field
				// being set.
				UnlockRuntimes();
			}
			catch(Exception)
			{}
		}
	}
}
