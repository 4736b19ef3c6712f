/*
 * Wraps one annotation layer that can exist detached, keeping its settings and user data in local
 * fields, or attached to a native worker addressed by NotateId and LayerID. The Active, Visible,
 * Password, Description and Name properties and the user-data methods branch on whether NotateId
 * is zero. When detached they use the local copies; when attached they call the matching
 * WorkerImports function and pass any non-success code to ErrorHandler. Setters always update the
 * local copy first and push to the worker only when attached. LayerCollection attaches a layer by
 * calling SetLayerID, copying the local values to the worker, and then calling SetNotateID.
 */
namespace Drarivan.NotateXpressSdk
{
	using System;
	using System.Collections;

	public class Layer : System.IDisposable
	{
		#region Members

		/// <summary>
		/// Zero means detached; any nonzero handle sends property reads and writes to the worker.
		/// </summary>
		internal nint NotateId = System.IntPtr.Zero;
		/// <summary>
		/// Layer number assigned by the worker; ClearLayerID sets it back to 0.
		/// </summary>
		internal int LayerID = 0;

		/// <summary>
		/// Cursor into lclUserData for the detached FindFirst/FindNext walk. FindFirst resets it to
		/// 0 and each FindNext moves it on by one, so FindNext gives meaningful results only after
		/// a FindFirst.
		/// </summary>
		private int lclUserDataCount = 0;
		private bool lclActive = true;
		private bool lclVisible = true;
		private string lclPassword = "";
		private string lclDescription = "";
		private string lclName = "";
		private ElementCollection lclElements;
		private GroupCollection lclGroups;
		private Toolbar lclToolbar = null;

		/// <summary>
		/// Detached user-data store. SortedList keeps entries in key order, so a walk returns keys
		/// sorted rather than in the order they were added. LayerCollection.SetLayer copies these
		/// entries to the worker when the layer is attached.
		/// </summary>
		private SortedList lclUserData = new SortedList();

		#endregion

		#region Constructors
		/// <summary>
		/// Child collections and the toolbar are created here, so Elements, Groups and Toolbar
		/// already hold objects before the layer is attached.
		/// </summary>
		public Layer()
		{
			lclElements = new ElementCollection();
			lclGroups = new GroupCollection();
			lclToolbar = new Toolbar();
		}

		#endregion

		#region Mutators

		internal void SetParent()
		{
			Elements.SetParent(this);
		}

		/// <summary>
		/// Passes the handle to Elements, Groups and Toolbar before wiring the element parent, so
		/// the children share this layer's handle. LayerCollection.AddInsertLayer calls this after
		/// SetLayerID.
		/// </summary>
		internal void SetNotateID(nint NXID)
		{
			NotateId = NXID;
			Elements.SetNotateID(NotateId);
			Groups.SetNotateID(NotateId);
			Toolbar.SetNotateID(NotateId);

			SetParent();
		}

		/// <summary>
		/// Detaches the layer and its children. The cached fields keep their last values, so later
		/// reads return those values, and the parent link set by SetParent stays in place.
		/// </summary>
		internal void ClearNotateID()
		{
			NotateId = System.IntPtr.Zero;
			Elements.ClearNotateID();
			Groups.ClearNotateID();
			Toolbar.ClearNotateID();
		}

		internal void SetLayerID(int LID)
		{
			LayerID = LID;
			Elements.SetLayerID(LayerID);
			Groups.SetLayerID(LayerID);
			Toolbar.SetLayerID(LayerID);
		}

		internal void ClearLayerID()
		{
			LayerID = 0;
			Elements.ClearLayerID();
			Groups.ClearLayerID();
			Toolbar.ClearLayerID();
		}

		public ElementCollection Elements
		{
			get
			{
				return lclElements;
			}
		}

		public GroupCollection Groups
		{
			get
			{
				return lclGroups;
			}
		}
		public Toolbar Toolbar
		{
			get
			{
				return lclToolbar;
			}
			set
			{
				lclToolbar = value;
			}
		}


		#endregion

		#region Accessors


