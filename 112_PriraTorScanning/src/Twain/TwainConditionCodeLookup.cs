using Drarivan.TwainProSdk;

namespace PriraTor.Scanning.Twain;

internal static class TwainConditionCodeLookup
{
    /// <summary>
    /// Refer to this page for a description of each error and some possible causes:
    /// https://twainmasters.twain.org/t5/twain-errors-and-warnings/condition-codes-twain-web-resource-collection/td-p/512
    /// </summary>
    public static string GetDescription(ConditionCode condition_code)
    {
        // Each description repeats the comment beside its case, so change both together.
        switch (condition_code)
        {
            // Success maps to an empty string, so callers can test for no error with
            // string.IsNullOrEmpty.
            case ConditionCode.TWCC_SUCCESS: // no error
                return string.Empty;
            case ConditionCode.TWCC_BUMMER:  // Failure due to unknown causes
                return "Failure due to unknown causes";
            case ConditionCode.TWCC_LOWMEMORY:  // Not enough memory to perform operation
                return "Not enough memory to perform operation";
            case ConditionCode.TWCC_NODS:  // No Data Source
                return "No Data Source";
            case ConditionCode.TWCC_MAXCONNECTIONS:  // DS is connected to max possible applications
                return "DS is connected to max possible applications";
            // The text stays as written, including the clause that ends after "shouldn't".
            case ConditionCode.TWCC_OPERATIONERROR:  // DS or DSM reported error, application shouldn't
                return "DS or DSM reported error, application shouldn't";
            case ConditionCode.TWCC_BADCAP:  // Unknown capability
                return "Unknown capability";
            case ConditionCode.TWCC_BADPROTOCOL:     // Unrecognized MSG DG DAT combination
                return "Unrecognized MSG DG DAT combination";
            case ConditionCode.TWCC_BADVALUE:                // Data parameter out of range
                return "Data parameter out of range";
            case ConditionCode.TWCC_SEQERROR:                // DG DAT MSG out of expected sequence
                return "DG DAT MSG out of expected sequence";
            case ConditionCode.TWCC_BADDEST:                 // Unknown destination Application/Source in DSM_Entry
                return "Unknown destination Application/Source in DSM_Entry";
            case ConditionCode.TWCC_CAPUNSUPPORTED:  // Capability not supported by source
                return "Capability not supported by source";
            case ConditionCode.TWCC_CAPBADOPERATION:     // Operation not supported by capability
                return "Operation not supported by capability";
            case ConditionCode.TWCC_CAPSEQERROR:     // Capability has dependency on other capability
                return "Capability has dependency on other capability";
            case ConditionCode.TWCC_FILEPROTECTED:   // File System operation is denied (file is protected)
                return "File System operation is denied (file is protected)";
            case ConditionCode.TWCC_FILEEXISTS:              // Operation failed because file already exists
                return "Operation failed because file already exists";
            case ConditionCode.TWCC_FILENOTFOUND:    // File not found
                return "File not found";
            case ConditionCode.TWCC_DIRNOTEMPTY:     // Operation failed because directory is not empty
                return "Operation failed because directory is not empty";
            case ConditionCode.TWCC_PAPERJAM:                // The feeder is jammed
                return "The feeder is jammed";
            case ConditionCode.TWCC_PAPERDOUBLEFEED: // The feeder detected multiple pages
                return "The feeder detected multiple pages";
            case ConditionCode.TWCC_FILEWRITEERROR:  // Error writing the file (meant for things like disk full conditions)
                return "Error writing the file (meant for things like disk full conditions)";
            case ConditionCode.TWCC_OFFLINE:                 // The device went offline prior to or during this operation
                return "The device went offline prior to or during this operation";
            case ConditionCode.TWCC_COVEROPEN:               // Cover or door is open
                return "Cover or door is open";
            case ConditionCode.TWCC_IMAGECORRUPT:    // Document has a damaged corner
                return "Document has a damaged corner";
            case ConditionCode.TWCC_SENSORTIMEOUT:   // Focusing error during document capture
                return "Focusing error during document capture";
            case ConditionCode.TWCC_IMAGELIGHT:      // Document is too light
                return "Document is too light";
            case ConditionCode.TWCC_IMAGEDARK:               // Document is too dark
                return "Document is too dark";
            // Codes without a case still produce a message that names the enum value, or the raw
            // number when the value has no name, so no code is ever lost.
            default:
                return "Unknown error code: " + condition_code.ToString();
        }
    }
}
