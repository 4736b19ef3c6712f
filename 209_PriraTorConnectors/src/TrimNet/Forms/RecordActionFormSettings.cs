/*
 * Holds four nullable, publicly settable values with no defaults or validation, so each property
 * stays null until a caller assigns it.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.TrimNet.Library;
using System.Collections.Generic;

namespace PriraTor.Connectors.TrimNet.Forms
{
    internal class RecordActionFormSettings
    {
        public ISetting? PositionSetting { get; set; }
        public LocationDialogOptions? LocationOptions { get; set; }
        public string? LastRecordAction { get; set; }
        /// <summary>
        /// Null and an empty sequence remain distinct states here, since nothing converts one into
        /// the other.
        /// </summary>
        public IEnumerable<string>? PastRecordActions { get; set; }
    }
}
