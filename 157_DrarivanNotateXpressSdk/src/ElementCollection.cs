using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
    // [ Element Collection ]
    // 1.       Methods not related to IList
    // 11.      Properties
	// 111.     Element Functions

    // 2.       Methods related to IList
    //                      Item 
    //                      Add
    //                      Clear
    //                      Contains
    //                      IndexOf
    //                      Insert
    //                      Remove
    //                      RemoveAt

    // 3.       Dispose

    /// <summary>
    /// Represents a collection of type <see cref="Element"/>.
    /// </summary>
    public class ElementCollection : System.Collections.CollectionBase, System.IDisposable
	{
		/// <summary>
		/// Error code handed to ErrorHandler whenever a native call is attempted before a session
		/// handle has been assigned; every public member checks NotateId against IntPtr.Zero first.
		/// </summary>
		private const int NX_NOT_INITIALIZED = 3100;

		/// <summary>
		/// Attribute identifiers passed to the native engine; their values must match what the
		/// engine expects and must not be renumbered.
		/// </summary>
		private const int ATTRIB_LOCKED = 19;
		private const int ATTRIB_VISIBLE = 21;
		private const int ATTRIB_SHOWHANDLES = 24;
		private const int ATTRIB_MOVEABLE = 25;
		private const int ATTRIB_SELECTED = 29;
		private const int ATTRIB_SIZEABLE = 33;
		private const int ATTRIB_INDEX = 128;
		private const int ATTRIB_ELEMENT_TYPE = 129;
		private const int ATTRIB_USERLONG = 1280;
		private const int ATTRIB_USERSTRING = 1281;
		private const int ATTRIB_FIXED = 2176;
		private const int ATTRIB_TOOLTIPTEXT = 2179;

		/// <summary>
		/// Element type codes. SetElement writes them into ATTRIB_INDEX, and CreateAnElementEC
		/// switches on the type the engine reports, so both directions rely on the same numbers.
		/// </summary>
		private const int ELT_INDEX_TEXT = 4097;
		private const int ELT_INDEX_RECTANGLE = 4098;
		private const int ELT_INDEX_ELLIPSE = 4099;
		private const int ELT_INDEX_POLYGON = 4100;
		private const int ELT_INDEX_POLYLINE = 4101;
		private const int ELT_INDEX_LINE = 4102;
		private const int ELT_INDEX_FREEHAND = 4103;
		private const int ELT_INDEX_STAMP = 4104;
		private const int ELT_INDEX_IMAGE = 4105;
		private const int ELT_INDEX_BUTTON = 4106;
		private const int ELT_INDEX_RULER = 4107;
		private const int ELT_INDEX_HIGHLIGHT = 4108;
		private const int ELT_INDEX_NOTE = 4109;
		private const int ELT_INDEX_PROTRACTOR = 4110;

		/// <summary>
		/// Set once Dispose(bool) has run, so a second Dispose call does not remove elements again.
		/// </summary>
		private bool disposed = false;
        internal int LayerId;
		internal Layer lclParent;
		/// <summary>
		/// IntPtr.Zero means the collection is not attached to a native session. Each engine-backed
		/// member tests for this value before calling into the engine.
		/// </summary>
		internal System.IntPtr NotateId = System.IntPtr.Zero;

		/// <summary>
		/// Initializes a new instance of <see cref="ElementCollection" />.
		/// </summary>
		internal ElementCollection() : base() 
		{
		}

        /// <summary>
        /// Pushes the new parent to every element already held, so elements added before the
        /// collection was attached to a layer point back at this collection.
        /// </summary>
        internal void SetParent(Layer parent)
        {
            int elementCount = Count;

            lclParent = parent;
            for (int elementEnum = 0; elementEnum < elementCount; elementEnum++)
            {
                this[elementEnum].SetParent(this);
            }
        }

		/// <summary>
		/// Propagates the session handle to every held element. Elements hold their own copy of the
		/// handle, so they must be updated whenever the collection is attached.
		/// </summary>
		internal void SetNotateID(System.IntPtr NXID)
		{
			int Count = this.Count;

			NotateId = NXID;
			for (int i = 0; i < Count; i++)
				this[i].SetNotateID(NotateId);
		}
		/// <summary>
		/// Detaches the collection and all of its elements from the session; afterwards their
		/// engine-backed members report NX_NOT_INITIALIZED or fall back to cached values.
		/// </summary>
		internal void ClearNotateID()
		{
			int Count = this.Count;

			NotateId = System.IntPtr.Zero;
			for (int i = 0; i < Count; i++)
				this[i].ClearNotateID();
		}
		/// <summary>
		/// The layer id is copied into each element because element calls address the engine by
		/// layer id and element id, not through this collection.
		/// </summary>
		internal void SetLayerID(int LayerID)
		{
			int Count = this.Count;

			this.LayerId = LayerID;
			for (int i = 0; i < Count; i++)
				this[i].SetLayerID(LayerId);
		}
		internal void ClearLayerID()
		{
			int Count = this.Count;

            LayerId = 0;
			for (int i = 0; i < Count; i++)
				this[i].ClearLayerID();
		}
        internal Layer Parent
		{
			get { return(lclParent);}
		}

		#region Element Functions

		/// <summary>
		/// Determines whether the element is a selection.
		/// </summary>
        /// <value>Returns <b>true</b> if element is part of a selection.</value>
		/// <remarks>
		/// This property will always return <b>false</b> when the element is not a part of the collection.
		/// </remarks>
		public bool IsSelection
		{
            get 
            {
                bool bIsSelected = false;
                // When detached, the error handler is invoked and false is returned if the handler
                // does not throw.
                if (NotateId != System.IntPtr.Zero)
                {
				    int rVal = WorkerImports.WrkrGetIsSelection(NotateId, LayerId, out bIsSelected);
				    if (rVal != 0)
					    ErrorHandler.HandleNotateError(rVal);
                }
                else
			    {
				    ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			    }
                return bIsSelected;
            }

		}		

		/// <summary>
		/// Determines whether the element is pasteable.
		/// </summary>
        /// <value>Returns <b>true</b> if element is pasteable.</value>
        /// <remarks>This allows the user to test whether an element is pasteable.</remarks>
		public bool IsPasteAvailable
		{
            get 
            {
                bool elementPasteAvailable = false;
				if (NotateId != System.IntPtr.Zero)
                {
                    int rVal = WorkerImports.WrkrIsElementPasteAvailable(NotateId, out elementPasteAvailable);
				    if (rVal != 0)
					    ErrorHandler.HandleNotateError(rVal);
                }
                else
			    {
				    ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			    }
                return elementPasteAvailable;
            }
		}


		/// <summary>
		/// Retrieves a reference to the first selected element in the collection.
		/// </summary>
        /// <returns><see cref="Element" />.</returns>
		public Element FirstSelected()
		{
			int LElementID;
			int rVal;

            if (NotateId != System.IntPtr.Zero)
            {
			    // The engine keeps the iteration cursor for selected elements; NextSelected
			    // continues from the position set here.
			    rVal = WorkerImports.WrkrPrgGetFirstSelected(NotateId, LayerId, out LElementID);
			    if (rVal != 0 )
			    {
				    ErrorHandler.HandleNotateError(rVal);
			    }
			    // Returns null when the engine's id does not match any element held in this
			    // collection.
			    return FindElementID(LElementID);
            }
            else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
                return null;
			}
		}

		/// <summary>
		/// Retrieves a reference to the next selected element in the collection.
		/// </summary>
        /// <returns><see cref="Element" />.</returns>
        public Element NextSelected()
        {
			int LElementID;
			int rVal;
			
			if (NotateId != System.IntPtr.Zero)
            {
				// Depends on a preceding FirstSelected or NextSelected call, because the engine
				// advances its own cursor.
				rVal = WorkerImports.WrkrPrgGetNextSelected(NotateId, LayerId, out LElementID);
				if (rVal != 0 )
					ErrorHandler.HandleNotateError(rVal);
				return FindElementID(LElementID);
            }
            else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
                return null;
			}
			
        }
		/// <summary>
		/// Deletes the currently selected elements from the collection.
		/// </summary>
		public void DeleteSelected()
		{
			int rVal;
            if (NotateId != System.IntPtr.Zero)
            {
				rVal = WorkerImports.WrkrDeleteElementSelected(NotateId, LayerId);
				// The engine acts on its own selection state for the layer, so the managed list is
				// not updated here.
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
            }
            else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
		}

		/// <summary>
		/// Performs a cut operation on the element.
		/// </summary>
		public void Cut()
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
            {
				rVal = WorkerImports.WrkrCutElement(NotateId, LayerId);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
            }
            else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
        
		}
		/// <summary>
		/// Performs a copy operation on the element.
		/// </summary>
		public void Copy()
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
            {
				rVal = WorkerImports.WrkrCopyElement(NotateId, LayerId);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
            }
            else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
		}
		/// <summary>
		/// Performs a paste operation on the element.
		/// </summary>
		public void Paste()
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
            {
				rVal = WorkerImports.WrkrPasteElement(NotateId, this.LayerId);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
			}
			else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}

		}
		/// <summary>
		/// Moves an element to the front of the collection.
		/// </summary>
		public void BringToFront()
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
            {
				rVal = WorkerImports.WrkrBringToFrontElement(NotateId, LayerId);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
            }
            else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
		}
		/// <summary>
		/// Moves an element to the back of the collection.
		/// </summary>
		public void SendToBack()
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
			{
				rVal = WorkerImports.WrkrSendToBackElement(NotateId, LayerId);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
			}
			else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
		}
		/// <summary>
		/// Reverses the order of the collection of elements
		/// </summary>
		public void Reverse()
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
			{
				rVal = WorkerImports.WrkrReverse(NotateId, LayerId);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
			}
			else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
		}
		/// <summary>
		/// Selects all elements.
		/// </summary>
		/// <param name="selection"><b>true</b>/<b>false</b> sets/clears the selection.</param>
		public void SelectAll(bool selection)
		{
			int rVal;
			if (NotateId != System.IntPtr.Zero)
			{
				// A value of true selects every element on the layer and false clears the
				// selection.
				rVal = WorkerImports.WrkrPrgSelectAll(NotateId, LayerId, selection);
				if (rVal == 0) return;
				ErrorHandler.HandleNotateError(rVal);
			}
			else
			{
				ErrorHandler.HandleNotateError(NX_NOT_INITIALIZED);
			}
		}

		#endregion

		#region
		/// <summary>
		/// Copies every managed setting of an element onto its native counterpart. The element id
		/// must already be set, because each call addresses the element by ElementId.
		/// </summary>
		private void SetElement(Element element)
		{
			int rVal;
			// The first matching type wins, so a subclass must be tested before its base class.
			// Any type not listed is registered as a button.
			if (element is RectangleTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_RECTANGLE);
			else if (element is FreeHandTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_FREEHAND);
			else if (element is LineTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_LINE);
			else if (element is PolyLineTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_POLYLINE);
			else if (element is PolygonTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_POLYGON);
			else if (element is EllipseTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_ELLIPSE);
			else if (element is StampTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_STAMP);
			else if (element is TextTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_TEXT);
			else if (element is ImageTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_IMAGE);
			else if (element is ButtonTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_BUTTON);
			else if (element is RulerTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_RULER);
			else if (element is ProtractorTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_PROTRACTOR);
			else if (element is BlockHighlightTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_HIGHLIGHT);
			else if (element is NoteTool)
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_NOTE);
			else
				rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_INDEX, (ulong)ELT_INDEX_BUTTON);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			Rectangle bounds = element.BoundingRectangle;
			rVal = WorkerImports.WrkrElementSetBoundingRect(NotateId, element.ElementId, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_LOCKED, element.Locked);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_VISIBLE, element.Visible);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_SHOWHANDLES, element.ShowHandles);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_MOVEABLE, element.Moveable);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_SELECTED, element.Selected);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_SIZEABLE, element.Sizeable);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);

			rVal = WorkerImports.WrkrPrgSetElementAttributeBool(NotateId, element.ElementId, ATTRIB_FIXED, element.Fixed);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(NotateId, element.ElementId, ATTRIB_USERLONG, (ulong)element.UserLong);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeString(NotateId, element.ElementId, ATTRIB_USERSTRING, element.UserString);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			
			rVal = WorkerImports.WrkrPrgSetElementAttributeString(NotateId, element.ElementId, ATTRIB_TOOLTIPTEXT, element.ToolTipText);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);

			// User data is walked with the element's own FindFirst/FindNext cursor. Either an
			// ItemNotFoundException or an empty key ends the walk, so a pair with an empty key is
			// never copied.
			string key;
			string val;
			try
			{
				val = element.UserDataFindFirst(out key);
			}
			catch (ItemNotFoundException)
			{
				key = "";
				val = "";
			}
			if (key.Length > 0)
			{
				rVal = WorkerImports.WrkrElementUserDataAdd(NotateId, element.ElementId, key, val);
				if (rVal != 0)
					ErrorHandler.HandleNotateError(rVal);

				try
				{
					val = element.UserDataFindNext(out key);
				}
				catch (ItemNotFoundException)
				{
					key = "";
					val = "";
				}
				while  (key.Length > 0)
				{
					rVal = WorkerImports.WrkrElementUserDataAdd(NotateId, element.ElementId, key, val);
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
					try
					{
						val = element.UserDataFindNext(out key);
					}
					catch (ItemNotFoundException)
					{
						key = "";
						val = "";
					}
				}
			}

		}
		#endregion

		#region private//Internal Functions

		/// <summary>
		/// Builds the managed wrapper for an element the engine already owns. The wrapper is added
		/// to AnnEventCurrentLayer.Elements, which is not necessarily this collection, and
		/// AddInternal skips engine creation. An unknown type code adds nothing.
		/// </summary>
		internal void CreateAnElementEC(int AnnType, Layer AnnEventCurrentLayer, int Data)
		{
			switch(AnnType)
			{
			
				case (ELT_INDEX_TEXT):
					TextTool lclTT = new TextTool();
					lclTT.SetNotateID(NotateId);
					lclTT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclTT.SetElementID(Data);
					lclTT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclTT);
					break;
				case (ELT_INDEX_RECTANGLE):
					RectangleTool lclRT = new RectangleTool();
					lclRT.SetNotateID(NotateId);
					lclRT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclRT.SetElementID(Data);
					lclRT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclRT);
					break;
				case (ELT_INDEX_ELLIPSE):
					EllipseTool lclET = new EllipseTool();
					lclET.SetNotateID(NotateId);
					lclET.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclET.SetElementID(Data);
					lclET.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclET);
					break;
				case (ELT_INDEX_POLYGON):
					PolygonTool lclPgT = new PolygonTool();
					lclPgT.SetNotateID(NotateId);
					lclPgT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclPgT.SetElementID(Data);
					lclPgT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclPgT);
					break;
				case (ELT_INDEX_POLYLINE):
					PolyLineTool lclPLT = new PolyLineTool();
					lclPLT.SetNotateID(NotateId);
					lclPLT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclPLT.SetElementID(Data);
					lclPLT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclPLT);
					break;
				case (ELT_INDEX_LINE):
					LineTool lclLT = new LineTool();
					lclLT.SetNotateID(NotateId);
					lclLT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclLT.SetElementID(Data);
					lclLT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclLT);
					break;
				case (ELT_INDEX_FREEHAND):
					FreeHandTool lclFHT = new FreeHandTool();
					lclFHT.SetNotateID(NotateId);
					lclFHT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclFHT.SetElementID(Data);
					lclFHT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclFHT);
					break;
				case (ELT_INDEX_STAMP):
					StampTool lclST = new StampTool();
					lclST.SetNotateID(NotateId);
					lclST.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclST.SetElementID(Data);
					lclST.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclST);
					break;
				case (ELT_INDEX_IMAGE):
					ImageTool lclIT = new ImageTool();
					lclIT.SetNotateID(NotateId);
					lclIT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclIT.SetElementID(Data);
					lclIT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclIT);
					break;
				case (ELT_INDEX_BUTTON):
					ButtonTool lclBT = new ButtonTool();
					lclBT.SetNotateID(NotateId);
					lclBT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclBT.SetElementID(Data);
					lclBT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclBT);
					break;

				case (ELT_INDEX_RULER):
					RulerTool lclRlrT = new RulerTool();
					lclRlrT.SetNotateID(NotateId);
					lclRlrT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclRlrT.SetElementID(Data);
					lclRlrT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclRlrT);
					break;
				case (ELT_INDEX_HIGHLIGHT):
					BlockHighlightTool lclBHT = new BlockHighlightTool();
					lclBHT.SetNotateID(NotateId);
					lclBHT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclBHT.SetElementID(Data);
					lclBHT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclBHT);
					break;
				case (ELT_INDEX_NOTE):
					NoteTool lclNT = new NoteTool();
					lclNT.SetNotateID(NotateId);
					lclNT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclNT.SetElementID(Data);
					lclNT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclNT);
					break;
				case (ELT_INDEX_PROTRACTOR):
					ProtractorTool lclPrTT = new ProtractorTool();
					lclPrTT.SetNotateID(NotateId);
					lclPrTT.SetLayerID(AnnEventCurrentLayer.LayerID);
					lclPrTT.SetElementID(Data);
					lclPrTT.SetParent(AnnEventCurrentLayer.Elements);
					AnnEventCurrentLayer.Elements.AddInternal(lclPrTT);
					break;
			}
		}

		/// <summary>
		/// Rebuilds managed wrappers by walking the engine's item list for this layer. An element
		/// id of 0 marks the end of the list.
		/// </summary>
		internal void Reload(Layer ParentLayer)
		{
			int LElementID;
			long LElementType;

			int rVal = WorkerImports.WrkrPrgGetFirstItem(NotateId, LayerId, out LElementID);
			if (rVal != 0 )
				ErrorHandler.HandleNotateError(rVal);

			while (LElementID != 0)
			{
				// The type is read from the engine so that the wrapper class matches the native
				// element.
				WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, LElementID, ATTRIB_ELEMENT_TYPE, out LElementType);
	
				CreateAnElementEC((int)LElementType, Parent, LElementID);
	
				rVal = WorkerImports.WrkrPrgGetNextItem(NotateId, LayerId, out LElementID);
	
				if (rVal != 0 )
					ErrorHandler.HandleNotateError(rVal);
			}
		}
		internal Element FindElementID(int MatchElementID)
		{
			int Count = this.Count;

			for (int i = 0; i < Count; i++)
			{
				if (this[i].ElementId == MatchElementID)
				{
					return this[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the zero-based list position, or -1 when no element has that id.
		/// </summary>
		internal int FindElementListID(int MatchElementID)
		{
			int Count = this.Count;

			for (int Element = 0; Element < Count; Element++)
			{
				if (this[Element].ElementId == MatchElementID)
				{
					return (Element);
				}
			}
			return -1;
		}
		/// <summary>
		/// Unlinks the element from its group in the parent layer first, so the group does not keep
		/// a reference to an element that no longer exists in the engine.
		/// </summary>
		internal bool RemoveElement(Element element)
		{
			int rVal;

			if (element.IsGroupMember)
			{
				int Count = Parent.Groups.Count;
				for (int eGroup = 0; eGroup < Count; eGroup++)
				{
					if (Parent.Groups[eGroup].GroupId == element.eGroupId)
					{
						int Count2 = Parent.Groups[eGroup].GroupElements.Count;
						for (int GElement = 0; GElement < Count2; GElement++)
						{
							if (Parent.Groups[eGroup].GroupElements[GElement].ElementId == element.ElementId)
							{
								Parent.Groups[eGroup].GroupElements.RemoveNet(GElement);
								// Setting the index to Count2 ends the inner loop after the first
								// match; the outer loop then stops through break.
								GElement = Count2;
							}
						}
						break;
					}
				}
			}
			// The managed list entry is not removed here; only the engine item is deleted and the
			// wrapper is detached.
			rVal = WorkerImports.WrkrPrgDeleteItem(NotateId, element.LayerId, element.ElementId);
			if (rVal != 0)
			{
				ErrorHandler.HandleNotateError(rVal);
				return false;
			}
			else
			{
				// Ids are cleared only when the engine delete succeeds, so a failed delete leaves
				// the wrapper still bound to its native element.
				element.ClearNotateID();
				element.ClearLayerID();
				element.ClearElementID();
				// Since we intentionally didn't
				// implement IDisposable in Element, we
				// instead simulate the effect of the
				// Dispose() method if we can find
				// it...
				Type t = element.GetType();
				// GetMethod finds a public parameterless-callable Dispose only if the concrete
				// type declares one; elements without it are just detached.
				MethodInfo dispose = t.GetMethod("Dispose");
				if (dispose != null)
				  dispose.Invoke(element, null);
				return true;
			}
		}

		#endregion

		#region Public Interface
		/// <summary>
		/// Adds an element to the collection.
		/// </summary>
		/// <param name="element"><see cref="Element" /> object.</param>
		/// <returns>This method returns the index at which the element was inserted into the collection.</returns>
		public int Add(Element element) 
		{	
			int list_id;
			// A failure throws, so the caller never receives an index for an element the engine
			// did not create.
			if (AddInsertElement(element) == false)
				throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "Could not add/insert element "));
			// If the element id is already listed, for example because an engine event added a
			// wrapper for it, that index is returned instead of adding a duplicate entry.
			list_id = FindElementListID(element.ElementId);
			if (list_id < 0)
				return List.Add(element);
			else
			{
				element.SetParent(this[list_id].lclParent);
				return(list_id);
			}
		}

		/// <summary>
		/// Adds to the managed list only. This is used for elements the engine already holds.
		/// </summary>
		internal int AddInternal(Element element) 
		{	
			return List.Add(element);
		}

		/// <summary>
		/// Creates the element in two stages. A standalone native element is created and
		/// configured, then appended to the layer, which returns a new id for the layer copy. The
		/// standalone element is destroyed and the wrapper takes the layer id. For example, create
		/// returns 12, append returns 57, 12 is destroyed and ElementId becomes 57.
		/// </summary>
		internal bool AddInsertElement(Element element) 
		{	
			int LElementID;
			int rVal;
			rVal = WorkerImports.WrkrElementCreate(NotateId, out LElementID);
			if (rVal != 0)
			{
				ErrorHandler.HandleNotateError(rVal);
				return false;
			}
			// Layer and element ids must be set before SetElement and SetSpecificElement, because
			// both address the native element by these ids.
			element.SetLayerID(LayerId);
			element.SetElementID(LElementID);
			SetElement(element);
			// The handle is passed explicitly here because the element's own NotateId is only
			// assigned on the next line.
			element.SetSpecificElement(NotateId);
			element.SetNotateID(NotateId);
			rVal = WorkerImports.WrkrElementLayerAppend(NotateId, element.LayerId, element.ElementId, out LElementID);
			if (rVal != 0)
			{
				ErrorHandler.HandleNotateError(rVal);
				return false;
			}
			// Uses the standalone id, which the wrapper still holds, before it is replaced by the
			// id of the appended copy.
			rVal = WorkerImports.WrkrElementDestroy(NotateId, element.ElementId);
			if (rVal != 0)
			{
				ErrorHandler.HandleNotateError(rVal);
				return false;
			}
			element.SetElementID(LElementID);
			return true;

		}

		/// <summary>
		/// Retrieves or sets an element object at the position in this collection indexed by the index specified.
		/// </summary>
		/// <param name="index"><see cref="int" /> representing the element position.</param>
		/// <returns><see cref="Element" />.</returns>
		/// <remarks>Zero-based position of element in the collection.</remarks>
		public Element this[int index] 
		{
			get 
			{
				// Bounds are checked here so that a bad index raises a message that names the
				// index value.
				if(index > Count -1 || index < 0) 
					throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
				else 
					return ((Element) List[index]);
			}
			set 
			{
				if(index > Count -1 || index < 0) 
					throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
				else 
					List[index] = value;
			}
		}

		/// <summary>
		/// Removes the element at the specified index from the collection.
		/// </summary>
		/// <param name="index"><see cref="int" /> representing the element position.</param>
		/// <remarks>Zero-based position of the element in the collection.</remarks>
		public void RemoveAt(int index) 
		{
			if(index > Count -1 || index < 0) 
				throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", index));
			else 
			{
				// Goes through RemoveElement, so the native element is deleted as well as the
				// managed entry.
				if (RemoveElement(this[index]))
					List.RemoveAt(index);
			}
		}
		
		/// <summary>
		/// Clears all elements from the collection.
		/// </summary>
		public void Clear() 
		{
			// Removes from the last index down, so earlier indices stay valid while each element
			// is removed.
			switch (Count)
			{
				case 0:
					base.Clear();
					return;
				case 1:
					RemoveAt(0);
					base.Clear();
					return;
				default:
					for (int LCount=Count; LCount > 0; LCount--)
						RemoveAt(LCount-1);
					base.Clear();
					return;
			}
		}

		/// <summary>
		/// Detaches and drops every wrapper without deleting anything in the engine; this is used
		/// when the native side is already gone or is being rebuilt.
		/// </summary>
		internal void ClearInternal() 
		{
			switch (Count)
			{
				case 0:
					base.Clear();
					return;
				case 1:
					{
						// Since we intentionally didn't
						// implement IDisposable in Element,
						// we instead simulate the effect of
						// the Dispose() method if we can
						// find it...
						Type t = ((Element)List[0]).GetType();
						MethodInfo dispose = t.GetMethod("Dispose");

						((Element)List[0]).ClearNotateID();
						((Element)List[0]).ClearLayerID();
						((Element)List[0]).ClearElementID();
						if (dispose != null)
						  dispose.Invoke(((Element)List[0]), null);
						List.RemoveAt(0);
						// By this point the list is empty, so Clear only runs base.Clear and makes
						// no engine calls.
						this.Clear();
						return;
					}
				default:
					for (int LCount=Count; LCount > 0; LCount--)
					{
						// Since we intentionally didn't
						// implement IDisposable in Element,
						// we instead simulate the effect of
						// the Dispose() method if we can
						// find it...
						Type t = ((Element)List[LCount-1]).GetType();
						MethodInfo dispose = t.GetMethod("Dispose");

						((Element)List[LCount-1]).ClearNotateID();
						((Element)List[LCount-1]).ClearLayerID();
						((Element)List[LCount-1]).ClearElementID();
						if (dispose != null)
						  dispose.Invoke(((Element)List[LCount-1]), null);
						List.RemoveAt(LCount-1);
					}
				this.Clear();
				return;
			}
		}
		
		/// <summary>
		/// Inserts an element into collection at a certain zero-based position.
		/// </summary>
		/// <param name="index"><see cref="int" /> representing a zero-based position at which the element is inserted.</param>
		/// <param name="element">An <see cref="Element" />.</param>
		public void Insert(int index, Element element) 
		{	
			int Count = this.Count;

			// An index at or past Count returns without creating anything; use Add to append. The
			// native element is appended to the layer whatever the index, so only the managed
			// order follows the index.
			if (index >= Count)
				return;
			if (AddInsertElement(element) == false)
				throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "Could not add/insert element "));
			List.Insert(index, element);
		}
		 
		/// <summary>
		/// Removes the first occurrence of the specified element.
		/// </summary>
		/// <param name="element"><see cref="Element" />.</param>
		public void Remove(Element element) 
		{
			// Compares by reference, so an equal but distinct wrapper is not matched.
			int Count = this.Count;
			int i;
			for (i =0; i < Count; i++)
				if (this[i] == element)
					break;
			if (i >= Count)
				return;
			RemoveAt(i);
		}
		/// <summary>
		/// Same lookup as Remove, but it only detaches the wrapper and drops it from the list; the
		/// engine item is not deleted.
		/// </summary>
		internal void RemoveInternal(Element element) 
		{
			int Count = this.Count;
			int i;
			for (i =0; i < Count; i++)
				if (this[i] == element)
					break;
			if (i >= Count)
				return;
			if(i > Count -1 || i < 0) 
				throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentUICulture, "Bad index: {0:d}", i));
			else 
			{
				element.ClearNotateID();
				element.ClearLayerID();
				element.ClearElementID();
				// Since we intentionally didn't implement
				// IDisposable in Element, we instead
				// simulate the effect of the Dispose()
				// method if we can find it...
				Type t = element.GetType();
				MethodInfo dispose = t.GetMethod("Dispose");
				if (dispose != null)
				  dispose.Invoke(element, null);
				List.RemoveAt(i);
			}

		}

		/// <summary>
		/// Determines whether the specified element is in the collection.
		/// </summary>
		/// <param name="element">An <see cref="Element" />.</param>
		/// <returns><b>true</b> or <b>false</b>.</returns>
		public bool Contains(Element element) 
		{
			int Count = this.Count;

			for (int i =0; i < Count; i++)
				if (this[i] == element)
					return true;
			return false;
		}
		/// <summary>
		/// Copies the entire <see cref="ElementCollection" /> to a compatible one-dimensional array of elements, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">Array of type <see cref="Element" />.</param>
		/// <param name="index">Index of the array at which the copying begins.</param>
		public void CopyTo(Element[] array, int index) 
		{
			List.CopyTo(array, index);
		}
		
		/// <summary>
		/// Retrieves the index of first occurrence of a specified element in the collection.
		/// </summary>
		/// <param name="value">An <see cref="Element" />.</param>
		/// <returns>The zero-based index of the first occurrence of the element.</returns>
		public int IndexOf(Element value) 
		{
			return (List.IndexOf(value));
		}
    
		/// <summary>
		/// Verification function for the collection.
		/// </summary>
		/// <param name="value">A new element.</param>
		protected override void OnValidate(object value) 
		{
			ResourceManager rm = new ResourceManager("en-US", Assembly.GetExecutingAssembly());
			if (!(value is Element))
				throw new ArgumentException(rm.GetString("BadDocValue", CultureInfo.CurrentUICulture), "value");
		}
		#endregion


		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Implements the Dispose(bool) function that is part of the IDisposable design pattern.
		/// </summary>
		/// <param name="disposing">Flag indicating impending Dispose.</param>
		private void Dispose(bool disposing)
		{
		    // Check to see if Dispose has already been called and to dispose of the object.
		    if (!this.disposed && disposing) 
			{
				// RemoveAt deletes each element through the engine.
				for (int LCount = Count; LCount > 0; LCount--)
					RemoveAt(LCount - 1);
			}
			disposed = true;
		}

		#endregion      
	}
}
