namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Stores current/actual page statistics of a record
    /// </summary>
    public class GridPageStats
    {
        /// <summary>
        /// On clone, perform a shallow copy (as this class's type members are value types).
        /// </summary>
        /// <returns></returns>
        public GridPageStats DeepClone()
        {
            // MemberwiseClone is a full copy here only while every member stays a value type. A
            // reference-type member added later would be shared between copies.
            return (GridPageStats)MemberwiseClone();
        }
        /// <summary>
        /// A Page's bounding rectangle's average units from the bottom
        /// edge.
        /// </summary>
        public double BottomAverage { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's maximum units from the bottom
        /// edge.
        /// </summary>
        public double BottomMax { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's minimum units from the bottom
        /// edge.
        /// </summary>
        public double BottomMin { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's average units from the left
        /// edge.
        /// </summary>
        public double LeftAverage { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's maximum units from the left
        /// edge.
        /// </summary>
        public double LeftMax { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's minimum units from the left
        /// edge.
        /// </summary>
        public double LeftMin { get; set; }

        /// <summary>
        /// Bitmask of grid states based on earlier instances
        /// of processing.
        /// </summary>
        public GridPageFlags PageFlags { get; set; }

        /// <summary>
        /// True when the page's grid was found without a header row (PageFlags says so).
        /// Core's line-items code asks it when deciding whether to search for headers.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsHeaderlessGrid => PageFlags == GridPageFlags.PageFlags_Headerless;

        /// <summary>
        /// Number of pages processed taken into account
        /// for the stats above.
        /// </summary>
        public int ProcessedCount { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's average units from the right
        /// edge.
        /// </summary>
        public double RightAverage { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's maximum units from the right
        /// edge.
        /// </summary>
        public double RightMax { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's minimum units from the right
        /// edge.
        /// </summary>
        public double RightMin { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's average units from the top
        /// edge.
        /// </summary>
        public double TopAverage { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's maximum units from the top
        /// edge.
        /// </summary>
        public double TopMax { get; set; }

        /// <summary>
        /// A Page's bounding rectangle's minimum units from the top
        /// edge.
        /// </summary>
        public double TopMin { get; set; }
    }
}
