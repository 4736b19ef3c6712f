/*
 * Declares COM interfaces that let managed code reach native location, location-collection,
 * lookup-set, property-definition and rendition-collection objects through vtable calls. Each
 * interface fixes its slot layout with placeholder gap methods and gives members dispatch
 * identifiers. Strings cross the boundary as BSTRs and loosely typed values as VARIANTs. The
 * interfaces hand each other's types back and forth; for example, the collection's Item returns a
 * Location.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.TRIMSDK
{
    /// <summary>
    /// With no InterfaceType attribute, the runtime treats this imported interface as dual. Each
    /// member therefore takes a vtable slot in declaration order after the IUnknown and IDispatch
    /// slots. Moving, adding or removing a member shifts every later slot, and calls then reach the
    /// wrong native method.
    /// </summary>
    [ComImport]
    [Guid("8A354569-6BCB-11D3-B273-00A0C9FC3DC0")]
    public interface ILocation
    {
        /// <summary>
        /// A method named _VtblGap&lt;n&gt;_&lt;count&gt; reserves count vtable slots without
        /// exposing them, so this one skips a single slot before ErrorMessage.
        /// </summary>
        void _VtblGap1_1();
        [DispId(2)]
        string ErrorMessage { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(3)]
        btyBaseObjectTypes Type { get; }
        [DispId(4)]
        object Uri { [return: MarshalAs(UnmanagedType.Struct)] get; }
        /// <summary>
        /// Every gap count must match the native layout exactly. This one skips three slots between
        /// Uri and LocAddresses, and a different number would misalign every member declared after
        /// it.
        /// </summary>
        void _VtblGap2_3();
        [DispId(10)]
        LocAddresses LocAddresses { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(11)]
        LocEAddresses LocEAddresses { [return: MarshalAs(UnmanagedType.Interface)] get; }
        void _VtblGap3_5();
        [DispId(6210)]
        string AhPhoneNo { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap4_2();
        [DispId(6240)]
        DateTime DateOfBirth { get; [param: In] set; }
        [DispId(6214)]
        string EmailAddress { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(6209)]
        string FaxNo { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap5_4();
        [DispId(6237)]
        string FormattedName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        void _VtblGap6_2();
        [DispId(6231)]
        string GivenNames { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(6234)]
        string Honorific { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(6217)]
        string IdNumber { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap7_8();
        [DispId(6205)]
        bool IsActive { get; }
        void _VtblGap8_2();
        [DispId(6206)]
        bool IsWithin { get; [param: In] set; }
        [DispId(6236)]
        string JobDescription { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap9_1();
        [DispId(6203)]
        lcLocationType LocType { get; [param: In] set; }
        void _VtblGap10_5();
        [DispId(6208)]
        string MobileNo { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap11_4();
        [DispId(6207)]
        string PhoneNo { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap12_8();
        [DispId(6201)]
        string SortName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap13_2();
        [DispId(6230)]
        string Surname { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap14_11();
        /// <summary>
        /// Save uses DispId 1005, the same number ILocations gives Start. Dispatch identifiers only
        /// need to be unique within one interface, so the two do not clash.
        /// </summary>
        [DispId(1005)]
        void Save();
        void _VtblGap15_18();
        [DispId(2006)]
        bool HasPermission([In] prmUserPermissions CheckForPermission);
        void _VtblGap16_14();
        [DispId(6245)]
        string FullFormattedName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(6244)]
        gnGender Gender { get; [param: In] set; }
        [DispId(6241)]
        string Initials { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void _VtblGap17_6();
        [DispId(8)]
        int ErrorCode { get; }
    }

    /// <summary>
    /// Pairs Count and Item, for reading elements back, with selection and filter methods that take
    /// names, URIs, login names, ID numbers, e-mail strings or user-field values.
    /// </summary>
    [ComImport]
    [Guid("8A3546C9-6BCB-11D3-B273-00A0C9FC3DC0")]
    public interface ILocations
    {
        [DispId(1)]
        int Count { get; }
        void _VtblGap1_7();
        [DispId(1001)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Location ChooseOneUI([In] int ParentHWND);
        /// <summary>
        /// Returns the element as a Location interface pointer rather than a VARIANT, so no cast
        /// from object is needed.
        /// </summary>
        [DispId(1002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Location Item([In] int Index);
        void _VtblGap2_2();
        [DispId(1005)]
        void Start();
        void _VtblGap3_5();
        [DispId(1011)]
        void SelectAll();
        /// <summary>
        /// The parameter is typed object and marshalled as a VARIANT. A managed array passed here
        /// therefore reaches the native side wrapped in that VARIANT.
        /// </summary>
        [DispId(1012)]
        void SelectByUris([In, MarshalAs(UnmanagedType.Struct)] object SpecifiedUriArray);
        [DispId(1013)]
        void SelectFavorites();
        void _VtblGap4_4();
        /// <summary>
        /// PurposeLocation is marked Optional, so callers may give only the purpose.
        /// </summary>
        [DispId(2000)]
        void SetPurposeFilter([In] ptLocationPurpose Purpose, [In, Optional, MarshalAs(UnmanagedType.Interface)] Location PurposeLocation);
        void _VtblGap5_1();
        /// <summary>
        /// All five flags default to true, so calling SetStatusFilter() with no arguments enables
        /// every category. Passing ShowInactiveLocations: false alone still leaves the other four
        /// at true.
        /// </summary>
        [DispId(2002)]
        void SetStatusFilter([In] bool ShowActiveLocations = true, [In] bool ShowInactiveLocations = true, [In] bool ShowInternalLocations = true, [In] bool ShowExternalLocations = true, [In] bool Reserved = true);
        [DispId(2003)]
        void SelectNamesMatching([In, MarshalAs(UnmanagedType.BStr)] string NameToSearchFor, [In] bool UseNameParsing = true);
        /// <summary>
        /// Every name criterion defaults to an empty string, and both birth-date bounds default to
        /// the constant in their DateTimeConstant attribute. A caller can therefore pass, by name,
        /// only the criteria it wants.
        /// </summary>
        [DispId(2004)]
        void SelectNamesDetailed(
            [In, MarshalAs(UnmanagedType.BStr)] string WithSortNameOf = "",
            [In, MarshalAs(UnmanagedType.BStr)] string WithNickNameOf = "",
            [In, MarshalAs(UnmanagedType.BStr)] string WithLastNameOf = "",
            [In, MarshalAs(UnmanagedType.BStr)] string WithFirstNameOf = "",
            [In, MarshalAs(UnmanagedType.BStr)] string WithFirstInitialOf = "",
            [In, MarshalAs(UnmanagedType.BStr)] string WithSecondInitialOf = "",
            [In, MarshalAs(UnmanagedType.BStr)] string WithThirdInitialOf = "",
            [In, Optional, DateTimeConstant(599264352000000000L)] DateTime WithDateOfBirthFrom,
            [In, Optional, DateTimeConstant(599264352000000000L)] DateTime WithDateOfBirthTo);
        [DispId(2005)]
        void SelectAndLogin([In, MarshalAs(UnmanagedType.BStr)] string WithLoginNameOf);
        [DispId(2006)]
        void SelectAndIdNumber([In, MarshalAs(UnmanagedType.BStr)] string WithIdNumberOf);
        void _VtblGap6_3();
        [DispId(2010)]
        void SelectAndEmailAddress([In, MarshalAs(UnmanagedType.BStr)] string EmailAddressSearchString);
        void _VtblGap7_2();
        /// <summary>
        /// ValueFrom and ValueTo travel as VARIANTs so they can carry values of whatever type the
        /// field definition describes. ValueTo may be omitted.
        /// </summary>
        [DispId(2011)]
        void SelectAndUserField([In, MarshalAs(UnmanagedType.Interface)] FieldDefinition SearchByField, [In, MarshalAs(UnmanagedType.Struct)] object ValueFrom, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ValueTo);
    }

    /// <summary>
    /// Exposes a lookup set's Uri as a VARIANT, its CdsLookupItems collection and a Name that can
    /// be both read and written.
    /// </summary>
    [ComImport]
    [Guid("8A354572-6BCB-11D3-B273-00A0C9FC3DC0")]
    public interface ILookupSet
    {
        void _VtblGap1_3();
        [DispId(4)]
        object Uri { [return: MarshalAs(UnmanagedType.Struct)] get; }
        void _VtblGap2_1();
        [DispId(10)]
        CdsLookupItems CdsLookupItems { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(7001)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// Gives read-write access to Id, read-only access to the ObjectType and a caption lookup, with
    /// four gap methods keeping the slots aligned.
    /// </summary>
    [ComImport]
    [Guid("8A354559-6BCB-11D3-B273-00A0C9FC3DC0")]
    public interface IPropertyDef
    {
        void _VtblGap1_1();
        [DispId(2)]
        int Id { get; [param: In] set; }
        void _VtblGap2_7();
        [DispId(10)]
        btyBaseObjectTypes ObjectType { get; }
        void _VtblGap3_4();
        /// <summary>
        /// ForDatabase is optional, and GetShortForm defaults to false, so a call with no arguments
        /// asks for the long form.
        /// </summary>
        [DispId(20)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCaption([In, Optional, MarshalAs(UnmanagedType.Interface)] Database ForDatabase, [In] bool GetShortForm = false);
    }

    /// <summary>
    /// Ten slots are skipped before NewRendition, so it is the only member callable through this
    /// interface.
    /// </summary>
    [ComImport]
    [Guid("8A3546C2-6BCB-11D3-B273-00A0C9FC3DC0")]
    public interface IRecRenditions
    {
        void _VtblGap1_10();
        /// <summary>
        /// Description defaults to an empty string. The new rendition comes back as a RecRendition
        /// interface rather than a VARIANT.
        /// </summary>
        [DispId(2000)]
        [return: MarshalAs(UnmanagedType.Interface)]
        RecRendition NewRendition([In, MarshalAs(UnmanagedType.BStr)] string inputDocumentName, [In] rtRenditionType RenditionType, [In, MarshalAs(UnmanagedType.BStr)] string Description = "");
    }
}
