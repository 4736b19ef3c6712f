/*
 * Drives a TWAIN scanner through the Drarivan TwainPro SDK: it picks a data source by name or from
 * the SDK's dialog, opens and closes the session, reads capability values, runs acquisition and
 * pulls the custom data-source data into an INI-style settings set. Choosing a scanner
 * (SelectScannerByName or ShowSelectScannerDialog) first sets the data source manager version and
 * fills _scannerName and _scannerOverrides, which later calls read. StartSession builds a
 * TwainSession and stores it in _session for the length of the acquire call, and the device's
 * Scanned event hands each page to it. Failures are logged and turned into bool results, error
 * messages or ScannerResult values rather than thrown to callers.
 */
using Drarivan.TwainProSdk;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Scanning.Twain;

/// <summary>
/// Implementation of IScanner using Drarivan TWAIN library
/// </summary>
public partial class TwainScanner : IScanner, IDisposable
{
  /// <summary>
  /// Composite format string with a single {0} slot for the scanner name.
  /// </summary>
  const string SCANNER_OFFLINE_TIPS =
        "The scanner {0} is offline. Please fix the scanner problem by:\r\n" +
        "\r\n" +
        "1. Making sure the scanner is plugged in.\r\n" +
        "2. Making sure the scanner is turned on.\r\n" +
        "3. Making sure no other application is using the scanner.\r\n" +
        "4. Using SELECT SCANNER button to reselect the scanner.\r\n" +
        "5. Verifying that the job settings for ADF, Duplex, Colour and Pages To Scan are correct.";

  const int TWBP_DISABLE = -2;
  const int TWBP_AUTO = -1;

  const int TWBR_DYNAMICTHRESHOLD = 4;

  private readonly bool _useLegacyTwainDsm;

  private readonly IUserNotificationService _userNotificationService;
  private readonly ILogger _logger;
  private readonly TwainPro _twainPro;
  private readonly TwainDevice _twainDevice;
  private readonly TwainExceptionLogger _exceptionLogger;

  private bool _debugEnabled;
  /// <summary>
  /// Holds null until ResetScannerInfo or a selection sets it, so GetSupportedCapabilitiesAndValues
  /// needs one of those to have run first.
  /// </summary>
  private TwainScannerOverrides _scannerOverrides = null!;
  private bool _capIndicatorsEnabled;
  /// <summary>
  /// Set by StartSession and cleared in its finally block, so it is non-null only while an
  /// acquisition is running.
  /// </summary>
  private IScanContext? _scanContext;
  /// <summary>
  /// Set only while StartSession is inside StartSession on the device; TwainDevice_Scanned
  /// dereferences it without a check.
  /// </summary>
  private TwainSession? _session;
  private bool _readMicrFromExtendedImageInfo;
  private bool _disposed;
  private string _scannerName = string.Empty;
  private string _targetFolder = string.Empty;

  public TwainScanner(
      bool use_legacy_twain_dsm,
      IUserNotificationService user_notifications,
      ILogger logger)
  {
    _useLegacyTwainDsm = use_legacy_twain_dsm;
    _userNotificationService = user_notifications;
    _logger = logger;
    // Shared by every catch block that handles TwainException and TwainProException.
    _exceptionLogger = new TwainExceptionLogger(logger);

    _twainPro = new TwainPro();
    _twainPro.Licensing.SetSolutionName("FenbeVo");
    _twainPro.Licensing.SetSolutionKey(0L, 0L, 0L, 0L);
    _twainPro.Licensing.SetOEMLicenseKey("YOUR_OEM_LICENSE_KEY");

    // The device is built over _twainPro, so licensing and identity on _twainPro must be set
    // before this line.
    _twainDevice = new TwainDevice(_twainPro);

    _twainDevice.ApplicationIdentity.Manufacturer = System.Windows.Forms.Application.CompanyName;
    _twainDevice.ApplicationIdentity.ProductName = System.Windows.Forms.Application.ProductName;
    _twainDevice.ApplicationIdentity.ProductFamily = "Scanning Applications";
    _twainDevice.ApplicationIdentity.VersionInfo = System.Windows.Forms.Application.ProductVersion;
    // Starts at the default manager version; SetDsmVersion changes it before each scanner
    // selection.
    _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Default;

    // Wires page delivery: every page the device scans is passed on to the current TwainSession.
    _twainDevice.Scanned += TwainDevice_Scanned;
  }

