using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;

namespace PriraTor.Connectors.HPRecordsManager.Forms;

/// <summary>
/// Holds the dialog's window position, browse filter types and remembered record numbers, which the
/// dialog rewrites after a successful import.
/// </summary>
internal class ImportFormSettings
{
    public ISetting PositionSetting { get; set; }

    public IEnumerable<string> ImportFileTypes { get; set; }

    public IEnumerable<string> PreviousRecordNumbers { get; set; }
}
