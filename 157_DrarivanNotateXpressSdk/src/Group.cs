using System;
using System.Collections;

namespace Drarivan.NotateXpressSdk {
	/// <summary>
	///  A Group that represents a collection of related annotations.
	/// </summary>
	public class Group : IDisposable
	{
		/// <summary>
		/// The lcl fields below are a local cache: while NotateId is zero every property reads and
		/// writes only them, and once it is set each getter refreshes them from the engine first.
		/// </summary>
		internal IntPtr     NotateId = System.IntPtr.Zero;
		internal int        LayerId = 0;
		internal int        GroupId = 0;
		private string      lclName = "";
		private int         lclUserLong = 0;
		private string      lclUserString = "";
		private bool        lclYoked = false;
		/// <summary>
		/// Holds key/value user data only while the group has no engine ID; a SortedList keeps the
		/// keys ordered, so the FindFirst/FindNext walk visits them in sort order.
		/// </summary>
		private SortedList  lclUserData = new SortedList();
		/// <summary>
		/// Cursor for the detached FindFirst/FindNext walk; FindFirst resets it to 0 and FindNext
		/// advances it one step.
		/// </summary>
		private int         lclUserDataCount = 0;
		private GroupElementCollection lclGroupElements = null;

		
		/// <summary>
		/// Constructor for a newly created Group object.
		/// </summary>
		public Group ()
		{
			// creates a group element collection to hold the elements in the group
			lclGroupElements = new GroupElementCollection ();
		}


		/// <summary>
		/// sets the Notate Engine ID in the current Group property for the Group object.
		/// </summary>
		/// <param name="NXID"></param>
		internal void SetNotateID (IntPtr NXID)
		{
			this.NotateId = NXID;
			// The element collection carries its own copy of the IDs, so every set or clear is
			// passed down to keep the two levels in step.
			GroupElements.SetNotateID (NXID);
		}
		
		/// <summary>
		/// Sets the Notate Engine ID in the current Group property to {0}.
		/// </summary>
		internal void ClearNotateID ()
		{
			this.NotateId = System.IntPtr.Zero;
			GroupElements.ClearNotateID ();
		}
		
		/// <summary>
		/// Sets the Layer ID in the current Group property.
		/// </summary>
		/// <param name="LID"></param>
		internal void SetLayerID (int LID)
		{
			this.LayerId = LID;
			GroupElements.SetLayerID (LID);
		}
		
		/// <summary>
		/// Sets the Layer ID in the current Group property to {0}.
		/// </summary>
		internal void ClearLayerID ()
		{
			this.LayerId = 0;
			GroupElements.ClearLayerID ();
		}
		
		/// <summary>
		/// Sets the Group ID in the current Group to the passed Group ID.
		/// </summary>
		/// <param name="GID"></param>
		internal void SetGroupID (int GID)
		{
			this.GroupId = GID;
			GroupElements.SetGroupID (GID);
		}
		
		/// <summary>
		/// Sets the Group ID in the current Group property to {0}.
		/// </summary>
		internal void ClearGroupID ()
		{
			this.GroupId = 0;
			GroupElements.ClearGroupID ();
		}
		
		/// <summary>
		/// The GroupElementcollection that holds the Tool Elements within the Group.
		/// </summary>
		public GroupElementCollection GroupElements {
			get {
				return lclGroupElements;
			}
		}
		
		/// <summary>
		/// Returns the name of a group, if a group name exists with a particular group.
		/// </summary>
		public string Name {
			get {
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpGetName (NotateId, LayerId,
						GroupId, out lclName);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				return lclName;
				
			}
			set {
				// The cache is written before the engine call, so if the engine rejects the value
				// the local copy still holds it.
				lclName = value;
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpSetName (NotateId, LayerId,
						GroupId, value);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
			}
		}
		
		/// <summary>
		/// Returns a long value that may be associated with a group.
		/// </summary>
		public int UserLong {
			get {
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpGetUserLong (NotateId, LayerId,
						GroupId, out lclUserLong);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				return lclUserLong;
			}
			set {
				lclUserLong = value;
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpSetUserLong (NotateId, LayerId,
						GroupId, value);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
			}
		}

		/// <summary>
		/// Returns the string associated with a particular group.
		/// </summary>
		public string UserString {
			get {
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpGetUserString (NotateId, LayerId,
						GroupId, out lclUserString);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				return lclUserString;
			}
			set {
				lclUserString = value;
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpSetUserString (NotateId, LayerId,
						GroupId, value);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
			}
		}
		
