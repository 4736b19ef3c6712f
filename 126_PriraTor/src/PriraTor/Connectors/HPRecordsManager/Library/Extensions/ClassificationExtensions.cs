using Interop.TRIMSDK;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Library.Extensions
{
    /// <summary>
    ///     Provides logging enhanced classification extensions methods.
    /// </summary>
    internal static class ClassificationExtensions
    {
        /// <summary>
        ///     Checks if a <see cref="Classification" /> container contains a specific record type.
        /// </summary>
        /// <param name="classification">The classification.</param>
        /// <param name="record_type">The record type.</param>
        /// <param name="log">The logger.</param>
        /// <returns>Whether the classification contains the record type.</returns>
        public static bool CanUseForRecordCreationOfType(this Classification classification, RecordType record_type, ILogger log)
        {
            // A null record type is treated as not allowed rather than raising an error, so
            // callers can pass an unresolved type directly.
            if (record_type is null) return false;

            // Version 92 and later keeps a list of allowed record types; older versions keep at
            // most one, so each needs its own interface.
            if (classification.Database.SdkVersion >= 92)
            {
                var classification_92 = (Interop.TRIMSDK92.Classification) classification;
                // Every entry is compared by Uri; an empty list gives false, so the method never
                // falls through to the single-type check.
                var only_record_types = classification_92.PlnOnlyRecordTypes;

                for (int i = 0; i < only_record_types.Count; i++)
                    if (only_record_types.Item(i).RecordType.Uri == record_type.Uri) return true;
            }
            else
            {
                // OnlyRecordType may be null, which means no match here.
                if (classification.OnlyRecordType is not null
                    && classification.OnlyRecordType.Uri == record_type.Uri) 
                    return true;
            }

            // Reached when no allowed type matches, so the default is to refuse.
            return false;
        }
    }
}
