namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <summary>
    /// Carries the chosen colour string and an optional caller-supplied id back to subscribers.
    /// </summary>
    internal class ColourPickerEventArgs : EventArgs
    {
        public string RGB
        {
            get { return _rgb; }
            set { _rgb = value; }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _rgb = string.Empty;
        /// <summary>
        /// Remains -1 when the single-argument constructor is used, which lets handlers tell that
        /// no id was supplied.
        /// </summary>
        private int _id = -1;

        /// <summary>
        /// Create a new instance of the ColourPickerEventArgs with specified rgb.
        /// </summary>
        /// <param name="rgb">The string representing the rgb value on the selected colour.</param>
        public ColourPickerEventArgs(string rgb)
        {
            _rgb = rgb;
        }

        /// <summary>
        /// Create a new instance of the ColourPickerEventArgs with specified rgb and id.
        /// </summary>
        /// <param name="rgb">The string representing the rgb value on the selected colour.</param>
        /// <param name="id">Any id specified before the colour picker was requested.</param>
        public ColourPickerEventArgs(string rgb, int id)
        {
            _rgb  = rgb;
            _id   = id;
        }
    }
}