		/// <summary>
		/// Sets (with a Boolean) whether a group is "yoked" or not.
		/// </summary>
		public bool Yoked {
			get {
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpGetYoked (NotateId, LayerId, GroupId,
						out lclYoked);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				return lclYoked;
			}
			set {
				lclYoked = value;
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpSetYoked (NotateId, LayerId, GroupId, value);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
			}
		}
		
		/// <summary>
		/// Method to search for a particular instance of user data in the user data
		/// collection, and returns the item requested.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public String UserDataFind (String key)
		{
			string val = "";
			if (NotateId != IntPtr.Zero) {
				// Once attached, lookups go to the engine only; anything stored in lclUserData
				// before attaching is not consulted here.
				int tr = WorkerImports.WrkrGrpUserDataFind (NotateId, LayerId,
					GroupId, key, out val);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
			else {
				try {
					// An absent key gives IndexOfKey -1, and GetByIndex(-1) throws
					// ArgumentOutOfRangeException, which the catch reports as item-not-found.
					return (string) lclUserData.GetByIndex (lclUserData.IndexOfKey (
						key));
				}
				catch (ArgumentOutOfRangeException) {
					ErrorHandler.HandleNotateError (NotateXpressResult.Error_ItemNotFound);
				}
			}
			// Reached on the engine path, or on the detached path after the error handler returns
			// without throwing; val is then empty.
			return (val);
		}

		/// <summary>
		/// Finds the first Key of a Key and its associated value.
		/// Must be called before calling UserDataFindNext.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public String UserDataFindFirst (out string key)
		{
			key = "";
			string val = "";
			if (NotateId != IntPtr.Zero) {
				int tr = WorkerImports.WrkrGrpUserDataFindFirst (NotateId,
					LayerId, GroupId, out key, out val);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
			else {
				try {
					// On an empty list GetKey(0) throws, so an empty collection is reported as
					// item-not-found and not as an empty key.
					lclUserDataCount = 0;
					key = (string) lclUserData.GetKey (lclUserDataCount);
					return (string) lclUserData.GetByIndex (lclUserDataCount);
				}
				catch (ArgumentOutOfRangeException) {
					ErrorHandler.HandleNotateError (NotateXpressResult.Error_ItemNotFound);
				}
			}
			return (val);
		}
		
		/// <summary>
		/// Finds the next key of a Key and its associated value.
		/// Must be called after UserDataFindFirst is called.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public String UserDataFindNext (out string key)
		{
			key = "";
			string val = "";
			if (NotateId != IntPtr.Zero) {
				int tr = WorkerImports.WrkrGrpUserDataFindNext (NotateId, LayerId,
					GroupId, out key, out val);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
			else {
				try {
					// Stepping past the last key throws and is reported as item-not-found;
					// SetGroup relies on that to end its copy loop.
					lclUserDataCount += 1;
					key = (string) lclUserData.GetKey (lclUserDataCount);
					return (string) lclUserData.GetByIndex (lclUserDataCount);
				}
				catch (ArgumentOutOfRangeException) {
					ErrorHandler.HandleNotateError (NotateXpressResult.Error_ItemNotFound);
				}
			}
			return (val);
		}
		
		/// <summary>
		///  Adds a user data item for the current Group property.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="newVal"></param>
		public void UserDataAdd (String key, String newVal)
		{
			if (NotateId != IntPtr.Zero) {
				int tr = WorkerImports.WrkrGrpUserDataAdd (NotateId, LayerId,
					GroupId, key, newVal);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
			else {
				// SortedList.Add throws ArgumentException on a duplicate key, so a key can be
				// added only once while detached.
				lclUserData.Add (key, newVal);
			}
		}
		
		/// <summary>
		/// Deletes a user data key and its associated value from the current Group property.
		/// </summary>
		/// <param name="key"></param>
		public void UserDataDelete (String key)
		{
			if (NotateId != IntPtr.Zero) {
				int tr = WorkerImports.WrkrGrpUserDataDelete (NotateId, LayerId,
					GroupId, key);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
			else {
				// Removing a key that is absent does nothing on the detached path.
				lclUserData.Remove (key);
			}
		}

		protected virtual void Dispose(bool disposing) {
		}

		public void Dispose() {
			Dispose (true);
			GC.SuppressFinalize (this);
		}
	}
}
