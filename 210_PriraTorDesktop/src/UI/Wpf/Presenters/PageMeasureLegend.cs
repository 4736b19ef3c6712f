using System;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    /// <summary>
    /// This class was created as part of the 'Measure' page menu command implementation.
    /// </summary>
    internal class PageMeasureLegend
    {
        ///////////////////////////////////////////
        // These properties mimic the Measure menu's 'legend' XML element.

        public Guid PageGuid { get; set; }
        /// <summary>
        /// Measured in screen units between the two tick marks.
        /// </summary>
        public double LineLength { get; set; }    // The distance between the 2 ticks. E.g 30 pixels
        /// <summary>
        /// Paired with LineLength and LegendUnits to convert a drawn distance into real units.
        /// </summary>
        public double LegendLength { get; set; }    // This will change as the zoom of a document changes E.g a line length of 30 corresponds to a measurement of 50mm. 
        public string? LegendUnits { get; set; }     // mm etc..
    }
}
