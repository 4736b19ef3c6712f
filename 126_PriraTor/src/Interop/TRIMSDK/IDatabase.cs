using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.TRIMSDK
{
	/// <summary>The abstract class that represents record management system. Also referred to as a database, this object provides you access to a TRIM Database. This class also includes the methods for dealing with the connections that may exist to a TRIM Database. </summary>
	[ComImport]
	[Guid("8A354547-6BCB-11D3-B273-00A0C9FC3DC0")]
	[TypeIdentifier]
	public interface IDatabase
	{
		/// <summary>The error message when an error has occurred using this System object.</summary>
		[DispId(1)]
		string ErrorMessage
		{
			// Every accessor here is implemented by the COM object, not in managed code; the
			// DispId on the accessor must match the one on the property, or late-bound calls reach
			// the wrong member.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>The current user.</summary>
		[DispId(13406)]
		Location CurrentUser
		{
			// The returned Location is a live COM interface bound to this connection; release it
			// before disconnecting so no reference outlives the session.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13406)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>The TRIM database identifier.</summary>
		[DispId(13402)]
		string Id
		{
			// Getter and setter both reuse DispId 13402, as a COM property get and put pair share
			// one dispatch identifier.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13402)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			// The identifier is the only writable property on this interface; it is marshalled as
			// a BSTR, so a null string reaches the toolkit as a null BSTR rather than an empty
			// one.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13402)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>Indicates whether this database object is currently connected to a TRIM database. If not connected then certain properties and methods may not work.</summary>
		[DispId(13405)]
		bool IsConnected
		{
			// Read this before calling lookups or creation methods, since the summary notes that
			// some members may not work while disconnected.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13405)]
			get;
		}

		/// <summary>Indicates whether this database object is a valid database object or not. (if the database name could not be found etc).</summary>
		[DispId(13404)]
		bool IsValid
		{
			// Validity is separate from connection state: an object whose database name could not
			// be found reports false here even before any attempt to connect.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13404)]
			get;
		}

		/// <summary>The name of the TRIM database.</summary>
		[DispId(13401)]
		string Name
		{
			// The name comes back as a BSTR that the marshaller copies into a managed string.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13401)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>Get Action Definition from Actions Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1126)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ActionDef GetActionDef([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the Actions Collection</summary>
		[DispId(1526)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ActionDefs MakeActionDefs();

		/// <summary>Get Classification from Classifications Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1121)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Classification GetClassification([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the Classifications Collection</summary>
		[DispId(1521)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Classifications MakeClassifications();

		/// <summary>Get FieldDefinition from FieldDefinitions Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1142)]
		[return: MarshalAs(UnmanagedType.Interface)]
		FieldDefinition GetFieldDefinition([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get Location from Locations Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1109)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Location GetLocation([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Create a New Location</summary>
		[DispId(1309)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Location NewLocation();

		/// <summary>Get the Locations Collection</summary>
		[DispId(1509)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Locations MakeLocations();

		/// <summary>Get Lookup Set from Lookup Sets Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1118)]
		[return: MarshalAs(UnmanagedType.Interface)]
		LookupSet GetLookupSet([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the Lookup Sets Collection</summary>
		[DispId(1518)]
		[return: MarshalAs(UnmanagedType.Interface)]
		LookupSets MakeLookupSets();

		/// <summary>Get Record from Records Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1106)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Record GetRecord([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Create a New Record</summary>
		/// <param name="RecordType">What Type do we Want VARIANT*</param>
		[DispId(1306)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Record NewRecord([In][MarshalAs(UnmanagedType.Interface)] RecordType RecordType);

		/// <summary>Get the Records Collection</summary>
		[DispId(1506)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Records MakeRecords();

		/// <summary>Get RecordSearch from RecordSearches Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1138)]
		[return: MarshalAs(UnmanagedType.Interface)]
		RecordSearch GetRecordSearch([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Create a New Search</summary>
		[DispId(1338)]
		[return: MarshalAs(UnmanagedType.Interface)]
		RecordSearch NewRecordSearch();

		/// <summary>Get the RecordSearches Collection</summary>
		[DispId(1538)]
		[return: MarshalAs(UnmanagedType.Interface)]
		RecordSearches MakeRecordSearches();

		/// <summary>Get RecordType from RecordTypes Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1110)]
		[return: MarshalAs(UnmanagedType.Interface)]
		RecordType GetRecordType([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the RecordTypes Collection</summary>
		[DispId(1510)]
		[return: MarshalAs(UnmanagedType.Interface)]
		RecordTypes MakeRecordTypes();

		/// <summary>Get Schedule from Schedules Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1123)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Schedule GetSchedule([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the Schedules Collection</summary>
		[DispId(1523)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Schedules MakeSchedules();

		/// <summary>Get SecurityCaveat from SecurityCaveats Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1116)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SecurityCaveat GetSecurityCaveat([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the SecurityCaveats Collection</summary>
		[DispId(1516)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SecurityCaveats MakeSecurityCaveats();

		/// <summary>Get SecurityLevel from SecurityLevels Collection</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1115)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SecurityLevel GetSecurityLevel([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the SecurityLevels Collection</summary>
		[DispId(1515)]
		[return: MarshalAs(UnmanagedType.Interface)]
		SecurityLevels MakeSecurityLevels();

		/// <summary>Connect to the TRIM Data Store</summary>
		[DispId(2000)]
		void Connect();

		/// <summary>Disconnect from the TRIM Data Store</summary>
		[DispId(2001)]
		void Disconnect();

		/// <summary>The TRIM Software Development Kit version number.</summary>
		[DispId(13481)]
		int SdkVersion
		{
			// The value comes from the installed toolkit at run time, so it can be checked before
			// using members that some toolkit builds may lack.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13481)]
			get;
		}

		/// <summary>Containing Record from Container Tree</summary>
		/// <param name="ParentHWND">The HWND of the parent window as an integer [IN] long</param>
		/// <param name="UsingTextAsStartingPoint">Limit the tree to string begining. [IN,MARSHAL(vt_bstr),DEFAULTVALUE("")] BSTR</param>
		/// <param name="ForContainingThisRecord">Will only get containers that contain this record [IN,MARSHAL(vt_disoatch),DEFAULTVALUE(NULL)] IDispatch*</param>
		[DispId(2050)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Record GetContainerRecordUI([In] int ParentHWND, [In][Optional][DefaultParameterValue("")][MarshalAs(UnmanagedType.BStr)] string UsingTextAsStartingPoint, [In][Optional][MarshalAs(UnmanagedType.Interface)] Record ForContainingThisRecord);

		/// <summary>Gets workflow tasks and properties</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1185)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Workflow GetWorkflow([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>Get the Workflows Collection</summary>
		[DispId(1585)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Workflows MakeWorkflows();

		/// <summary>Return or specify one of the workflow templates in a TRIM data store.</summary>
		/// <param name="LookForValue">How to Search [IN,MARSHAL(vt_variant)] VARIANT*</param>
		[DispId(1187)]
		[return: MarshalAs(UnmanagedType.Interface)]
		WorkflowTemplate GetWorkflowTemplate([In][MarshalAs(UnmanagedType.Struct)] object LookForValue);

		/// <summary>
		/// Unlike its neighbours this member carries no summary; like the other Make methods it
		/// takes no arguments and returns a collection interface, and its DispId is 400 above that
		/// of the matching Get method, just as 1121 and 1521 differ for classifications.
		/// </summary>
		[DispId(1587)]
		[return: MarshalAs(UnmanagedType.Interface)]
		WorkflowTemplates MakeWorkflowTemplates();

		/// <summary>Create an impersonated database object with record security against a different TRIM login user.</summary>
		/// <param name="LoginUserNameToImpersonate">The full TRIM login-name of the user to impersonate. [IN] BSTR</param>
		[DispId(2060)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Database SpawnImpersonatedDatabase([In] [MarshalAs(UnmanagedType.BStr)] string LoginUserNameToImpersonate);
	}
}
