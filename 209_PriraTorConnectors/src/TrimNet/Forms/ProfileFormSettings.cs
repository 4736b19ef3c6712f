/*
 * Holds a profile form's settings as plain read-write properties with no logic, so defaults and
 * checks come from whichever code fills and reads them.
 */
using PriraTor.Connectors.Sdk.Client;
using System.Collections.Generic;

namespace PriraTor.Connectors.TrimNet.Forms
{
    class ProfileFormSettings
    {
        public ISetting PositionSetting { get; set; }
        /// <summary>
        /// Bool properties start false until assigned.
        /// </summary>
        public bool ShowReplaceRecordButton { get; set; }
        public string DefaultContainer { get; set; }
        public string DefaultRecordType { get; set; }
        public string DefaultTitle { get; set; }
        public bool DefaultTitleToFileName { get; set; }
        public bool MakeRecord { get; set; }
        public string UserFieldName { get; set; }
        public string UserFieldValue { get; set; }
        public string InheritSdfValues { get; set; }
        public string InheritUdfValues { get; set; }
        public string NotesText { get; set; }
        /// <summary>
        /// Starts null, not empty, so enumerating it on a fresh instance throws.
        /// </summary>
        public IEnumerable<string> PreviousRecordNumbers { get; set; }
    }
}
