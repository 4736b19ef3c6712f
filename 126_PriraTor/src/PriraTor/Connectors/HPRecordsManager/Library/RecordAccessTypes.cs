
/*
 * Maps an access-type name, in any letter case, to the matching TRIM SDK dxRecordAccess value, and
 * throws for anything else.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library
{
    using Interop = Interop.TRIMSDK;

    /// <summary>
    /// Provides a mapping between human friendly names and TRIM access names
    /// </summary>
    public static class RecordAccessTypes
    {
        /// <summary>
        /// These constants are all upper case because Parse upper-cases its input before comparing,
        /// so a mixed-case constant would never match.
        /// </summary>
        public const string AddContents = "ADDCONTENTS";
        public const string ViewDocument = "VIEWDOCUMENT";
        public const string ViewRecord = "VIEWRECORD";
        public const string UpdateDocument = "UPDATEDOCUMENT";
        public const string UpdateMetadata = "UPDATEMETADATA";
        public const string ModifyAccess = "MODIFYACCESS";
        public const string DeleteRecord = "DELETERECORD";

        public static Interop.dxRecordAccess Parse (string input_value)
        {
            // Upper-casing with the invariant culture lets "viewRecord" and "VIEWRECORD" both
            // match ViewRecord; a null input stays null through the null-conditional call and
            // reaches the default branch.
            switch (input_value?.ToUpperInvariant())
            {
                case AddContents:
                        return Interop.dxRecordAccess.dxAddContents;

                case ViewDocument:
                    return Interop.dxRecordAccess.dxViewDocument;

                case ViewRecord:
                    return Interop.dxRecordAccess.dxViewRecord;

                case UpdateDocument:
                    return Interop.dxRecordAccess.dxUpdateDocument;

                case UpdateMetadata:
                    return Interop.dxRecordAccess.dxUpdateMetadata;

                case ModifyAccess:
                    return Interop.dxRecordAccess.dxModifyAccess;

                case DeleteRecord:
                    return Interop.dxRecordAccess.dxDeleteRecord;

                default:
                    // Unknown, empty and null names all end here; the message repeats the raw
                    // input, so a null name shows as empty quotes.
                    throw new System.ArgumentException($"Access type '{input_value}' is not supported");
            }
        }
    }
}
