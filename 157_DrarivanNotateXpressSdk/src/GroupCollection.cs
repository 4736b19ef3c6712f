using System;
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace Drarivan.NotateXpressSdk {
	/// <summary>
	/// Provides the foundation for a strongly typed collection based on specifications
	/// enforced at run time.
	/// </summary>
	public class GroupCollection : CollectionBase, IDisposable
	{
		private bool disposed = false;

		internal IntPtr     NotateId = System.IntPtr.Zero;
		internal int        LayerId = 0;
		
		/// <summary>
		/// Constructor for a collection of Groups.
		/// </summary>
		internal GroupCollection ()
		{
		}
		
		/// <summary>
		/// Sets the Engine ID in the current Group property.
		/// </summary>
		/// <param name="NXID"></param>
		internal void SetNotateID (IntPtr NXID)
		{
			// The count is taken once before the loop; each pass hands the new ID down to one
			// group.
			int EndPos = Count;
			NotateId = NXID;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].SetNotateID (NotateId);
		}
		
		/// <summary>
		/// Sets the Notate Engine ID in the current Group property to {0}.
		/// </summary>
		internal void ClearNotateID ()
		{
			int EndPos = Count;
			NotateId = System.IntPtr.Zero;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].ClearNotateID ();
		}
		
		/// <summary>
		///  Sets the Layer ID in the current Group property.
		/// </summary>
		/// <param name="LID"></param>
		internal void SetLayerID (int LID)
		{
			int EndPos = Count;
			this.LayerId = LID;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].SetLayerID (LayerId);
		}
		
		/// <summary>
		/// Sets the Layer ID in the current Group property to {0}.
		/// </summary>
		internal void ClearLayerID ()
		{
			int EndPos = Count;
			this.LayerId = 0;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].ClearLayerID ();
			// Clearing the layer also zeroes each group's ID, because a group ID means nothing
			// without its layer.
			ClearGroupID ();
		}
		
		/// <summary>
		/// Sets the Group ID in the current Group property to {0};
		/// </summary>
		internal void ClearGroupID ()
		{
			int EndPos = Count;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].ClearGroupID ();
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether or not elements can be yoked,
		/// treating them as a single unit.
		/// </summary>
		public bool AllowUserGrouping {
			get {
				if (NotateId != IntPtr.Zero) {
					bool val;
					int tr = WorkerImports.WrkrGetAllowUserGrouping (NotateId, out val);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
					return val;
				}
				// Reading needs an attached engine; with none, error 3100 is reported and false is
				// returned if the handler does not throw.
				ErrorHandler.HandleNotateError (3100);

				return false;
			}
			set {
				if (NotateId != IntPtr.Zero) { 
					int tr = WorkerImports.WrkrSetAllowUserGrouping (NotateId, value);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				else
					ErrorHandler.HandleNotateError (3100);
			}
		}
		
		/// <summary>
		/// Writes the yoked state, user string and user data of a group
		/// to the Notate Engine.
		/// </summary>
		/// <param name="group">The group whose settings are written.</param>
		private void SetGroup (Group group)
		{
			// Reads group.Yoked and group.UserString while the group still has no engine ID, so
			// they come from its local cache; AddInsertGroup sets the engine ID only after this
			// runs.
			int tr = WorkerImports.WrkrGrpSetYoked (NotateId, LayerId,
				group.GroupId, group.Yoked);
			if (tr != 0) ErrorHandler.HandleNotateError (tr);

			tr = WorkerImports.WrkrGrpSetUserString (NotateId, LayerId,
				group.GroupId, group.UserString);
			if (tr != 0) ErrorHandler.HandleNotateError (tr);

			string Key = "";
			string Val = "";
			// Copies the detached user data into the engine one pair at a time; the walk ends when
			// FindNext runs past the end, or at the first empty key.
			try {
				Val = group.UserDataFindFirst (out Key);
			}
			catch (ItemNotFoundException)  {
				Key = "";	// user data string
				Val = "";	// user data value
			}
			if (Key.Length > 0) {
				tr = WorkerImports.WrkrGrpUserDataAdd (NotateId, LayerId,
					group.GroupId, Key, Val);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);

				try {
					Val = group.UserDataFindNext (out Key);
				}
					
				catch (ItemNotFoundException)  {
					Key = "";	// user data string
					Val = "";	// user data value
				}
				while (Key.Length > 0) {
					tr = WorkerImports.WrkrGrpUserDataAdd (NotateId, LayerId,
						group.GroupId, Key, Val);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
					try {
						Val = group.UserDataFindNext (out Key);
					}
					catch (ItemNotFoundException)  {
						Key = "";	// user data string
						Val = "";	// user data value
					}
				}
			}
		}

		/// <summary>
		/// This retrieves all of the group information from the Notate Engine,
		/// and repopulates the group collection.
		/// </summary>
		/// <param name="ParentLayer">The layer that the collection is a
		/// part of.</param>
		internal void Reload (Layer ParentLayer)
		{
			int Val;
			int tr = WorkerImports.WrkrGrpGetFirstGroupID (NotateId, LayerId, out Val);
			if (tr != 0)
				ErrorHandler.HandleNotateError (tr);

			// The engine reports the end of its group list with an ID of 0.
			while (Val != 0) {
				Group group = new Group ();
				group.SetNotateID (NotateId);
				group.SetLayerID (LayerId);
				// All IDs are set before the elements reload, since Reload queries the engine with
				// them.
				group.SetGroupID (Val);
				AddInternal (group);
				group.GroupElements.Reload (ParentLayer);
				
				tr = WorkerImports.WrkrGrpGetNextGroupID (NotateId, LayerId, out Val);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
		}
		
		/// <summary>
		/// Finds a group id in the collection of group ids.
		/// </summary>
		/// <param name="MatchGroupID"></param>
		/// <returns></returns>
		internal Group FindGroupID (int MatchGroupID)
		{
			int EndPos = Count;
			for (int pos = 0; pos < EndPos; pos++){
				if (this[pos].GroupId == MatchGroupID)
					return this[pos];
			}
			return null;
		}
		
		/// <summary>
		/// Removes an existing group of specified element IDs in the Group Collection.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		internal bool RemoveGroup (Group group)
		{
			int tr = WorkerImports.WrkrGrpDestroyGroup (NotateId, LayerId,
				group.GroupId);
			if (tr != 0) {
				ErrorHandler.HandleNotateError (tr);
				return false;
			}
			// The group stays usable after removal, as a detached object with its engine, layer
			// and group IDs cleared.
			group.ClearNotateID ();
			group.ClearLayerID ();
			group.ClearGroupID ();
			return true;
		}
		
		/// <summary>
		/// Adds a new group of specified element IDs in the Group Collection,
		/// returns the collection index of the new group being added.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		public int Add (Group group)
		{
			// The group is first created in the engine; it joins the list only if that works.
			if (AddInsertGroup (group) == false) {
				throw new ArgumentException (string.Format (
					CultureInfo.CurrentUICulture, "Could not add/insert group ",
					System.Array.Empty<object>()));
			}
			return List.Add (group);
		}
			
		/// <summary>
		///  Adds a new group of specified element IDs in the Group Collection,
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		internal int AddInternal (Group group)
		{
			return List.Add (group);
		}
		
		/// <summary>
		///  Adds or inserts a new group in the Group Collection with an
		/// assigned group ID, Yoked status, Name, User Long, User String, and
		/// User Data collection containing Keys and Values.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		internal bool AddInsertGroup (Group group)
		{
			int Val;
			int tr = WorkerImports.WrkrGrpCreateGroup (NotateId, LayerId,
				group.Name, group.UserLong, out Val);
			if (tr != 0) {
				ErrorHandler.HandleNotateError (tr);
				return false;
			}
			group.SetLayerID (LayerId);
			group.SetGroupID (Val);
			// Must run before SetNotateID: with a nonzero engine ID the getters would read the new
			// engine group and the local values would never be copied over.
			SetGroup (group);
			group.SetNotateID (NotateId);
			return true;
		}
		
		/// <summary>
		/// Returns a group at a specific position in the Group Collection.
		/// </summary>
		public Group this[int index]  {
			get  {
				if (index > Count - 1 || (index < 0))
					throw new ArgumentOutOfRangeException (string.Format (
						CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
				return (Group) List[index];
			}
			set  {
				if (index > Count - 1 || (index < 0))
					throw new ArgumentOutOfRangeException (string.Format (
						CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
				List[index] = value;
			}
		}

		/// <summary>
		/// Removes a group in the Group Collection at a specific position.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt (int index)
		{
			if (index > Count - 1 || (index < 0))
				throw new ArgumentOutOfRangeException (string.Format (
					CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
			// If the engine refuses the delete, the group stays in the list.
			if (RemoveGroup (this[index]) == false) return;
			List.RemoveAt (index);
		}
		
		/// <summary>
		///  Clears all the groups from the group collections.
		/// </summary>
		public new void Clear ()
		{
			int c = this.Count;
			switch (c) {
				case 0:
					break;
				case 1:
					RemoveAt (0);
					break;
				default:
					// Removes from the end, so each index stays valid as the list shrinks.
					for (int z = c; z > 0; z--) {
						RemoveAt (z-1);
					}
					break;
			}
			base.Clear ();
		}

		/// <summary>
		/// Inserts a group into the Group Collection at a specified
		/// position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="group"></param>
		public void Insert (int index, Group group)
		{
			int Max = Count;
			// Only positions inside the list are accepted; index equal to Count returns without
			// doing anything, so Add is the way to append.
			if (index >= Max) return;
			if (AddInsertGroup (group) == false) {
				throw new ArgumentException (string.Format (
					CultureInfo.CurrentUICulture,
					"Could not add/insert group ", System.Array.Empty<object>()));
			}
			List.Insert (index, group);
		}
		
		/// <summary>
		/// Removes a Group from the Group Collection.
		/// </summary>
		/// <param name="group"></param>
		public void Remove (Group group)
		{
			int MaxPos = Count;
			int pos = 0;
			while (pos < MaxPos && this[pos] != group) {
				pos++;
			}
			if (pos >= MaxPos) return;
			RemoveAt (pos);
		}
		
		/// <summary>
		///  Returns whether a group is in the Group collection.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		public bool Contains (Group group)
		{
			int EndPos = Count;
			for (int pos = 0; pos < EndPos; pos++){
				if (this[pos] == group)
					return true;
			}
			return false;
		}
		
		/// <summary>
		///  Copies the whole collection into an indexable array.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public void CopyTo (Group[] array, int index)
		{
			List.CopyTo (array, index);
		}
		
		/// <summary>
		/// Returns the index of a Group type object in a Group Collection.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf (Group value)
		{
			return List.IndexOf (value);
		}
		
		/// <summary>
		/// Provides additional behavior when inserting, removing, or changing an
		/// element of the collection.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate (Object value)
		{
			ResourceManager SysRes = new ResourceManager ("en-US", Assembly.
				GetExecutingAssembly());
		
			// Exact type check: a class derived from Group is rejected.
			if (value.GetType() != typeof (Group)) {
				throw new ArgumentException (SysRes.GetString ("BadDocValue",
					CultureInfo.CurrentUICulture), "value");
			}
		}

		public void Dispose() {
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		private void Dispose (bool disposing) {
			if(!(this.disposed) & disposing) {       
				// Free unmanaged resources here
				for (int i = this.Count - 1; i >= 0; --i) {
					RemoveAt (i);
				}
			}
			this.disposed = true;
		}

	}
}
