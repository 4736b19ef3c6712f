/*
 * Holds the Layer objects of one annotation document and keeps them in step with the native worker
 * addressed by NotateId. Add and Insert first create the native layer through AddInsertLayer, then
 * add the object to the list and notify the parent NotateXpress. RemoveAt, Clear and Dispose
 * delete the native layer through RemoveLayer before dropping the object, while AddInternal and
 * ClearInternal touch only the list. Save and load methods first push SaveOptions or LoadOptions
 * to the worker and then move annotation data through files, byte arrays or memory streams. Worker
 * layer IDs are mapped back to objects with FindLayerID.
 */
namespace Drarivan.NotateXpressSdk
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Resources;
	using System.Globalization;
	using System.IO;

	public class LayerCollection : System.Collections.CollectionBase, IDisposable
	{
		private bool disposed = false;
		/// <summary>
		/// SetParent fills this field. Add and Insert call Parent.OnCurrentLayerChange, so it must
		/// be set before either is used.
		/// </summary>
		internal NotateXpress lclParent;
		internal nint NotateId = System.IntPtr.Zero;


		internal LayerCollection()
		{
		}

		internal void SetParent(NotateXpress parent)
		{
			lclParent = parent;
		}

		/// <summary>
		/// Count is read once; the loop only calls SetNotateID on each layer, and that does not
		/// change the list.
		/// </summary>
		internal void SetNotateID(nint NXID)
		{
			int Max = Count;
			NotateId = NXID;
			for (int i = 0; i < Max; i++)
			{
				this[i].SetNotateID(NotateId);
			}
		}

		internal void ClearNotateID()
		{
			int Max = Count;
			NotateId = System.IntPtr.Zero;
			for (int i = 0; i < Max; i++)
			{
				this[i].ClearNotateID();
			}
		}

		/// <summary>
		/// Resets every layer's ID to 0 but leaves each layer's NotateId in place.
		/// </summary>
		internal void ClearLayerID()
		{
			int Max = Count;
			for (int i = 0; i < Max; i++)
			{
				this[i].ClearLayerID();
			}
		}

		// Get the parent property
		internal NotateXpress Parent
		{
			get
			{
				return lclParent;
			}
		}
		#region Accessors
		/// <summary>
		/// Comments, Title, Subject and Author map to document-wide default attribute strings on
		/// the worker. Unlike the Layer properties, they keep no local copy and have no detached
		/// branch.
		/// </summary>
		public string Comments
		{
			get
			{
				string Comments = "";
				int NErr = WorkerImports.WrkrGetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocComments), ref Comments);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
				return Comments;
			}
			set
			{
				int NErr = WorkerImports.WrkrSetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocComments), value);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
		}

		public string Title
		{
			get
			{
				string Title = "";
				int NErr = WorkerImports.WrkrGetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocTitle), ref Title);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
				return Title;
			}
			set
			{
				int NErr = WorkerImports.WrkrSetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocTitle), value);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
		}

		public string Subject
		{
			get
			{
				string Subject = "";
				int NErr = WorkerImports.WrkrGetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocSubject), ref Subject);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
				return Subject;
			}
			set
			{
				int NErr = WorkerImports.WrkrSetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocSubject), value);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
		}

		public string Author
		{
			get
			{
				string Author = "";
				int NErr = WorkerImports.WrkrGetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocAuthor), ref Author);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
				return Author;
			}
			set
			{
				int NErr = WorkerImports.WrkrSetDefaultAttributeString(NotateId, Convert.ToInt32(NotateTrait.DefaultDocAuthor), value);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
		}

		public bool IsPasteAvailable
		{
			get
			{
				bool PasteAv;
				int NErr = WorkerImports.WrkrIsLayerPasteAvailable(NotateId, out PasteAv);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
				return PasteAv;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Pushes four settings in order: annotation type, Wang layer preservation, mapping and
		/// user-data saving. Each failure is reported on its own, and settings already sent are not
		/// rolled back.
		/// </summary>
		public void SetSaveOptions(SaveOptions saveOptions)
		{
			if (saveOptions == null)
			{
				throw new ArgumentNullException("saveOptions");
			}
			int NErr = WorkerImports.WrkrSetTIFFAnnotationType(NotateId, (int)(saveOptions.AnnType));
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetPreserveWangLayers(NotateId, saveOptions.PreserveWangLayers);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}
			NErr = WorkerImports.WrkrSetSaveMapping(NotateId, (int)saveOptions.Mapping);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetSaveUserData(NotateId, saveOptions.SaveUserData);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}
		}

		/// <summary>
		/// Works like SetSaveOptions but also sets Unicode mode as a 64-bit default attribute
		/// through HelperNX.Bool2Int64. Mapping goes through the same WrkrSetSaveMapping call, and
		/// LoadUserData through WrkrSetLoadUserData.
		/// </summary>
		public void SetLoadOptions(LoadOptions loadOptions)
		{
			if (loadOptions == null)
			{
				throw new ArgumentNullException("loadOptions");
			}
			int NErr = WorkerImports.WrkrSetTIFFAnnotationType(NotateId, (int)(loadOptions.AnnType));

			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetPreserveWangLayers(NotateId, loadOptions.PreserveWangLayers);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetDefaultAttribute(NotateId, Convert.ToInt32(NotateTrait.DefaultUnicodeMode64), HelperNX.Bool2Int64(loadOptions.UnicodeMode));
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetSaveMapping(NotateId, (int)loadOptions.Mapping);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetLoadUserData(NotateId, loadOptions.LoadUserData);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}
		}

		/// <summary>
		/// Copies a layer's state to the worker under layer.LayerID. AddInsertLayer calls this
		/// before layer.SetNotateID, while the layer's NotateId is still zero. Its getters
		/// therefore return the cached fields, and its user data comes from the local SortedList
		/// instead of being read back from the worker.
		/// </summary>
		private void SetLayer(Layer layer)
		{
			int NErr;

			NErr = WorkerImports.WrkrSetLayerAttributeBool(NotateId, layer.LayerID, Convert.ToInt32(NotateTrait.LayerActive), layer.Active);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			NErr = WorkerImports.WrkrSetLayerAttributeBool(NotateId, layer.LayerID, Convert.ToInt32(NotateTrait.LayerVisible), layer.Visible);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}


			NErr = WorkerImports.WrkrSetPassword(NotateId, layer.LayerID, layer.Password);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}


			NErr = WorkerImports.WrkrSetLayerAttributeString(NotateId, layer.LayerID, Convert.ToInt32(NotateTrait.LayerDescription), layer.Description);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}


			NErr = WorkerImports.WrkrSetLayerAttributeString(NotateId, layer.LayerID, Convert.ToInt32(NotateTrait.LayerName), layer.Name);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			// Walks user data with the NoExceptions variants, which signal the end with an empty
			// key. The first entry is sent before the loop, then each FindNext result while the
			// key is non-empty. Example: with keys a and b, a is sent, then b, then FindNext
			// returns an empty key and the loop stops.
			string key, attr;

			try
			{
				attr = layer.UserDataFindFirstNoExceptions(out key);
			}
			catch (ItemNotFoundException)
			{
				key = "";
				attr = "";
			}

			if (key.Length > 0)
			{

				NErr = WorkerImports.WrkrLayerUserDataAdd(NotateId, layer.LayerID, key, attr);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}

				try
				{
					attr = layer.UserDataFindNextNoExceptions(out key);
				}
				catch (ItemNotFoundException)
				{
					key = "";
					attr = "";
				}

				while (key.Length > 0)
				{

					NErr = WorkerImports.WrkrLayerUserDataAdd(NotateId, layer.LayerID, key, attr);
					if (NErr != (int)(NotateXpressResult.Success))
					{
						ErrorHandler.HandleNotateError(NErr);
					}

					try
					{
						attr = layer.UserDataFindNextNoExceptions(out key);
					}
					catch (ItemNotFoundException)
					{
						key = "";
						attr = "";
					}
				}
			}
		}

		/// <summary>
		/// Sets AnnType to NotateXpress on the caller's SaveOptions object, so the change is still
		/// there after the call, and then saves the same way as SaveToMemoryStream.
		/// </summary>
		public System.IO.MemoryStream SaveToThumbnailAnnotationStream(SaveOptions saveOptions)
		{
			if (saveOptions == null)
			{
				throw new ArgumentNullException("saveOptions");
			}
			saveOptions.AnnType = AnnotationType.NotateXpress;
			SetSaveOptions(saveOptions);

			object vArray;
			int NErr;
			// AllLayers saves the whole document; otherwise only saveOptions.SaveLayer is saved,
			// addressed by its LayerID.
			if (saveOptions.AllLayers)
			{
				NErr = WorkerImports.WrkrSaveStream(NotateId, out vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{
				NErr = WorkerImports.WrkrSaveLayerStream(NotateId, saveOptions.SaveLayer.LayerID, out vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			var vArray2 = (byte[])vArray;

			// Write leaves Position at the end of the data, so a caller must seek to 0 before
			// reading the returned stream.
			var MyMemoryStream = new MemoryStream();
			MyMemoryStream.Write(vArray2, 0, vArray2.Length);
			return MyMemoryStream;
		}


		/// <summary>
		/// Uses the caller's options unchanged. The worker's bytes are copied into a new stream
		/// whose Position is left at its end.
		/// </summary>
		public System.IO.MemoryStream SaveToMemoryStream(SaveOptions saveOptions)
		{
			if (saveOptions == null)
			{
				throw new ArgumentNullException("saveOptions");
			}
			SetSaveOptions(saveOptions);

			object vArray;
			int NErr;
			if (saveOptions.AllLayers)
			{

				NErr = WorkerImports.WrkrSaveStream(NotateId, out vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{

				NErr = WorkerImports.WrkrSaveLayerStream(NotateId, saveOptions.SaveLayer.LayerID, out vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			var vArray2 = (byte[])vArray;

			var MyMemoryStream = new MemoryStream();
			MyMemoryStream.Write(vArray2, 0, vArray2.Length);
			return MyMemoryStream;
		}

		public byte[] SaveToByteArray(SaveOptions saveOptions)
		{
			// SetSaveOptions throws ArgumentNullException for null itself, so a null argument is
			// rejected there, before the explicit check below.
			SetSaveOptions(saveOptions);
			if (saveOptions == null)
			{
				throw new ArgumentNullException("saveOptions");
			}
			object vArray;

			int NErr;

			if (saveOptions.AllLayers)
			{

				NErr = WorkerImports.WrkrSaveStream(NotateId, out vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			else
			{
				NErr = WorkerImports.WrkrSaveLayerStream(NotateId, saveOptions.SaveLayer.LayerID, out vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
				}
			}
			// The cast hands back the worker's array reference itself, with no copy.
			return (byte[])vArray;
		}

		/// <summary>
		/// A file always holds all layers. When AllLayers is false, Error_FileOneLayer is reported
		/// after the options have already been pushed.
		/// </summary>
		public void SaveToFile(string filename, SaveOptions saveOptions)
		{
			if (saveOptions == null)
			{
				throw new ArgumentNullException("saveOptions");
			}
			SetSaveOptions(saveOptions);
			if (!saveOptions.AllLayers)
			{
				ErrorHandler.HandleNotateError(NotateXpressResult.Error_FileOneLayer);
			}
			int NErr;

			NErr = WorkerImports.WrkrStoreAnnotation(NotateId, filename, false, true);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}
		}

		/// <summary>
		/// Loads all layers from a file under the same one-layer rule as SaveToFile; no Layer is
		/// returned.
		/// </summary>
		public void FromFile(string filename, LoadOptions loadOptions)
		{
			if (loadOptions == null)
			{
				throw new ArgumentNullException("loadOptions");
			}
			SetLoadOptions(loadOptions);

			if (!loadOptions.AllLayers)
			{
				ErrorHandler.HandleNotateError(NotateXpressResult.Error_FileOneLayer);
			}
			int NErr;


			NErr = WorkerImports.WrkrRetrieveAnnotation(NotateId, filename);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}
		}

		public Layer FromMemoryStream(MemoryStream stream, LoadOptions loadOptions)
		{
			if (loadOptions == null)
			{
				throw new ArgumentNullException("loadOptions");
			}

			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			SetLoadOptions(loadOptions);

			// ToArray ignores Position and copies exactly Length bytes, never the unused capacity.
			// For example, 100 bytes written with capacity 256 passes 100 bytes.
			object vArray = stream.ToArray();


			int LayerID, NErr;


			// An all-layers load returns the worker's current layer through Selected; a
			// single-layer load returns the layer whose ID the worker reports. Either result is
			// null when no layer in this collection carries that ID.
			if (loadOptions.AllLayers)
			{
				NErr = WorkerImports.WrkrLoadStream(NotateId, ref vArray, false);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
					// Reached only when ErrorHandler returns instead of throwing.
					return null;
				}
				else
				{
					return Selected();
				}
			}
			else
			{
				NErr = WorkerImports.WrkrLoadLayerStream(NotateId, out LayerID, ref vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
					return null;
				}
				else
				{
					return FindLayerID(LayerID);
				}
			}
		}

		/// <summary>
		/// Follows the same flow as FromMemoryStream but passes the caller's array as the data.
		/// Both null checks run before any options are sent.
		/// </summary>
		public Layer FromByteArray(byte[] bytearray, LoadOptions loadOptions)
		{
			if (bytearray == null)
			{
				throw new ArgumentNullException("bytearray");
			}
			if (loadOptions == null)
			{
				throw new ArgumentNullException("loadOptions");
			}

			SetLoadOptions(loadOptions);

			object vArray = bytearray;


			int LayerID, NErr;


			if (loadOptions.AllLayers)
			{
				NErr = WorkerImports.WrkrLoadStream(NotateId, ref vArray, false);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
					return null;
				}
				else
				{
					return Selected();
				}
			}
			else
			{
				NErr = WorkerImports.WrkrLoadLayerStream(NotateId, out LayerID, ref vArray);
				if (NErr != (int)(NotateXpressResult.Success))
				{
					ErrorHandler.HandleNotateError(NErr);
					return null;
				}
				else
				{
					return FindLayerID(LayerID);
				}
			}
		}

		/// <summary>
		/// bitsPerPixel goes straight to WrkrBrand, with no range check in this method.
		/// </summary>
		public void Brand(int bitsPerPixel)
		{

			int NErr = WorkerImports.WrkrBrand(NotateId, bitsPerPixel);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}
		}
		/// <summary>
		/// Asks the worker for its current layer ID and maps it to an object through FindLayerID,
		/// which gives null when no layer matches.
		/// </summary>
		public Layer Selected()
		{
			int LayerID;
			int NErr = WorkerImports.WrkrGetCurrentLayer(NotateId, out LayerID);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			return FindLayerID(LayerID);
		}

		/// <summary>
		/// Pastes into the worker and returns the object whose LayerID matches the new ID, or null
		/// if no object here has that ID.
		/// </summary>
		public Layer Paste()
		{
			int LayerID;
			int NErr = WorkerImports.WrkrPasteLayer(NotateId, out LayerID);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
			}

			return FindLayerID(LayerID);
		}

		/// <summary>
		/// Linear scan over the list that returns the first layer with a matching LayerID, or null.
		/// </summary>
		internal Layer FindLayerID(int MatchLayerID)
		{
			int Max = Count;
			for (int i = 0; i < Max; i++)
			{
				if (this[i].LayerID == MatchLayerID)
				{
					return this[i];
				}
			}
			return null;
		}

		internal bool AddInsertLayer(Layer layer)
		{
			// Worker events are refused while the layer is created and configured. Both exit paths
			// turn them back on, and the failure path does so before reporting the error.
			WorkerImports.WrkrSetIsRefuseEvents(NotateId, true);
			int LayerID;

			// Tell Notate.dll to create a new layer..
			int NErr = WorkerImports.WrkrCreateLayer(NotateId, out LayerID);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				WorkerImports.WrkrSetIsRefuseEvents(NotateId, false);
				ErrorHandler.HandleNotateError(NErr);
				return false;
			}

			// Fetch/assign the layer's ID.
			layer.SetLayerID(LayerID);

			// Send all user layer settings to Notate.dll..
			SetLayer(layer);

			// Set the Notate ID on the layer's child objects.
			layer.SetNotateID(NotateId);

			// Set the element toolbar properties.
			layer.Toolbar.SetToolbar();

			WorkerImports.WrkrSetIsRefuseEvents(NotateId, false);
			return true;
		}

		/// <summary>
		/// Elements are cleared before the native delete. If the delete fails, the layer keeps its
		/// handle and ID, and the false result tells RemoveAt to leave it in the list.
		/// </summary>
		internal bool RemoveLayer(Layer layer)
		{
			// Remove the elements on the layer.
			layer.Elements.ClearInternal();

			// Remove the layer from Notate.dll.
			int NErr = WorkerImports.WrkrDeleteLayer(NotateId, layer.LayerID);
			if (NErr != (int)(NotateXpressResult.Success))
			{
				ErrorHandler.HandleNotateError(NErr);
				return false;
			}
			else
			{
				// Clear the references to Notate.dll
				layer.ClearNotateID();
				layer.ClearLayerID();

				return true;
			}
		}

		/// <summary>
		/// The native layer is created before List.Add, which runs OnValidate; the parent is then
		/// told that the new layer is current. Returns the new list index.
		/// </summary>
		public int Add(Layer layer)
		{

			if (!AddInsertLayer(layer))
			{
				// Thrown only after AddInsertLayer has reported its error and returned false.
				throw new ArgumentException(String.Format(CultureInfo.CurrentUICulture, "Could not add/insert layer "));

			}

			int iLayer = List.Add(layer);
			Parent.OnCurrentLayerChange(NotateId, layer.LayerID);

			return iLayer;
		}

		internal int AddInternal(Layer layer)
		{

			// This is used when adding layers from within WorkerPlugin object
			//     (so we don't create a layer in the WorkerPlugin object since a layer ID
			//         already exists).
			// Otherwise use the Add method to add layers since layer ID's are created there.
			return List.Add(layer);
		}


		// This property is used to access the individual layers of the layer collection.
		public Layer this[int index]
		{
			get
			{
				// Valid indexes run from 0 to Count - 1; with three layers, both 3 and -1 throw.
				if (index > Count - 1 || index < 0)
				{
					throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));


				}
				return (Layer)List[index];
			}
			set
			{
				if (index > Count - 1 || index < 0)
				{

					throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
				}
				// The setter replaces only the list entry and makes no worker calls for the old or
				// the new layer.
				List[index] = value;
			}
		}

		/// <summary>
		/// Worker deletion comes first; if it fails, the method returns and the list is unchanged.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index > Count - 1 || index < 0)
			{
				throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
			}
			if (!RemoveLayer(this[index]))
			{
				return;
			}

			// Remove layer object from array.
			List.RemoveAt(index);
		}

		/// <summary>
		/// Hides CollectionBase.Clear so that each layer is also deleted from the worker. Removing
		/// from the last index down keeps the lower indexes valid: with three layers it removes 2,
		/// then 1, then 0. The final base.Clear drops any entries whose worker deletion failed,
		/// without further worker calls.
		/// </summary>
		public new void Clear()
		{
			int nEleNumCount = Count;

			switch (nEleNumCount)
			{
				case 0:
					base.Clear();
					break;

				case 1:
					RemoveAt(0);
					base.Clear();
					break;

				default:
					for (int nRmEleNum = nEleNumCount; nRmEleNum > 0; nRmEleNum--)
					{
						RemoveAt(nRmEleNum - 1);
					}
					base.Clear();
					break;
			}
		}

		/// <summary>
		/// List-only counterpart of Clear: entries are dropped without deleting their worker
		/// layers.
		/// </summary>
		internal void ClearInternal()
		{
			int nEleNumCount = Count;

			switch (nEleNumCount)
			{
				case 0:
					base.Clear();
					break;

				case 1:
					List.RemoveAt(0);
					base.Clear();
					break;

				default:
					for (int nRmEleNum = nEleNumCount; nRmEleNum > 0; nRmEleNum--)
					{
						List.RemoveAt(nRmEleNum - 1);
					}
					base.Clear();
					break;
			}
		}

		/// <summary>
		/// An index at or past Count returns without adding anything. With two layers, Insert(2, x)
		/// does nothing, so appending needs Add.
		/// </summary>
		public void Insert(int index, Layer layer)
		{
			int nEleNumCount = Count;

			if (index >= nEleNumCount)
			{
				return;
			}

			if (!AddInsertLayer(layer))
			{
				throw new ArgumentException(String.Format(CultureInfo.CurrentUICulture, "Could not add/insert layer "));

			}
			List.Insert(index, layer);
			Parent.OnCurrentLayerChange(NotateId, layer.LayerID);
		}

		/// <summary>
		/// Finds the layer by reference, since Layer defines no equality operator; a layer that is
		/// not present is ignored.
		/// </summary>
		public void Remove(Layer layer)
		{
			int nEleNumCount = Count;
			int nRmIndex = 0;

			while (nRmIndex < nEleNumCount && (this[nRmIndex] != layer))
			{
				nRmIndex++;
			}
			if (nRmIndex >= nEleNumCount)
			{
				return;
			}
			RemoveAt(nRmIndex);
		}

		public bool Contains(Layer layer)
		{
			int nEleNumCount = Count;

			for (int i = 0; i < nEleNumCount; i++)
			{
				if (this[i] == layer)
				{
					return true;
				}
			}
			return false;
		}

		public void CopyTo(Layer[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// List.IndexOf uses Equals, which Layer does not override, so this is also a reference
		/// match and gives -1 when the layer is absent.
		/// </summary>
		public int IndexOf(Layer value)
		{
			return (List.IndexOf(value));
		}


		/// <summary>
		/// CollectionBase calls this before adding, inserting or setting an entry. Only the exact
		/// type Layer passes, so subclasses of Layer are rejected.
		/// </summary>
		protected override void OnValidate(object value)
		{
			ResourceManager exResManager = new ResourceManager("en-US", Assembly.GetExecutingAssembly());
			if (value.GetType() != typeof(Layer))
			{
				throw new ArgumentException(exResManager.GetString("BadDocValue", CultureInfo.CurrentUICulture), "value");
			}
		}
		#endregion
		#region  IDisposable Support
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Removes layers from the last index down through RemoveAt, so each one is deleted from
		/// the worker; the disposed flag makes later calls skip the removal.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!(this.disposed) & disposing)
			{

				int i;
				for (i = this.Count - 1; i >= 0; i--)
				{
					this.RemoveAt(i);
				}
			}

			this.disposed = true;
		}
		#endregion

	}



}
