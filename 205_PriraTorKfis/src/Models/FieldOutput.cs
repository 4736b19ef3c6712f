using System.Data;
using System.Diagnostics;
using PriraTor.LineItems;
using PriraTor.Recognition.Barcode;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Per-field output produced by the field output step, to be serialised
    /// into the output index.
    /// </summary>
    [DebuggerDisplay("Value='{OutputValue}'")]
    public class FieldOutput
    {
        public string OutputValue { get; set; }

        public bool CapturedZoneImage { get; set; }

        public string GeneratedZoneImageFile { get; set; }

        /// <summary>
        /// Defaults to empty rather than null so serialisation can write it directly.
        /// </summary>
        public string ZoneFileName { get; set; } = string.Empty;

        /// <summary>
        /// -1 means no recognition confidence was recorded.
        /// </summary>
        public decimal RecognitionConfidence { get; set; } = -1;

        public decimal ZoneFillPercentage { get; set; }

        public bool FieldException { get; set; }

        /// <summary>
        /// -1 means no row is selected in the grid or query results.
        /// </summary>
        public int SelectedRow { get; set; } = -1;
        
        public IGridResult GridResult { get; set; }

        public DataTable QueryResults { get; set; }
    }
}
