using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
    /// <summary>
    /// Plain settings holder with no validation or defaults, so every string and the sequence below
    /// start as null until assigned.
    /// </summary>
    internal class ProfileFormSettings
    {
        public ISetting PositionSetting { get; set; }

        public bool ShowReplaceRecordButton { get; set; }

        public string DefaultContainer { get; set; }

        public string DefaultRecordType { get; set; }

        public string DefaultTitle { get; set; }
        public bool DefaultTitleToFileName { get; set; }

        public bool MakeRecord { get; set; }

        /// <summary>
        /// The name of any user field to inherit.
        /// </summary>
        public string UserFieldName { get; set; }

        /// <summary>
        /// The value of any user field to inherit
        /// </summary>
        public string UserFieldValue { get; set; }

        /// <summary>
        /// Held as a string, not a flag, like InheritUdfValues below.
        /// </summary>
        public string InheritSdfValues { get; set; }

        public string InheritUdfValues { get; set; }

        public string NotesText { get; set; }

        /// <summary>
        /// No initializer, so callers must handle a null sequence as well as an empty one.
        /// </summary>
        public IEnumerable<string> PreviousRecordNumbers { get; set; }

    }
}
