/*
 * Declares COM interfaces that expose a classification's PlnOnlyRecordTypes collection and a
 * record type's Uri, each matched to its COM counterpart by GUID and to its member by dispatch ID.
 */
namespace Interop.TRIMSDK92 {
    
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8A354575-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IClassification {
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        Interop.TRIMSDK92.PlnOnlyRecordTypes PlnOnlyRecordTypes {
            [System.Runtime.InteropServices.DispIdAttribute(11)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8A35456A-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IRecordType {
        
        /// <summary>
        /// Uri arrives as a VARIANT boxed into object, and its runtime type follows the VARIANT's
        /// type. Use Convert methods instead of an unboxing cast, which throws unless the boxed
        /// type matches exactly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        object Uri {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            get;
        }
    }
}