  /// <summary>
  /// Gives both the SDK object and the device the same parent window handle; a null owner becomes
  /// IntPtr.Zero, and any exception is logged and reported as false.
  /// </summary>
  internal bool SetOwnerWindow(System.Windows.Forms.IWin32Window? owner_window)
  {
    try
    {
      var handle = owner_window?.Handle ?? IntPtr.Zero;
      _twainPro.ParentWindowHandle = handle;
      _twainDevice.SetOwnerWindowHandle(handle);
      return true;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      return false;
    }
  }

  /// <summary>
  /// Turns the SDK's own trace log on or off. When enabling, the file path and error level are set
  /// before Debug is switched on; disabling only clears Debug and leaves the previous path in
  /// place.
  /// </summary>
  public void EnableDebugging(
    string log_file_path, bool new_value)
  {
    if (new_value)
    {
      _logger.LogInformation("Enabling TWAIN Logging to " + log_file_path);
      _twainPro.DebugLogFile = log_file_path;
      _twainPro.DebugErrorLevel = ErrorLevel.Advanced;
      _twainPro.Debug = true;
    }
    else
    {
      _logger.LogInformation("Disabling TWAIN Logging");
      _twainPro.Debug = false;
    }
  }

  /// <summary>
  /// Reads a capability as a float, giving 0 when it cannot.
  /// </summary>
  internal float GetCapabilityValueSingle(int capability_id)
  {
    try
    {
      var val = GetCapabilityContainerValue(capability_id);
      // The cast unboxes, so it succeeds only for a boxed float. A string, or the boxed int 0 used
      // as the default, throws InvalidCastException and is caught, so the method returns 0.
      return (float)val;
    }
    catch
    { }

    return 0;
  }

  /// <summary>
  /// Reduces a capability container to one value: the first element of an array, the current item
  /// of an enum, the range's current Value, or the value inside a float or string container. An
  /// unsupported capability, an empty array or a frame leaves the boxed int 0.
  /// </summary>
  internal object GetCapabilityContainerValue(int capability_id)
  {
    object value = 0;

    if (_twainDevice.IsCapabilitySupported(capability_id))
    {
      var current_value = _twainDevice.GetCapability(capability_id);

      if (current_value is CapabilityContainerArray current_value_array)
      {
        if (current_value_array.Values!.Count > 0)
        {
          value = GetCapabilityContainerValue(current_value_array.Values[0])!;
        }
      }
      else if (current_value is CapabilityContainerEnum current_value_enum)
      {
        value = GetCapabilityContainerValue(current_value_enum.CurrentValue!)!;
      }
      else if (current_value is CapabilityContainerRange current_value_range)
      {
        value = current_value_range.Value;
      }
      else if (current_value is CapabilityContainerOneValueFloat cap_float)
      {
        value = GetCapabilityContainerValue(cap_float)!;
      }
      else if (current_value is CapabilityContainerOneValueString cap_string)
      {
        value = GetCapabilityContainerValue(cap_string)!;
      }
      else if (current_value is CapabilityContainerFrame)
      {
        _logger.LogWarning("Frame value type is not supported");
      }
    }

    return value;
  }

  /// <summary>
  /// Unwraps a single-value container; any container type other than float or string gives null,
  /// which the callers above store with a null-forgiving operator.
  /// </summary>
  private static object? GetCapabilityContainerValue(CapabilityContainerOneValue capability_value)
  {
    if (capability_value is CapabilityContainerOneValueFloat floatContainer)
    {
      return floatContainer.Value;
    }
    else if (capability_value is CapabilityContainerOneValueString stringContainer)
    {
      return stringContainer.Value;
    }
    return null;
  }

