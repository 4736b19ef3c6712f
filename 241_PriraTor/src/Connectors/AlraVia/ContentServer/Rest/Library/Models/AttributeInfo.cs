namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Details an attribute available on a Content Server category.
    /// </summary>
    public class AttributeInfo
    {
        /// <summary>
        ///     Gets or sets the ID of the attribute.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Gets or sets the display name of the attribute.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        ///     Gets or sets the attribute type.
        /// </summary>
        public AttributeTypes Type { get; set; }

        /// <summary>
        ///     Gets or sets the min values of the attribute.
        /// </summary>
        /// <remarks>
        ///     This is typically for attribute sets.
        /// </remarks>
        public int MinValues { get; set; }

        /// <summary>
        ///     Gets or sets the max values of the attribute.
        /// </summary>
        /// <remarks>
        ///     This is typically for attribute sets.
        /// </remarks>
        public int MaxValues { get; set; }

        /// <summary>
        ///     Gets or sets whether the attribute is required.
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        ///     Gets or sets the values of the attribute.
        /// </summary>
        public Array Values { get; set; }

        /// <summary>
        ///     Gets or sets the valid values of the attribute.
        /// </summary>
        public Array ValidValues { get; set; }

        /// <summary>
        ///     Gets or sets whether to show the time.
        /// </summary>
        public bool ShowTime { get; set; }

        /// <summary>
        ///     Gets or sets the number of rows of the attribute.
        /// </summary>
        public int Rows { get; set; }

        /// <summary>
        ///     Gets or sets the number of columns of the attribute.
        /// </summary>
        public int Columns { get; set; }

        /// <summary>
        ///     Gets or sets the display length of the attribute.
        /// </summary>
        public int DisplayLength { get; set; }

        /// <summary>
        ///     Gets or sets the max length of the attribute.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        ///     Gets or sets whether to allow groups to be added to this attribute.
        /// </summary>
        public bool AllowGroups { get; set; }

        /// <summary>
        ///     Gets or sets the row info if this an attribute set.
        /// </summary>
        public RowInfo RowInfo { get; set; }

        /// <summary>
        ///     Returns true if this is a dropdown style attribute.
        /// </summary>
        public bool IsPopup()
        {
            // Only the four popup types count; StringMulti, User and Boolean are not dropdowns
            // here even though they offer choices.
            return Type is AttributeTypes.DatePopup or AttributeTypes.IntegerPopup or AttributeTypes.RealPopup or AttributeTypes.StringPopup;
        }
    }
}
