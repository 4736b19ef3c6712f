using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.HPRecordsManager.Library;
using System.Collections.Generic;

namespace PriraTor.Connectors.HPRecordsManager.Forms;

/// <summary>
/// Settings for the Record Action form.
/// </summary>
internal class RecordActionFormSettings
{
    #region Properties

    /// <summary>
    /// The position setting.
    /// </summary>
    public ISetting PositionSetting { get; set; }

    /// <summary>
    /// The location dialog options.
    /// </summary>
    public LocationDialogOptions LocationOptions { get; set; }

    /// <summary>
    /// The last selected record action.
    /// </summary>
    public string LastRecordAction { get; set; }

    /// <summary>
    /// The list of past record actions.
    /// </summary>
    public IEnumerable<string> PastRecordActions { get; set; }

    #endregion
}