  float[] GetCapabilityValues(CapabilityIds capability)
  {
    return GetCapabilityValues((int)capability);
  }

  /// <summary>
  /// Lists every float item of an array or enum capability in ascending order. For example, enum
  /// items 300, 100, 200 come back as [100, 200, 300]. Items that are not floats are dropped, and
  /// an unsupported capability or a range or single value gives null.
  /// </summary>
  float[] GetCapabilityValues(int capability_id)
  {
    float[]? values = null;

    if (_twainDevice.IsCapabilitySupported(capability_id))
    {
      var current_value = _twainDevice.GetCapability(capability_id);

      if (current_value is CapabilityContainerArray capabilityArray)
      {
        values =
            [.. capabilityArray.Values!.OfType<CapabilityContainerOneValueFloat>().Select(i => i.Value)];
        Array.Sort(values);
      }
      else if (current_value is CapabilityContainerEnum capabilityEnum)
      {
        values =
            [.. capabilityEnum.Values!.OfType<CapabilityContainerOneValueFloat>().Select(i => i.Value)];
        Array.Sort(values);
      }
    }

    return values!;
  }

  string[]? GetCapabilityStringValues(CapabilityIds capability)
  {
    return GetCapabilityStringValues((int)capability);
  }

  /// <summary>
  /// Lists the string items of an array or enum capability, or null when the capability is
  /// unsupported or held in another container type.
  /// </summary>
  string[]? GetCapabilityStringValues(int capability_id)
  {
    if (_twainDevice.IsCapabilitySupported(capability_id))
    {
      CapabilityContainer current_value = _twainDevice.GetCapability(capability_id);

      if (current_value is CapabilityContainerArray capabilityArray)
      {
        return current_value is not CapabilityContainerArray
            ? null
            : [.. capabilityArray.Values!.OfType<CapabilityContainerOneValueString>().Select(i => i.Value)];
      }
      else if (current_value is CapabilityContainerEnum capabilityEnum)
      {
        return current_value is not CapabilityContainerEnum
            ? null
            : [.. capabilityEnum.Values!.OfType<CapabilityContainerOneValueString>().Select(i => i.Value)];
      }
    }

    return null;
  }

  /// <summary>
  /// Opens a session on the selected data source. On a TwainException, three condition codes are
  /// mapped to a user-facing message; OperationError and every other failure return false with an
  /// empty message.
  /// </summary>
  public bool OpenSession(out string error_message)
  {
    error_message = string.Empty;

    try
    {
      _logger.LogInformation("Opening TWAIN session");
      _twainDevice.OpenSession();
      _logger.LogDebug("Opened TWAIN session");
      return true;
    }
    catch (TwainException ex)
    {
      _exceptionLogger.Log(ex);
      switch (ex.ConditionCode)
      {
        case ConditionCode.NoDataSource:
          error_message = "Scanner not found. Is the scanner turned off or unplugged?";
          break;
        case ConditionCode.CheckDeviceOnline:
          error_message = "Scanner is offline. Is the scanner turned off or unplugged?";
          break;
        case ConditionCode.SequenceError:
          error_message = "Scanner not found. Is the scanner turned off or unplugged?";
          break;
        case ConditionCode.OperationError:
          break;
      }
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }

    return false;
  }