		public bool Active
		{
			get
			{
				if (NotateId != System.IntPtr.Zero)
				{
					int NErr;

					// The out argument writes straight into lclActive, so an attached read also
					// refreshes the value returned after the layer is detached.
					NErr = WorkerImports.WrkrGetLayerAttributeBool(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerActive), out lclActive);

					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}
				return lclActive;
			}
			set
			{
				// The cache is written before the attached check, so a value set while detached is
				// kept and later copied to the worker by LayerCollection.SetLayer.
				lclActive = value;


				if (NotateId != System.IntPtr.Zero)
				{

					int NErr;

					NErr = WorkerImports.WrkrSetLayerAttributeBool(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerActive), value);
					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}

				}
			}
		}

		public bool Visible
		{
			get
			{
				if (NotateId != System.IntPtr.Zero)
				{
					int NErr;

					NErr = WorkerImports.WrkrGetLayerAttributeBool(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerVisible), out lclVisible);

					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}
				return lclVisible;
			}
			set
			{
				lclVisible = value;
				if (NotateId != System.IntPtr.Zero)
				{

					int NErr;
					NErr = WorkerImports.WrkrSetLayerAttributeBool(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerVisible), value);
					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}
			}
		}

		public string Password
		{
			get
			{

				if (NotateId != System.IntPtr.Zero)
				{
					int NErr;


					// The password uses dedicated Get/SetPassword worker calls rather than the
					// layer attribute calls used by the other properties.
					NErr = WorkerImports.WrkrGetPassword(NotateId, LayerID, out lclPassword);
					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}

				return lclPassword;
			}
			set
			{
				lclPassword = value;
				if (NotateId != System.IntPtr.Zero)
				{

					int NErr;
					NErr = WorkerImports.WrkrSetPassword(NotateId, LayerID, value);

					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}
			}
		}

		public string Description
		{
			get
			{
				if (NotateId != System.IntPtr.Zero)
				{
					int NErr;

					NErr = WorkerImports.WrkrGetLayerAttributeString(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerDescription), out lclDescription);

					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}

				return lclDescription;
			}
			set
			{
				lclDescription = value;
				if (NotateId != System.IntPtr.Zero)
				{

					int NErr;
					NErr = WorkerImports.WrkrSetLayerAttributeString(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerDescription), value);

					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}
			}
		}

		public string Name
		{
			get
			{

				if (NotateId != System.IntPtr.Zero)
				{
					int NErr;


					NErr = WorkerImports.WrkrGetLayerAttributeString(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerName), out lclName);
					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}
				}

				return lclName;
			}
			set
			{
				lclName = value;
				if (NotateId != System.IntPtr.Zero)
				{

					int NErr;

					NErr = WorkerImports.WrkrSetLayerAttributeString(NotateId, LayerID, Convert.ToInt32(NotateTrait.LayerName), value);
					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}

				}
			}
		}

		#endregion

		#region Methods


		/// <summary>
		/// A detached layer cannot be selected, so the call reports Error_NotInitialized rather
		/// than doing nothing.
		/// </summary>
		public void Select()
		{
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;



				NErr = WorkerImports.WrkrSelectLayer(NotateId, LayerID);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}

			}
			else
			{
				ErrorHandler.HandleNotateError(NotateXpressResult.Error_NotInitialized);
			}
		}

		/// <summary>
		/// Copy follows the same detached rule as Select.
		/// </summary>
		public void Copy()
		{
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;
				NErr = WorkerImports.WrkrCopyLayer(NotateId, LayerID);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}

			}
			else
			{
				ErrorHandler.HandleNotateError(NotateXpressResult.Error_NotInitialized);
			}
		}

		/// <summary>
		/// Attached lookups go to the worker; detached ones use the SortedList. There IndexOfKey
		/// gives -1 for a missing key, and GetByIndex(-1) throws ArgumentOutOfRangeException, which
		/// is reported as Error_ItemNotFound. If the handler returns, the result stays an empty
		/// string.
		/// </summary>
		public string UserDataFind(string key)
		{
			string attribute = "";
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataFind(NotateId, LayerID, key, out attribute);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{
				try
				{
					attribute = (string)(lclUserData.GetByIndex(lclUserData.IndexOfKey(key)));
				}
				catch (System.ArgumentOutOfRangeException)
				{
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ItemNotFound);
				}
			}
			return attribute;
		}

		/// <summary>
		/// When detached, the cursor resets to 0 and the first entry is returned. An empty list
		/// makes GetKey throw ArgumentOutOfRangeException, which is reported as Error_ItemNotFound.
		/// </summary>
		public string UserDataFindFirst(out string key)
		{
			key = "";
			string attribute = "";
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataFindFirst(NotateId, LayerID, out key, out attribute);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}

			}
			else
			{
				try
				{
					lclUserDataCount = 0;
					key = (string)(lclUserData.GetKey(lclUserDataCount));
					attribute = (string)(lclUserData.GetByIndex(lclUserDataCount));
				}
				catch (System.ArgumentOutOfRangeException)
				{
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ItemNotFound);
				}
			}
			return attribute;
		}

		/// <summary>
		/// Detached example with keys a and b: FindFirst gives a at cursor 0, and FindNext moves to
		/// 1 and gives b. The next FindNext moves to 2, GetKey throws and Error_ItemNotFound is
		/// reported, and the cursor stays at 2.
		/// </summary>
		public string UserDataFindNext(out string key)
		{
			key = "";
			string attribute = "";

			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataFindNext(NotateId, LayerID, out key, out attribute);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{
				try
				{
					lclUserDataCount++;
					key = (string)(lclUserData.GetKey(lclUserDataCount));
					attribute = (string)(lclUserData.GetByIndex(lclUserDataCount));
				}
				catch (System.ArgumentOutOfRangeException)
				{
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ItemNotFound);
				}
			}
			return attribute;
		}
		/// <summary>
		/// LayerCollection.SetLayer uses this to walk user data. When detached, an empty list
		/// yields an empty key and value instead of an error, while the attached branch still
		/// passes worker errors to ErrorHandler.
		/// </summary>
		internal string UserDataFindFirstNoExceptions(out string key)
		{
			key = "";
			string attribute = "";
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataFindFirst(NotateId, LayerID, out key, out attribute);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}

				return attribute;
			}
			else
			{
				try
				{
					lclUserDataCount = 0;
					if (lclUserData.Count > 0)
					{
						key = (string)(lclUserData.GetKey(lclUserDataCount));
						return (string)(lclUserData.GetByIndex(lclUserDataCount));

					}
					else
					{
						key = String.Empty;
						return String.Empty;
					}

				}
				catch (ArgumentOutOfRangeException)
				{
					key = String.Empty;
					return String.Empty;
				}
			}

		}

		/// <summary>
		/// Count is compared with the advanced cursor before reading. With two entries, the second
		/// call moves the cursor to 2, finds 2 &gt; 2 false and returns an empty key and value,
		/// which ends SetLayer's copy loop.
		/// </summary>
		internal string UserDataFindNextNoExceptions(out string key)
		{
			key = "";
			string attribute = "";

			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataFindNext(NotateId, LayerID, out key, out attribute);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}

				return attribute;

			}
			else
			{
				try
				{
					lclUserDataCount++;

					if (lclUserData.Count > lclUserDataCount)
					{

						key = (string)(lclUserData.GetKey(lclUserDataCount));
						return (string)(lclUserData.GetByIndex(lclUserDataCount));
					}
					else
					{
						key = String.Empty;
						return String.Empty;
					}

				}
				catch (ArgumentOutOfRangeException)
				{
					key = String.Empty;
					return String.Empty;
				}
			}

		}
		/// <summary>
		/// Detached adds go to SortedList.Add, which throws ArgumentException for a key already
		/// present rather than replacing its value.
		/// </summary>
		public void UserDataAdd(string key, string newVal)
		{
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataAdd(NotateId, LayerID, key, newVal);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{

				lclUserData.Add(key, newVal);

			}
		}

		/// <summary>
		/// When detached, SortedList.Remove ignores a missing key, so deleting an absent key makes
		/// no report.
		/// </summary>
		public void UserDataDelete(string key)
		{
			if (NotateId != System.IntPtr.Zero)
			{
				int NErr;


				NErr = WorkerImports.WrkrLayerUserDataDelete(NotateId, LayerID, key);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{
				lclUserData.Remove(key);
			}
		}

		/// <summary>
		/// Empty hook for subclasses; Dispose() calls it with true and then suppresses
		/// finalization.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}
}
