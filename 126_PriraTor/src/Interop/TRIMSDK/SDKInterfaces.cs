using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.TRIMSDK
{
	/// <summary>
	///  
	/// </summary>
	[ComImport()]
	[Guid("8A354543-6BCB-11D3-B273-00A0C9FC3DC0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[TypeIdentifier()]
	public interface IBaseObject
	{
		/// <summary>
		/// &lt;br&gt;Return the type of this base object. 
		/// </summary>
		[DispId(3)]
		btyBaseObjectTypes Type
		{
			// InternalCall with MethodCodeType.Runtime means there is no managed body; the runtime
			// forwards the call to the COM object.
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// &lt;br&gt;Get a TRIM &lt;a href="#APT" title="navigate to definition"&gt;object property&lt;/a&gt; for this object using the 
		/// numeric identifier for the property.&lt;br&gt; 
		/// &lt;br&gt;
		/// 
		/// Examples are part of the &lt;a href="#TrimObjectsWdUseObjGetProp_APT" title="navigate to topic"&gt;TrimObject&lt;/a&gt; object help topic. &lt;br&gt; 
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] int PropertyId);

		/// <summary>
		/// &lt;br&gt;Get the current value of a &lt;a href=Database.htm title="navigate to definition"&gt;
		/// 
		///  user field&lt;/a&gt;
		///  for this object. &lt;br&gt; 
		/// &lt;br&gt;
		/// 
		/// Example are part of the &lt;a href="#TrimObjectsUserField_APT" title="navigate to topic"&gt;TrimObjects&lt;/a&gt; help topic.\^\ &lt;br&gt; 
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
        object GetUserField([MarshalAs(UnmanagedType.Interface), In] FieldDefinition UserFieldType, [Optional, DefaultParameterValue(sdStringDisplayType.sdDefault), In] sdStringDisplayType FieldValueStringType);
	}

    /// <summary>
    /// TypeIdentifier makes this an embedded interop type, matched to the library's type by its
    /// Guid. Changing the Guid breaks casts from the live COM object.
    /// </summary>
    [ComImport()]
    [Guid("8A35457A-6BCB-11D3-B273-00A0C9FC3DC0")]
    [TypeIdentifier()]
    public interface IActionDef
    {
        /// <summary>
        /// Each DispId must match the library's member id for late-bound IDispatch calls. The
        /// getter and setter repeat the property's id.
        /// </summary>
        [DispId(8601)]
        string ActionName
        {
            // BStr marshals the value as a COM BSTR, so ownership of the native string follows COM
            // rules.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8601)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8601)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Members are declared in vtable order. Reordering, inserting or removing members shifts
        /// the slots, so calls reach the wrong native method.
        /// </summary>
        [DispId(8603)]
        int Days
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8603)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8603)]
            [param: In]
            set;
        }

        [DispId(8604)]
        int Hours
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8604)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8604)]
            [param: In]
            set;
        }

        [DispId(8605)]
        int Minutes
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8605)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8605)]
            [param: In]
            set;
        }

        /// <summary>
        /// Marshalled as a COM interface pointer. The setter hands the native object a reference to
        /// the Location.
        /// </summary>
        [DispId(8602)]
        Location RespLocation
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8602)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(8602)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
    }

    /// <summary>
    /// Unlike IBaseObject, this interface has no InterfaceType attribute, so it is treated as dual.
    /// Its early-bound calls still depend on declaration order.
    /// </summary>
    [ComImport()]
	[Guid("8A354575-6BCB-11D3-B273-00A0C9FC3DC0")]
    [TypeIdentifier()]
    public interface IClassification
    {
        /// <summary>
        /// DispId 1 is scoped to this interface, so sharing the number with IClassifications.Count
        /// does not clash.
        /// </summary>
        [DispId(1)]
        Database Database
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Struct marshalling returns a VARIANT as object. Callers must check its runtime type
        /// before converting it.
        /// </summary>
        [DispId(4)]
        object Uri
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        /// <summary>
        /// There is no setter for this property, so IdNumber can only be read through this
        /// interface.
        /// </summary>
        [DispId(7901)]
        string IdNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(7901)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Setting Name passes a BSTR to the native object. Whether the change persists depends on
        /// the library.
        /// </summary>
        [DispId(7902)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(7902)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(7902)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(7906)]
        string Title
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(7906)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The setter takes a COM interface pointer. The library decides whether null is accepted.
        /// </summary>
        [DispId(7930)]
        RecordType OnlyRecordType
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(7930)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(7930)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }
    }

    /// <summary>
    /// This is a COM collection wrapper. Individual classifications are obtained through Item, and
    /// Count bounds the valid indexes.
    /// </summary>
    [ComImport()]
    [Guid("8A3546D5-6BCB-11D3-B273-00A0C9FC3DC0")]
    [TypeIdentifier()]
    public interface IClassifications
    {
        #region PROPERTIES
        /// <summary>
        /// Read-only count of the classifications currently held in the list.
        /// </summary>
        [DispId(1)]
        int Count
        {
            // Each read is a COM call into the native list, so cache the value in tight loops.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1)]
            get;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// &lt;br&gt;Choose one of the classifications in this Classifications. &lt;br&gt; 
        /// 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1001)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Classification ChooseOneUI([In] int ParentHWND);

        /// <summary>
        /// &lt;br&gt;Get a classification at a specific index.&lt;br&gt; 
        /// 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1002)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Classification Item([In] int Index);

        /// <summary>
        /// &lt;br&gt;Add all classifications held in this classifications list to the hidden "working set" and "select" them.&lt;br&gt; 
        /// 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1005)]
        void Start();

        /// <summary>
        /// &lt;br&gt;Select all classifications in this list.&lt;br&gt; 
        /// 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(1011)]
        void SelectAll();

        /// <summary>
        /// &lt;br&gt;Select all top-level classifications in this list.  &lt;br&gt; 
        /// &lt;br&gt;E.g., if both "2000-002" and "2999-002-002" are in the list, "2999-002-002" will not be selected. &lt;br&gt; 
        /// 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2001)]
        void SelectTopLevels();

        /// <summary>
        /// &lt;br&gt;Reset the working set of Classifications (Database.<a href="Database.htm#Database_PROP_WORKINGCLASSIFICATIONS">WorkingClassifications</a>) 
        /// using the specified 
        /// purpose and/or record type filtering.&lt;br&gt; 
        /// &lt;br&gt;
        /// 
        /// Note that subsequent calls to &lt;i&gt;Classifications.Start&lt;/i&gt; and 
        /// &lt;i&gt;Classifications.ChooseOneUI &lt;/i&gt; will use the filter.
        /// &lt;br&gt; 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(2002)]
        void SetPurposeFilter([In] cpClassificationPurpose FilterForPurpose, [Optional, In, MarshalAs(UnmanagedType.Interface)] RecordType FilterForClassifyingRecordType);

        /// <summary>
        /// &lt;br&gt;Pick all classifications that are children of the specified parent.&lt;br&gt; 
        /// &lt;br&gt;
        /// 
        /// BUG:&amp;nbsp;&lt;I&gt;This function selects ALL children and subchildren.  In a future release it 
        /// will only select the children.&lt;/I&gt;
        /// &lt;br&gt; 
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(5051)]
        void SelectByChildClassifications([MarshalAs(UnmanagedType.Interface), In] Classification Classification);
        #endregion
    }
}
