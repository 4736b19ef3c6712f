/*
 * Maps access-type text to the SDK's record access values without regard to case; the System using
 * supplies the exception raised for unknown input.
 */
using System;

namespace PriraTor.Connectors.TrimNet.NetClient
{
    internal static class RecordAccessTypes
    {
        public const string AddContents = "ADDCONTENTS";
        public const string ViewDocument = "VIEWDOCUMENT";
        public const string ViewRecord = "VIEWRECORD";
        public const string UpdateDocument = "UPDATEDOCUMENT";
        public const string UpdateMetadata = "UPDATEMETADATA";
        public const string ModifyAccess = "MODIFYACCESS";
        public const string DeleteRecord = "DELETERECORD";

        public static TRIM.SDK.RecordAccess Parse(string input_value)
        {
            // The input is upper-cased with the invariant culture, so "viewRecord" becomes
            // "VIEWRECORD" and maps to ViewRecord; a null input stays null through ?., matches no
            // constant and, like any unlisted text, throws ArgumentException.
            return input_value?.ToUpperInvariant() switch
            {
                AddContents => TRIM.SDK.RecordAccess.AddContents,
                ViewDocument => TRIM.SDK.RecordAccess.ViewDocument,
                ViewRecord => TRIM.SDK.RecordAccess.ViewRecord,
                UpdateDocument => TRIM.SDK.RecordAccess.UpdateDocument,
                UpdateMetadata => TRIM.SDK.RecordAccess.UpdateMetadata,
                ModifyAccess => TRIM.SDK.RecordAccess.ModifyAccess,
                DeleteRecord => TRIM.SDK.RecordAccess.DeleteRecord,
                _ => throw new ArgumentException($"Access type '{input_value}' is not supported"),
            };
        }
    }
}
