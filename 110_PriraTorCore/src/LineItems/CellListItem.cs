namespace PriraTor.Core.LineItems
{
    public class CellListItem
    {
        /// <summary>
        /// The flag tells a separate output value apart from an output value that is null.
        /// </summary>
        private readonly bool _hasOutputValue;
        private readonly string _outputValue = string.Empty;

        /// <summary>
        /// Initialises a new instance of the <see cref="CellListItem"/> class that uses a single value for both the
        /// display value and resulting output value.
        /// </summary>
        /// <param name="display_value">The list item value that is displayed to the user.</param>
        public CellListItem(string display_value)
        {
            // Without its own output value, OutputValue follows DisplayValue.
            DisplayValue = display_value;
            _hasOutputValue = false;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="CellListItem"/> class that uses separate values for the display
        /// value and resulting output value.
        /// </summary>
        /// <param name="display_value">The list item value that is displayed to the user.</param>
        /// <param name="output_value">The list item value that is used in the output.</param>
        public CellListItem(string display_value, string output_value)
        {
            DisplayValue = display_value;
            _hasOutputValue = true;
            // Kept as given, even null or empty; OutputValue then returns it and does not fall
            // back to DisplayValue.
            _outputValue = output_value;
        }

        /// <summary>
        /// Gets the list item value that is displayed to the user.
        /// </summary>
        public string DisplayValue { get; }

        /// <summary>
        /// Gets the list item value that is used in the output.
        /// </summary>
        public string OutputValue => _hasOutputValue ? _outputValue : DisplayValue;
    }
}
