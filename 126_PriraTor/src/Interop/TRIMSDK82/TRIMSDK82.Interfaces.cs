/*
 * Declares COM interfaces for dispatch-based access to classification iteration, database factory
 * and lookup methods, an input document's message identifier and a lookup set's name. Each
 * interface is tied to its COM counterpart by its GuidAttribute, and each member is tied to its
 * dispatch ID. Strings marshal as BSTR and object results marshal as COM interface pointers.
 */
namespace Interop.TRIMSDK82 {
    
    
    /// <summary>
    /// TypeIdentifierAttribute has no arguments here, so type equivalence for this interface rests
    /// on its GuidAttribute value, which must not change.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8A3546D5-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IClassifications {
        
        /// <summary>
        /// The result is marshaled as a COM interface pointer and surfaces as a runtime-callable
        /// wrapper typed as Classification.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1006)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.TRIMSDK82.Classification Next();
        
        /// <summary>
        /// The getter and setter share dispatch ID 12 as one property pair. Values convert between
        /// .NET strings and BSTRs in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        string SearchString {
            [System.Runtime.InteropServices.DispIdAttribute(12)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(12)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8A354547-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IDatabase {
        
        [System.Runtime.InteropServices.DispIdAttribute(1521)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.TRIMSDK82.Classifications MakeClassifications();
        
        /// <summary>
        /// LookForValue is marshaled as a VARIANT, so any value that converts to a VARIANT can be
        /// passed. The In attribute means the callee's changes to it are not copied back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1118)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.TRIMSDK82.LookupSet GetLookupSet([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object LookForValue);
        
        /// <summary>
        /// The call takes no arguments and returns a new LookupItems wrapper through an interface
        /// pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1620)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Interop.TRIMSDK82.LookupItems MakeLookupItems();
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8A35454D-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IInputDocument {
        
        /// <summary>
        /// MessageId reads and writes through dispatch ID 57, with BSTR conversion on both the
        /// getter and the setter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        string MessageId {
            [System.Runtime.InteropServices.DispIdAttribute(57)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(57)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("8A354572-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface ILookupSet {
        
        /// <summary>
        /// Dispatch ID 7001 backs both accessors of Name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7001)]
        string Name {
            [System.Runtime.InteropServices.DispIdAttribute(7001)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(7001)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
    }
}