  /// <summary>
  /// Closes the session, logging any failure and never throwing, so callers such as UnloadScanner
  /// and SelectScannerByName can call it whether or not a session is open.
  /// </summary>
  public void CloseSession()
  {
    try
    {
      _logger.LogInformation("Closing TWAIN session");
      _twainDevice.CloseSession();
      _logger.LogDebug("Closed TWAIN session");
    }
    catch (TwainException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
  }

  /// <summary>
  /// Saves the scanner's custom data-source data to a temporary file, parses it into the DSDATA
  /// section and deletes the file. It returns true only when the scanner reports the CUSTOMDSDATA
  /// capability as 1 and parsing completes.
  /// </summary>
  public bool GetCustomDsData([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out CapabilityValues dsdata_values)
  {
    dsdata_values = null!;

    try
    {
      // Because GetCapabilityValueSingle returns 0 on any read failure, an unreadable capability
      // counts as unsupported.
      var supported = GetCapabilityValueSingle((int)CapabilityIds.CUSTOMDSDATA) == 1;
      if (supported)
      {
        // create a temporary file path
        var ds_data_file_path = IO.PathUtil.GenerateTempFilePathInTempFolder("ds");

        //get CustomDsData
        _logger.LogInformation("Getting TWAIN Scanner CustomDSData");
        _twainDevice.GetCustomDataSourceData(ds_data_file_path);
        _logger.LogInformation("CustomDSData saved to " + ds_data_file_path);
        string[] lines = null!;

        // the Canon Imageformula series of scanners provide cameraTileMatrix data that
        // has embedded line feeds. This causes the data to be truncated when parsed using
        // ReadAllLines(). As a fix for this issue we parse the data from files generated 
        // by those scanners using ReadAllText() and Split() using the colon character ':'.
        if (System.Text.RegularExpressions.Regex.IsMatch(
              _scannerName ?? string.Empty,
              "CANON|HP SCANJET",
              System.Text.RegularExpressions.RegexOptions.IgnoreCase))
        {
          _logger.LogInformation("Extracting lines from CANON CustomDsData file " + ds_data_file_path);
          var dsdata_raw = File.ReadAllText(ds_data_file_path);
          // Splitting on ':' replaces line splitting for these scanners, so every colon-separated
          // field reaches the INI parser as its own line.
          var fields = dsdata_raw.Split([':']);

          lines = fields;
        }
        else // everyone else ......
        {
          _logger.LogInformation("Extracting lines from CustomDsData file " + ds_data_file_path);
          lines = File.ReadAllLines(ds_data_file_path);
        }

        _logger.LogDebug("Processing CustomDsData lines. Line count = " + lines.Length);
        // The parser receives the lines together with the DSDATA section name used for the result.
        dsdata_values = ScannerIniUtil.GetINISettingsFromStringArray(lines, "DSDATA", _logger);

        // delete the CustomDSData temp file
        _logger.LogDebug("Deleting CustomDsData file " + ds_data_file_path);
        new IO.LoggedSafeFileDeleter(_logger).Delete(ds_data_file_path);

        return true;
      }
      else
      {
        _logger.LogWarning("Scanner does not support CustomDsData");
      }
    }
    catch (TwainException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }

    return false;
  }

  /// <summary>
  /// Picks the data source manager version in order of precedence: the constructor's legacy flag,
  /// then the scanner overrides, then the profile's TwainDsmVersion. A null profile or an
  /// unrecognised profile value uses the default version.
  /// </summary>
  private void SetDsmVersion(
    ScanProfileConfiguration? scan_profile,
    TwainScannerOverrides scanner_overrides)
  {
    if (_useLegacyTwainDsm)
    {
      _logger.LogInformation(
        "Forcing TWAIN Data Source version 1.X for LegacyTWAIN");

      _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Version10;
      return;
    }

    if (scanner_overrides.RequiresLegacyDataSourceManager)
    {
      _logger.LogInformation(
        "Scanner requires legacy DSM, forcing TWAIN Data Source version 1.X");

      _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Version10;
      return;
    }

    if (scan_profile == null)
    {
      _logger.LogInformation("Using latest TWAIN Data Source version (2.X)");
      _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Default;
      return;
    }

    switch (scan_profile.TwainDsmVersion)
    {
      case TwainDsmVersions.Legacy1:
        _logger.LogInformation("Using TWAIN Data Source version 1.X");
        _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Version10;
        break;
      case TwainDsmVersions.V2:
        _logger.LogInformation("Using TWAIN Data Source version 2.X");
        _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Version20;
        break;
      default:
        _logger.LogInformation("Using latest TWAIN Data Source version (2.X)");
        _twainDevice.DataSourceManagerVersion = DataSourceManagerVersion.Default;
        break;
    }
  }

  public string ScannerName => _scannerName;

  /// <summary>
  /// Clears the selection: an empty name, overrides built without a scanner name, and capability
  /// indicators switched off.
  /// </summary>
  private void ResetScannerInfo()
  {
    _scannerName = string.Empty;
    _scannerOverrides = new TwainScannerOverrides(_logger);
    _capIndicatorsEnabled = false;
  }

  /// <summary>
  /// Does nothing when no scanner is selected; otherwise closes the session and clears the
  /// selection, logging any failure.
  /// </summary>
  internal void UnloadScanner()
  {
    if (string.IsNullOrEmpty(_scannerName))
      return;

    try
    {
      _logger.LogInformation("Clearing scanner selection");
      CloseSession();
      ResetScannerInfo();
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }
  }

  /// <summary>
  /// Selects the data source whose name matches scanner_name, ignoring case under the current
  /// culture; the first match wins. Returns false with an empty message when no source matches, and
  /// user_cancelled is never set to true here.
  /// </summary>
  public bool SelectScannerByName(
    string scanner_name,
    ScanProfileConfiguration? scan_profile,
    out bool user_cancelled,
    out string error_message)
  {
    user_cancelled = false;
    error_message = string.Empty;

    try
    {
      _logger.LogInformation("Selecting data source");
      // The previous selection is cleared and its session closed before the manager version
      // changes, so a failed lookup leaves no scanner selected.
      ResetScannerInfo();

      CloseSession();

      // The overrides are built from the requested name so they can steer the DSM version and
      // parent window, but they are stored only once a source actually matches.
      var overrides = new TwainScannerOverrides(scanner_name, _logger);

      SetDsmVersion(scan_profile, overrides);

      if (overrides.IsXeroxDocuMateSeries)
        _twainPro.ParentWindowHandle = IntPtr.Zero;

      // The data source manager must be open before DataSourceCollection can enumerate sources.
      _twainDevice.OpenDataSourceManager();

      using (var collection = new Drarivan.TwainProSdk.DataSourceCollection(_twainDevice))
      {
        for (int i = 0; i < collection.Count; i++)
        {
          if (string.Equals(scanner_name, collection[i], StringComparison.CurrentCultureIgnoreCase))
          {
            collection.Current = i;
            // The stored name is read back from the collection, so it keeps the source's own
            // casing rather than the caller's.
            _scannerName = collection[collection.Current];
            _scannerOverrides = overrides;
            return true;
          }
        }
      }
    }
    catch (TwainException ex)
    {
      _exceptionLogger.Log(ex);
      error_message = ex.ConditionDescription;
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
      error_message = ex.Message;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      error_message = ex.Message;
    }

    return false;
  }

  /// <summary>
  /// Lets the user choose a source in the SDK dialog. Because no name is known yet, the DSM version
  /// is chosen with default overrides; the name-specific overrides are built after selection.
  /// </summary>
  public bool ShowSelectScannerDialog(
    ScanProfileConfiguration? scan_profile,
    System.Windows.Forms.IWin32Window owner,
    out bool user_cancelled,
    out string error_message)
  {
    user_cancelled = false;
    error_message = string.Empty;

    try
    {
      ResetScannerInfo();

      SetDsmVersion(scan_profile, new TwainScannerOverrides(_logger));

      SetOwnerWindow(owner);

      // Cancelling the dialog raises OperationCancelledException, which is reported through
      // user_cancelled.
      _twainDevice.SelectSource();

      _twainDevice.OpenDataSourceManager();

      using (var collection = new Drarivan.TwainProSdk.DataSourceCollection(_twainDevice))
      {
        // A Current of -1 means no source is selected, so the method returns false with an empty
        // message.
        if (collection.Current > -1)
        {
          _scannerName = collection[collection.Current];
          _scannerOverrides = new TwainScannerOverrides(_scannerName, _logger);
          return true;
        }
      }
    }
    catch (OperationCancelledException)
    {
      _logger.LogInformation("User cancelled scanner selection");
      error_message = "User cancelled";
      user_cancelled = true;
    }
    catch (TwainException ex)
    {
      _exceptionLogger.Log(ex);
      error_message = TwainConditionCodeLookup.GetDescription(ex.ConditionCode) + " [" + ex.ConditionCode.ToString() + "]";
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
      error_message = $"{ex.Message} [{ex.ErrorNumber}]";
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      error_message = ex.Message ?? "";
    }

    return false;
  }

  /// <summary>
  /// Reads CAP_SUPPORTEDCAPS and converts each float item to an int capability id. Returns false
  /// when the capability is unsupported, when it is held in a container other than an array or
  /// enum, or when an exception occurs.
  /// </summary>
  public bool GetSupportedCapabilities([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out List<int> capability_ids)
  {
    var ret = false;
    capability_ids = null!;

    try
    {
      _logger.LogInformation("Getting scanner supported capabilities");
      if (_twainDevice.IsCapabilitySupported((int)CapabilityIds.CAP_SUPPORTEDCAPS))
      {
        CapabilityContainer current_value = _twainDevice.GetCapability((int)CapabilityIds.CAP_SUPPORTEDCAPS);

        if (current_value is CapabilityContainerArray ||
          current_value is CapabilityContainerEnum)
        {
          _logger.LogInformation("Extracting capability ids");
          capability_ids = GetCapabilityValues(CapabilityIds.CAP_SUPPORTEDCAPS)?.Select(sv => Convert.ToInt32(sv)).ToList() ?? [];
          ret = true;
        }
      }
      else
      {
        _logger.LogWarning("Capability is not supported");
        ret = false;
      }
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      ret = false;
    }

    return ret;
  }

  /// <summary>
  /// Runs one acquisition and returns the outcome with the pages collected so far. The session
  /// object is created before the try block, so its Pages are still returned after cancellation or
  /// an error.
  /// </summary>
  public (ScannerResult, IReadOnlyList<ScannedPage>) StartSession(
    IScanContext scan_context,
    string target_folder,
    bool show_user_interface,
    System.Windows.Forms.IWin32Window owner)
  {
    var session = new TwainSession(_twainDevice, _scannerName, scan_context, target_folder, _readMicrFromExtendedImageInfo, _logger);
    _session = session;
    var result = ScannerResult.Success;

    try
    {
      _scanContext = scan_context;
      _targetFolder = target_folder;

      _logger.LogInformation("Starting TWAIN session");
      SetOwnerWindow(owner);
      // Both the owner window and the UI flag must be set before StartSession, because that call
      // blocks until acquisition ends.
      _twainDevice.ShowUserInterface = show_user_interface;
      _twainDevice.StartSession();
      _logger.LogDebug("Started TWAIN session");
    }
    catch (OperationCancelledException)
    {
      _logger.LogInformation("User cancelled");
      result = ScannerResult.UserCancelled;
    }
    catch (TwainException ex) when (ex.ConditionCode == ConditionCode.PaperDoubleFeed)
    {
      _exceptionLogger.Log(ex);
      result = ScannerResult.PaperDoubleFeed;
    }
    catch (TwainException ex) when (ex.ConditionCode == ConditionCode.PaperJam)
    {
      _exceptionLogger.Log(ex);
      result = ScannerResult.PaperJam;
    }
    catch (TwainException ex)
    {
      // Both branches log the error, but the user is shown it only when capability indicators are
      // off.
      if (_capIndicatorsEnabled)
      {
        _exceptionLogger.Log(ex);
      }
      else
      {
        _exceptionLogger.Log(ex);
        _userNotificationService.LogWarningSevereAndShowUser(
          $"Unable to acquire. Twain Scanner Error - {ex.ConditionDescription} [{ex.ConditionCode}]", string.Empty);
      }

      result = ScannerResult.ScannerError;
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
      result = ScannerResult.ScannerError;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      result = ScannerResult.ScannerError;
    }
    finally
    {
      // The session is cleared after the device call returns, so Scanned events are expected only
      // inside StartSession.
      _session = null;
      _scanContext = null;
    }

    return (result, session.Pages);
  }


  /// <summary>
  /// Builds an id, name and value entry for every capability the device reports as supported.
  /// Per-capability read errors leave an empty value; other errors stop the loop and return the
  /// entries gathered so far.
  /// </summary>
  public CapabilityValues GetSupportedCapabilitiesAndValues()
  {
    var values = new CapabilityValues();

    try
    {
      if (!GetSupportedCapabilities(out var capability_ids))
      {
        _logger.LogWarning("Get supported capabilities failed, using manual checking instead");
        // Fallback probing covers ids 0 to 65534, since Enumerable.Range(0, 0xFFFF) yields 65535
        // values, each checked below with IsCapabilitySupported.
        capability_ids = [.. Enumerable.Range(0, 0xFFFF)];
      }

      if (capability_ids == null)
        return values;

      // Ids listed by the overrides are removed before any are queried. Remove deletes only the
      // first occurrence, which is enough because neither source of ids here repeats an id.
      foreach (var unsafe_id in _scannerOverrides.UnsafeCapabilityIds)
      {
        if (capability_ids.Contains(unsafe_id))
        {
          _logger.LogWarning(
            "Skipping capability id {CapabilityId} to prevent crash due to AccessViolationException",
            unsafe_id);
          capability_ids.Remove(unsafe_id);
        }
      }

      for (int i = 0; i < capability_ids.Count; i++)
      {
        var capability_id = capability_ids[i];

        if (_twainDevice.IsCapabilitySupported(capability_id))
        {
          var capabilityValue = new CapabilityValue()
          {
            Id = capability_id.ToString(),
            Name = TwainUtil.GetCapabilityName(capability_id),
          };

          try
          {
            // A capability that has no single value still produces an entry, with the boxed 0
            // default rendered as "0".
            capabilityValue.Value = GetCapabilityContainerValue(capability_id)?.ToString() ?? string.Empty;
          }
          catch { }

          _logger.LogDebug("Adding " + capabilityValue.Id + "=" + capabilityValue.Value);
          values.Add(capabilityValue);
        }
      }
    }
    catch (TwainException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (TwainProException ex)
    {
      _exceptionLogger.Log(ex);
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }

    return values;
  }

  /// <summary>
  /// Forwards each page to the active session; this relies on _session having been set by
  /// StartSession.
  /// </summary>
  void TwainDevice_Scanned(object? sender, ScannedEventArgs e)
  {
    _session!.PageScanned(e);
  }

  /// <summary>
  /// Repeated calls are ignored through _disposed. The device is released before the _twainPro
  /// instance it was built over.
  /// </summary>
  public void Dispose()
  {
    if (!_disposed)
    {
      // Dispose of Twain resources.
      _twainDevice?.Dispose();
      _twainPro?.Dispose();

      _disposed = true;
    }
  }

  bool IsCapabilitySupported(CapabilityIds capability)
  {
    return IsCapabilitySupported((int)capability);
  }

  /// <summary>
  /// Wraps the device query so that any exception is logged and reported as unsupported.
  /// </summary>
  bool IsCapabilitySupported(int capability_id)
  {
    try
    {
      return _twainDevice.IsCapabilitySupported(capability_id);
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
    }

    return false;
  }

  /// <summary>
  /// Casts the enum to its int id and passes the call to the int overload.
  /// </summary>
  bool IsCapabilityEnumValueSupported(CapabilityIds capability, float enum_value)
  {
    return IsCapabilityEnumValueSupported((int)capability, enum_value);
  }
}
