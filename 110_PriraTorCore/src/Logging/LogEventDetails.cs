using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Logging
{
    /// <summary>
    /// Stores details about each log event.
    /// </summary>
    public class LogEventDetails
    {
        private string _text;
        private string _basicText;

        /// <summary>
        /// Initialises a new instance of the <see cref="LogEventDetails"/> class.
        /// </summary>
        public LogEventDetails()
        {
            // Only the text is set here; severity keeps its default value, which is LogLevel.None
            // (0).
            _text = string.Empty;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="LogEventDetails"/> class.
        /// </summary>
        /// <param name="message_text">Message that is logged.</param>
        /// <param name="message_severity">Indicates the severity or importance of the logged message.</param>
        public LogEventDetails(string message_text, LogLevel message_severity = LogLevel.Information)
        {
            _text = message_text;
            SeverityLevel = message_severity;
        }
        
        /// <summary>
        /// Called when a logger gets messages, prior to parseing.
        /// This allows the index to be placed by the logging sub system rather than captured from the parseing thread.
        /// This is important for multi-threaded applications.
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the date/time stamp for a log event.
        /// </summary>
        public System.DateTime EventTime
        {
            get;
            set;
        } = System.DateTime.Now;

        /// <summary>
        /// Gets or sets the event id for the log event.
        /// </summary>
        public int EventCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the severity level for a log event.
        /// </summary>
        public LogLevel SeverityLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets all the text associated with the event.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                // mark basic text as dirty
                _basicText = null;
            }
        }

        /// <summary>
        /// Gets the text associated with the event with new lines and other special characters removed.
        /// </summary>
        public string BasicText => _basicText ?? (_basicText = _text.Replace("\0", string.Empty).Replace("\r\n", " "));

        /// <summary>
        /// Creates a clone of the event details as a shallow copy.
        /// </summary>
        /// <returns>The cloned event details.</returns>
        public LogEventDetails Clone() => (LogEventDetails)MemberwiseClone();
    }
}
