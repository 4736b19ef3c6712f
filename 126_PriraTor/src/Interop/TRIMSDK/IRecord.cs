/*
 * Describes a COM record object to .NET so managed code can call it directly through its vtable.
 * Each property accessor and method sits at a fixed slot in that vtable. The _VtblGap members hold
 * the slots of entries this interface does not expose, so every member that follows keeps its
 * position. Property values and arguments cross the boundary as BSTRs, VARIANTs, interface
 * pointers or DATE values, as each marshalling attribute directs. Because no member sets
 * PreserveSig, a failing HRESULT from the object surfaces as a .NET exception, and the declared
 * return type is the object's return value.
 */
namespace Interop.TRIMSDK
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// TypeIdentifier, ComImport and the Guid together make the runtime treat this as the COM
    /// interface with that IID, matched by identity rather than by defining assembly; a cast of a
    /// COM object to it queries for this Guid, so changing the Guid makes that cast fail.
    /// </summary>
    [TypeIdentifierAttribute()]
    [ComImportAttribute()]
    [GuidAttribute("8A354566-6BCB-11D3-B273-00A0C9FC3DC0")]
    public interface IRecord
    {
        /// <summary>
        /// The runtime reads the trailing number of a _VtblGap name as how many vtable slots to
        /// skip, here one, so that ErrorMessage's getter lands on the slot the object uses;
        /// removing, reordering or recounting any gap shifts every later member onto the wrong
        /// entry.
        /// </summary>
        void _VtblGap1_1();
        
        /// <summary>
        /// Read-only, so it takes one slot; the BSTR is converted into a managed string on return.
        /// </summary>
        [DispId(2)]
        string ErrorMessage
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(2)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        void _VtblGap2_1();
        
        /// <summary>
        /// UnmanagedType.Struct on an object means a VARIANT, so the caller receives whatever boxed
        /// type the object put in it and must check the type before casting.
        /// </summary>
        [DispId(4)]
        object Uri
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [DispId(4)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        void _VtblGap3_1();
        
        /// <summary>
        /// Getter and setter each occupy their own slot in the order shown; the setter takes an
        /// interface pointer marked In, so the assigned object is passed to the record and nothing
        /// is copied back.
        /// </summary>
        [DispId(7)]
        Interop.TRIMSDK.SecurityLevel SecLevel
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(7)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(7)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Skips three slots between the SecLevel setter and RecLocations.
        /// </summary>
        void _VtblGap4_3();
        
        /// <summary>
        /// This read-only property and the next two hand back related collections as interface
        /// pointers; slot order comes from declaration order, and the consecutive DispIds 13 to 15
        /// matter only for late-bound calls.
        /// </summary>
        [DispId(13)]
        Interop.TRIMSDK.RecLocations RecLocations
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(13)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(14)]
        Interop.TRIMSDK.RecRelationships RecRelationships
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(14)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(15)]
        Interop.TRIMSDK.RecRenditions RecRenditions
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(15)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Skips six slots before AddresseeLoc.
        /// </summary>
        void _VtblGap5_6();
        
        /// <summary>
        /// DispId 6136 precedes AuthorLoc's 6135, which shows that slot position follows
        /// declaration order rather than DispId order; sorting members by DispId would break vtable
        /// calls.
        /// </summary>
        [DispId(6136)]
        Interop.TRIMSDK.Location AddresseeLoc
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6136)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6136)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap6_3();
        
        [DispId(6135)]
        Interop.TRIMSDK.Location AuthorLoc
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6135)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6135)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap7_2();
        
        /// <summary>
        /// Read-only BSTR property; there is no setter slot to account for.
        /// </summary>
        [DispId(6067)]
        string CheckedOutPath
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6067)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        void _VtblGap8_1();
        
        [DispId(6100)]
        Interop.TRIMSDK.Classification Classification
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6100)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6100)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(6058)]
        Interop.TRIMSDK.Location ClientLoc
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6058)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6058)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap9_2();
        
        /// <summary>
        /// Container can be assigned here, while SetContainer further down carries an extra flag
        /// about the current location; both take a Record interface pointer.
        /// </summary>
        [DispId(6050)]
        Interop.TRIMSDK.Record Container
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6050)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6050)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap10_6();
        
        /// <summary>
        /// The enum is returned with no MarshalAs, so it travels as its underlying integer value.
        /// </summary>
        [DispId(6147)]
        Interop.TRIMSDK.lsRecLocSubTypes CurrentLocationStatus
        {
            [DispId(6147)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// DateTime properties cross as OLE Automation DATE values, which the marshaller converts
        /// in both directions; DateClosed, DateCreated and DateDue each have getter and setter
        /// slots.
        /// </summary>
        [DispId(6007)]
        System.DateTime DateClosed
        {
            [DispId(6007)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [DispId(6007)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(6005)]
        System.DateTime DateCreated
        {
            [DispId(6005)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [DispId(6005)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        
        [DispId(6009)]
        System.DateTime DateDue
        {
            [DispId(6009)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [DispId(6009)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Skips four slots before DateModified, which has only a getter.
        /// </summary>
        void _VtblGap11_4();
        
        [DispId(6063)]
        System.DateTime DateModified
        {
            [DispId(6063)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Largest gap before this point: sixteen slots separate DateModified from Extension.
        /// </summary>
        void _VtblGap12_16();
        
        [DispId(6068)]
        string Extension
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6068)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ExternalId is writable, while Extension just above it is read-only.
        /// </summary>
        [DispId(6012)]
        string ExternalId
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6012)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            [DispId(6012)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap13_3();
        
        [DispId(6025)]
        string GeneratedTitle
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6025)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            [DispId(6025)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap14_4();
        
        /// <summary>
        /// A bool in a COM interface marshals by default as a two-byte VARIANT_BOOL, which is
        /// converted to true or false on return; the same holds for the other bool properties and
        /// returns.
        /// </summary>
        [DispId(6064)]
        bool IsCheckedOut
        {
            [DispId(6064)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(6017)]
        bool IsContainer
        {
            [DispId(6017)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(6060)]
        bool IsElectronic
        {
            [DispId(6060)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsPart is the only one of these four flags with a setter, so it takes two slots and the
        /// others one each.
        /// </summary>
        [DispId(6014)]
        bool IsPart
        {
            [DispId(6014)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [DispId(6014)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Skips seven slots before LongNumber.
        /// </summary>
        void _VtblGap15_7();
        
        [DispId(6004)]
        string LongNumber
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6004)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            [DispId(6004)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap16_4();
        
        /// <summary>
        /// Number is read-only, unlike LongNumber above it.
        /// </summary>
        [DispId(6002)]
        string Number
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6002)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(6138)]
        Interop.TRIMSDK.Location OtherLoc
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6138)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6138)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Skips nine slots before RecordType.
        /// </summary>
        void _VtblGap17_9();
        
        [DispId(6001)]
        Interop.TRIMSDK.RecordType RecordType
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6001)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6001)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap18_4();
        
        /// <summary>
        /// RetSchedule takes and returns a Schedule interface pointer through its getter and
        /// setter.
        /// </summary>
        [DispId(6101)]
        Interop.TRIMSDK.Schedule RetSchedule
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6101)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6101)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Skips twelve slots before Title.
        /// </summary>
        void _VtblGap19_12();
        
        [DispId(6003)]
        string Title
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6003)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            [DispId(6003)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap20_1();
        
        /// <summary>
        /// TypedTitle sits one slot gap after Title's two accessors; GeneratedTitle earlier is a
        /// separate property with its own slots.
        /// </summary>
        [DispId(6026)]
        string TypedTitle
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(6026)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In()]
            [DispId(6026)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap21_2();
        
        /// <summary>
        /// The value goes as a VARIANT, so any boxed type the object accepts for the given propId
        /// can be passed; the bool result is the method's return value, while a failure HRESULT is
        /// raised as an exception instead.
        /// </summary>
        [DispId(1001)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SetProperty(
                      [In()] int propId, 
                      [In()] [MarshalAs(UnmanagedType.Struct)] 
                      object PropertyValue);
        void _VtblGap22_3();
        
        /// <summary>
        /// Save, PropertiesUI, Delete and MakeReference follow one another with no gap, so their
        /// relative order must be kept exactly.
        /// </summary>
        [DispId(1005)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Save();
        
        /// <summary>
        /// The parent window handle is passed by value as a 32-bit int.
        /// </summary>
        [DispId(1006)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool PropertiesUI(
                           [In()] int ParentHWND);
        [DispId(1007)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Delete();
        /// <summary>
        /// The output file name goes in as a BSTR, and a BSTR comes back as the managed string
        /// result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1008)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string MakeReference(
                              [In()] [MarshalAs(UnmanagedType.BStr)] 
                              string OutputFileName);
        void _VtblGap23_2();
        
        /// <summary>
        /// Takes a single SecurityCaveat interface pointer passed In.
        /// </summary>
        [DispId(1011)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AddCaveat(
                        [In()] [MarshalAs(UnmanagedType.Interface)] 
                        Interop.TRIMSDK.SecurityCaveat CaveatToAdd);
        void _VtblGap24_4();
        
        /// <summary>
        /// AccessLocation is marked Optional, so callers may omit it; the two enum arguments travel
        /// as integers.
        /// </summary>
        [DispId(1016)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetAccessControlDetails(
                                      [In()] Interop.TRIMSDK.dxRecordAccess AccessControlType, 
                                      [In()] Interop.TRIMSDK.asAccessControlSettings AccessSetting, 
                                      [In(), Optional(), MarshalAs(UnmanagedType.Interface)] 
                                      Interop.TRIMSDK.Location AccessLocation);
        /// <summary>
        /// C# bakes the default values into each call site that omits them, so a caller passing
        /// only the output name sends false and the two given string defaults.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2000)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        string GetDocument(
                            [In()] [MarshalAs(UnmanagedType.BStr)] 
                            string OutputDocumentName, 
                            [In()] bool CheckDocumentOut = false, 
                            [In()] [MarshalAs(UnmanagedType.BStr)] 
                            string Comments = "", 
                            [In()] [MarshalAs(UnmanagedType.BStr)] 
                            string SaveCheckoutPathAs = "");
        /// <summary>
        /// The InputDocument is passed as an interface pointer; both flags default to false and
        /// Comments to the given string when omitted.
        /// </summary>
        [DispId(2001)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        bool SetDocument(
                          [In()] [MarshalAs(UnmanagedType.Interface)] 
                          Interop.TRIMSDK.InputDocument DocumentToAdd, 
                          [In()] bool MakeNewRevision = false, 
                          [In()] bool KeepBookedOut = false, 
                          [In()] [MarshalAs(UnmanagedType.BStr)] 
                          string Comments = "");
        void _VtblGap25_1();
        
        /// <summary>
        /// MovementDate is Optional, and DateTimeConstant supplies the DateTime a caller gets when
        /// it leaves the argument out.
        /// </summary>
        [DispId(2003)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetCurrentLocation([In(), MarshalAs(UnmanagedType.Interface)] 
                                 Interop.TRIMSDK.Location NewCurrentLocation, 
                                 [In(), Optional(), DateTimeConstant(599264352000000000)] 
                                 System.DateTime MovementDate);
        void _VtblGap26_2();
        
        /// <summary>
        /// SetHomeLocation and SetOwnerLocation each take one Location interface pointer and are
        /// separated by a single-slot gap.
        /// </summary>
        [DispId(2006)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetHomeLocation([In()] [MarshalAs(UnmanagedType.Interface)] 
                              Interop.TRIMSDK.Location NewHomeLocation);
        void _VtblGap27_1();
        
        [DispId(2008)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetOwnerLocation([In()] [MarshalAs(UnmanagedType.Interface)] 
                               Interop.TRIMSDK.Location NewOwnerLocation);
        /// <summary>
        /// Optional with DefaultParameterValue(false) makes SetAsPrimaryContact default to false,
        /// and DateAttached uses the same DateTimeConstant default as SetCurrentLocation.
        /// </summary>
        [DispId(2009)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AttachContact([In(), MarshalAs(UnmanagedType.Interface)] 
                            Interop.TRIMSDK.Location NewContactLocation, 
                            [In()] Interop.TRIMSDK.ctContactType AsContactType, 
                            [In(), Optional(), DefaultParameterValue(false)] 
                            bool SetAsPrimaryContact, 
                            [In(), Optional(), DateTimeConstant(599264352000000000)] 
                            System.DateTime DateAttached);
        /// <summary>
        /// The relationship kind is an enum passed as its integer value alongside the related
        /// Record.
        /// </summary>
        [DispId(2010)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AttachRelationship([In(), MarshalAs(UnmanagedType.Interface)] 
                                 Interop.TRIMSDK.Record NewRelatedRecord, 
                                 [In()] Interop.TRIMSDK.rrRecordRelationship RelationshipType);
        void _VtblGap28_3();
        
        /// <summary>
        /// Unlike the other bool parameters in this interface, SetCurrentLocationToHome defaults to
        /// true, so a call with only the container passes true.
        /// </summary>
        [DispId(2014)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetContainer(
                           [In()] [MarshalAs(UnmanagedType.Interface)] 
                           Interop.TRIMSDK.Record NewContainer, 
                           [In()] bool SetCurrentLocationToHome = true);
        void _VtblGap29_2();
        
        /// <summary>
        /// The result is a VARIANT whose managed type depends on the field definition;
        /// FieldValueStringType defaults to sdDefault when omitted.
        /// </summary>
        [DispId(2017)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        object GetUserField(
                             [In()] [MarshalAs(UnmanagedType.Interface)] 
                             Interop.TRIMSDK.FieldDefinition UserFieldType, 
                             [In()] Interop.TRIMSDK.sdStringDisplayType FieldValueStringType = Interop.TRIMSDK.sdStringDisplayType.sdDefault);
        /// <summary>
        /// The new value goes as a VARIANT, so it must be a type the object accepts for that field.
        /// </summary>
        [DispId(2018)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetUserField(
                           [In()] [MarshalAs(UnmanagedType.Interface)] 
                           Interop.TRIMSDK.FieldDefinition UserFieldType, 
                           [In()] [MarshalAs(UnmanagedType.Struct)] 
                           object NewFieldValue);
        void _VtblGap30_5();
        
        /// <summary>
        /// Both suggested numbers default to the given string constants and go as BSTRs; the result
        /// is a Record interface pointer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2024)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        Interop.TRIMSDK.Record CreateNewVersion(
                                                 [In()] [MarshalAs(UnmanagedType.BStr)] 
                                                 string SuggestedNumber = "", 
                                                 [In()] [MarshalAs(UnmanagedType.BStr)] 
                                                 string SuggestedUncompressedNumber = "");
        /// <summary>
        /// DefaultAssignee is Optional and may be left out.
        /// </summary>
        [DispId(2028)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void AttachAction([In(), MarshalAs(UnmanagedType.Interface)] 
                           Interop.TRIMSDK.ActionDef ActionToAttach, 
                           [In(), Optional(), MarshalAs(UnmanagedType.Interface)] 
                           Interop.TRIMSDK.Location DefaultAssignee);
        void _VtblGap31_5();
        
        /// <summary>
        /// RemoveOldRevisions defaults to false when the argument is omitted.
        /// </summary>
        [DispId(2034)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetAsFinal([In()] bool RemoveOldRevisions = false);
        void _VtblGap32_6();
        
        /// <summary>
        /// Read-only Record pointer, reached after a six-slot gap.
        /// </summary>
        [DispId(6184)]
        Interop.TRIMSDK.Record LastPartRecord
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6184)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Skips eleven slots before FinalizeOnSave.
        /// </summary>
        void _VtblGap33_11();
        
        /// <summary>
        /// A plain bool property with getter and setter slots.
        /// </summary>
        [DispId(6411)]
        bool FinalizeOnSave
        {
            [DispId(6411)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: In()]
            [DispId(6411)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap34_5();
        
        /// <summary>
        /// Matches SetAccessControlDetails in its first two arguments, but the third is an Optional
        /// VARIANT rather than a single Location interface pointer.
        /// </summary>
        [DispId(1025)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetAccessControlDetailsEx(
                                        [In()] Interop.TRIMSDK.dxRecordAccess AccessControlType, 
                                        [In()] Interop.TRIMSDK.asAccessControlSettings AccessSetting, 
                                        [In(), Optional(), MarshalAs(UnmanagedType.Struct)] 
                                        object LocationsThatCanAccess);
        void _VtblGap35_5();
        
        /// <summary>
        /// TypeOfNotesUpdate defaults to nuOverwrite when omitted.
        /// </summary>
        [DispId(1028)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void SetNotes([In()] [MarshalAs(UnmanagedType.BStr)] 
                       string NewNotesText, 
                       [In()] Interop.TRIMSDK.nuNotesUpdateType TypeOfNotesUpdate = Interop.TRIMSDK.nuNotesUpdateType.nuOverwrite);
        
        /// <summary>
        /// AltContainer has both accessors and directly follows SetNotes with no gap.
        /// </summary>
        [DispId(6417)]
        Interop.TRIMSDK.Record AltContainer
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6417)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: In()]
            [DispId(6417)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            set;
        }
        void _VtblGap36_8();
        
        /// <summary>
        /// Read-only Record pointer placed after an eight-slot gap.
        /// </summary>
        [DispId(6422)]
        Interop.TRIMSDK.Record CurrentVersion
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(6422)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Skips seven slots, so ErrorCode's getter lands on its slot.
        /// </summary>
        void _VtblGap37_7();
        
        /// <summary>
        /// ErrorCode pairs with ErrorMessage near the top; both are read-only.
        /// </summary>
        [DispId(8)]
        int ErrorCode
        {
            [DispId(8)]
            [MethodImplAttribute(MethodImplOptions.InternalCall)]
            get;
        }
    }
}
