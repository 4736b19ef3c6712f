using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace Drarivan.NotateXpressSdk {

	/// <summary>
	/// Provides the foundation for a strongly typed collection based on specifications
	/// enforced at run time.
	/// </summary>
	public class GroupElementCollection : CollectionBase, IDisposable
	{
		private bool disposed = false;

		internal IntPtr     NotateId = System.IntPtr.Zero;
		internal int        LayerId = 0;
		/// <summary>
		/// The element-level copy of the group ID; SetGroupID and ClearGroupID change only this
		/// field and do not pass it to the elements.
		/// </summary>
		internal int        GroupId = 0;
		
		/// <summary>
		/// Constructor for a collection of group elements.
		/// </summary>
		internal GroupElementCollection()
		{
		}
		
		/// <summary>
		/// Sets the Engine ID in the current GroupElement property.
		/// </summary>
		/// <param name="NXID"></param>
		internal void SetNotateID(IntPtr NXID)
		{
			int EndPos = Count;
			NotateId = NXID;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].SetNotateID(NotateId);
		}
		
		/// <summary>
		/// Sets the Notate Engine ID in the current GroupElement property to {0}.
		/// </summary>
		internal void ClearNotateID()
		{
			int EndPos = Count;
			NotateId = System.IntPtr.Zero;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].ClearNotateID();
		}
		
		/// <summary>
		///  Sets the Layer ID in the current GroupElement property.
		/// </summary>
		/// <param name="LID"></param>
		internal void SetLayerID(int LID)
		{
			int EndPos = Count;
			this.LayerId = LID;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].SetLayerID(LayerId);
		}
		
		/// <summary>
		/// Sets the Layer ID in the current GroupElement property to {0}.
		/// </summary>
		internal void ClearLayerID()
		{
			int EndPos = Count;
			this.LayerId = 0;
			for (int pos = 0; pos < EndPos; pos++)
				this[pos].ClearLayerID();
		}
		
		/// <summary>
		///  Sets the Group ID in the current GroupElement property.
		/// </summary>
		/// <param name="GID"></param>
		internal void SetGroupID(int GID)
		{
			this.GroupId = GID;
		}
		
		/// <summary>
		/// Clears the Group ID in the current GroupElement property to {0}.
		/// </summary>
		internal void ClearGroupID()
		{
			this.GroupId = 0;
		}
		
		/// <summary>
		/// Gets or sets the group's smallest bounding rectangle in the Viewing
		/// Edge coordinate system.
		/// </summary>
		public Rectangle GroupBoundingRectangle {
			get {
				int val = 0;
				Rectangle rc = new Rectangle (0, 0, 0, 0);
				if (NotateId != IntPtr.Zero) {
					int left, top, right;
					int tr = WorkerImports.WrkrGrpGetRect (NotateId, LayerId,
						GroupId, out left, out top, out right, out val);
					// Converts edges to size, e.g. left 10, top 20, right 110, bottom 70 gives
					// Width 100, Height 50.
					rc.Height = val - top;
					rc.Width = (right - left);
					rc.Location = new Point (left, top);
					// The rectangle is built before the result code is checked, so a failed call
					// still returns whatever the out values hold.
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
					return rc;
				}
				ErrorHandler.HandleNotateError (3100);
				return rc;
			}
			set {
				if (NotateId != IntPtr.Zero) {
					// Rectangle.Right and Bottom are X+Width and Y+Height, matching the edge form
					// the getter reads.
					int tr = WorkerImports.WrkrGrpSetRect (NotateId,
						LayerId, GroupId, value.Left, value.Top,
						value.Right, value.Bottom);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				else
					ErrorHandler.HandleNotateError (3100);
			}
		}
		
		/// <summary>
		/// Gets or sets a Boolean to indicate whether the group has been
		/// selected.
		/// </summary>
		public bool GroupSelected {
			get {
				bool val = false;
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpGetSelected (NotateId, LayerId,
						GroupId, out val);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
					return val;
				}
				ErrorHandler.HandleNotateError (3100);
				return val;
			}
			set {
				if (NotateId != IntPtr.Zero) {
					int tr = WorkerImports.WrkrGrpSetSelected (NotateId, LayerId,
						GroupId, value);
					if (tr != 0)
						ErrorHandler.HandleNotateError (tr);
				}
				else
					ErrorHandler.HandleNotateError (3100);
			}
		}
		
		/// <summary>
		/// Inverts each pixel in the bounding rectangle of the current group.
		/// </summary>
		public void GroupInvert ()
		{
			// Unlike the properties, this has no zero-ID check, so a detached collection hands a
			// zero ID straight to the engine.
			int tr = WorkerImports.WrkrGrpInvert (NotateId, LayerId, GroupId);
			if (tr != 0)
				ErrorHandler.HandleNotateError (tr);
		}
		
		/// <summary>
		/// Mirrors the group in the current group along a vertical axis.
		/// </summary>
		public void GroupMirror ()
		{
			int tr = WorkerImports.WrkrGrpMirror (NotateId, LayerId, GroupId);
			if (tr != 0)
				ErrorHandler.HandleNotateError (tr);
		}

		/// <summary>
		/// Coordinates creating elements on a specific layer based on
		/// parameters passed.
		/// </summary>
		/// <param name="AnnType"></param>
		/// <param name="AnnEventCurrentLayer"></param>
		/// <param name="Data"></param>
		internal void CreateAnElementGEC (int AnnType, Layer AnnEventCurrentLayer,
			int Data)
		{
			// Turns the engine type code into the matching managed tool class; a code not listed
			// adds nothing.
			switch (AnnType)
			{
				case 4097:
					Element TextToolElement = new TextTool();
					TextToolElement.SetNotateID(NotateId);
					TextToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					TextToolElement.SetElementID (Data);
					// The parent is the layer's element collection; AddInsertElement later reaches
					// the layer's groups through it.
					TextToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(TextToolElement);
					break;

				case 4098:
					Element RectangleToolElement = new RectangleTool();
					RectangleToolElement.SetNotateID(NotateId);
					RectangleToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					RectangleToolElement.SetElementID (Data);
					RectangleToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(RectangleToolElement);
					break;
					
				case 4099:
					Element EllipseToolElement = new EllipseTool();
					EllipseToolElement.SetNotateID(NotateId);
					EllipseToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					EllipseToolElement.SetElementID (Data);
					EllipseToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(EllipseToolElement);
					break;
					
				case 4100:
					Element PolygonToolElement = new PolygonTool();
					PolygonToolElement.SetNotateID(NotateId);
					PolygonToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					PolygonToolElement.SetElementID (Data);
					PolygonToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(PolygonToolElement);
					break;
					
				case 4101:
					Element PolyLineToolElement = new PolyLineTool();
					PolyLineToolElement.SetNotateID(NotateId);
					PolyLineToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					PolyLineToolElement.SetElementID (Data);
					PolyLineToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(PolyLineToolElement);
					break;
					
				case 4102:
					Element LineToolElement = new LineTool();
					LineToolElement.SetNotateID(NotateId);
					LineToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					LineToolElement.SetElementID (Data);
					LineToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(LineToolElement);
					break;
					
				case 4103:
					Element FreeHandToolElement = new FreeHandTool();
					FreeHandToolElement.SetNotateID(NotateId);
					FreeHandToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					FreeHandToolElement.SetElementID (Data);
					FreeHandToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(FreeHandToolElement);
					break;

				case 4104:
					Element StampToolElement = new StampTool();
					StampToolElement.SetNotateID(NotateId);
					StampToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					StampToolElement.SetElementID (Data);
					StampToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(StampToolElement);
					break;

				case 4105:
					Element ImageToolElement = new ImageTool();
					ImageToolElement.SetNotateID(NotateId);
					ImageToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					ImageToolElement.SetElementID (Data);
					ImageToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(ImageToolElement);
					break;

				case 4106:
					Element ButtonToolElement = new ButtonTool();
					ButtonToolElement.SetNotateID(NotateId);
					ButtonToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					ButtonToolElement.SetElementID (Data);
					ButtonToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(ButtonToolElement);
					break;

				case 4107:
					Element RulerToolElement = new RulerTool();
					RulerToolElement.SetNotateID(NotateId);
					RulerToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					RulerToolElement.SetElementID (Data);
					RulerToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(RulerToolElement);
					break;

				case 4108:
					Element BlockHighlightToolElement = new BlockHighlightTool();
					BlockHighlightToolElement.SetNotateID(NotateId);
					BlockHighlightToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					BlockHighlightToolElement.SetElementID (Data);
					BlockHighlightToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(BlockHighlightToolElement);
					break;

				case 4109:
					Element NoteToolElement = new NoteTool();
					NoteToolElement.SetNotateID(NotateId);
					NoteToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					NoteToolElement.SetElementID (Data);
					NoteToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(NoteToolElement);
					break;

				case 4110:
					Element ProtractorToolElement = new ProtractorTool();
					ProtractorToolElement.SetNotateID(NotateId);
					ProtractorToolElement.SetLayerID(AnnEventCurrentLayer.LayerID);
					ProtractorToolElement.SetElementID (Data);
					ProtractorToolElement.SetParent(AnnEventCurrentLayer.Elements);
					AddInternal(ProtractorToolElement);
					break;
			}
		}
		
		/// <summary>
		///  This takes all the elements in the Notate Engine and repopulates the collection,
		/// assigning a proper element ID to the proper element type.
		/// </summary>
		/// <param name="ParentLayer"></param>
		internal void Reload (Layer ParentLayer)
		{
			int val = 0;
			int tr = WorkerImports.WrkrGrpGetFirstItem (NotateId, LayerId, GroupId, out val);
			if (tr != 0)
				ErrorHandler.HandleNotateError (tr);

			// An item ID of 0 marks the end of the group's member list.
			while (val != 0) {
				long AnType;
				// Type query result is not checked; the type code decides which tool class
				// CreateAnElementGEC builds.
				WorkerImports.WrkrGetObjectAttributeLong (NotateId, LayerId,
					val, 129, out AnType);
				CreateAnElementGEC ((int)AnType, ParentLayer, val);
				
				tr = WorkerImports.WrkrGrpGetNextItem (NotateId, LayerId, GroupId, out val);
				if (tr != 0)
					ErrorHandler.HandleNotateError (tr);
			}
		}
		
		/// <summary>
		/// Finds the Element ID of an element in the group element
		/// collection.
		/// </summary>
		/// <param name="MatchElementID"></param>
		/// <returns></returns>
		internal Element FindElementID (int MatchElementID)
		{
			int EndPos = Count;
			for (int pos = 0; pos < EndPos; pos++){
				if (this[pos].ElementId == MatchElementID)
					return this[pos];
			}
			return null;
		}
		
		/// <summary>
		///  Removes an existing element in the group element collection.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		internal bool RemoveElement (Element element)
		{
			int tr = WorkerImports.WrkrGrpRemoveItem (NotateId, LayerId, GroupId,
				element.ElementId);
			if (tr != 0)
			{
				ErrorHandler.HandleNotateError (tr);
				return false;
			}
			// no need to remove the element from list here. CollectionBase.Remove and CollectionBase.RemoveAt will remove the element from List. 
			return true;
		}
		
		/// <summary>
		/// Adds a new tool element in the group element collection.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		internal int AddInternal(Element element)
		{
			return List.Add(element);
		}
		
		/// <summary>
		/// Adds a new tool element in the group element collection.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public int Add(Element element)
		{
			if (AddInsertElement (element) == false) {
				throw new ArgumentException (string.Format (CultureInfo.CurrentUICulture,
					"Could not add/insert element ", System.Array.Empty<object>()));
			}
			return List.Add(element);
		}

		/// <summary>
		///  Adds or inserts an element into the group element collection.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		internal bool AddInsertElement (Element element)
		{
			// A detached element is reported as error 3100; if the handler returns, the add is
			// still tried.
			if (element.NotateId == IntPtr.Zero) {
				ErrorHandler.HandleNotateError (3100);
			}
			
			int tr = WorkerImports.WrkrGrpAddItem (NotateId, LayerId, GroupId, element.ElementId);
			if (tr != 0)
			{
				ErrorHandler.HandleNotateError (tr);
				return false;
			}
			// Removes element from any other groups in which it is a member
			// to keep a single group from containing any given element more than once
			int TotalGroups = element.Parent.Parent.Groups.Count;
			// With one group or fewer there is no other group to clear.
			if (TotalGroups > 1)
			{
				for (int i = 0; i < TotalGroups; i++)
				{
					if (element.Parent.Parent.Groups[i].GroupId != GroupId &&
						element.Parent.Parent.Groups[i].GroupElements.FindElementID(element.ElementId) != null)
					{
						// Only the other group's managed list is changed; that group's engine-side
						// membership is left to the engine call above.
						element.Parent.Parent.Groups[i].GroupElements.List.Remove(
							element.Parent.Parent.Groups[i].GroupElements.FindElementID(element.ElementId));
					}
				}
			}
			// no need to add the element to list here. CollectionBase.Add and CollectionBase.Insert will add the element in list. 
			return true;
		}


		/// <summary>
		/// Returns a tool element at a specified position  in the Tool Element Collection.
		/// </summary>
		public Element this[int index]
		{
			get
			{
				if (index > Count - 1 || (index < 0))
					throw new ArgumentOutOfRangeException(string.Format(
						CultureInfo.CurrentUICulture,
						"Bad index: {0:d}", index));
				return (Element) List[index];
			}
			set
			{
				if (index > Count - 1 || (index < 0))
					throw new ArgumentOutOfRangeException(string.Format(
						CultureInfo.CurrentUICulture,
						"Bad index: {0:d}", index));
				List[index] = value;
			}
		}
		

		
		/// <summary>
		/// Removes an element at a specified position  in the Tool Element Collection.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			if (index > Count - 1 || (index < 0))
				throw new ArgumentOutOfRangeException(string.Format(
					CultureInfo.CurrentUICulture,
					"Bad index: {0:d}", index));
			
			if (RemoveElement(this[index]) == false) return;
			List.RemoveAt(index);
		}
		
		/// <summary>
		/// Removes an element when .NET requests it to be remove by user directly.
		/// </summary>
		/// <param name="index"></param>
		internal void RemoveNet(int index)
		{
			if (index > Count - 1 || (index < 0))
				throw new ArgumentOutOfRangeException(string.Format(
					CultureInfo.CurrentUICulture,
					"Bad index: {0:d}", index));
			
			List.RemoveAt(index);
		}


		/// <summary>
		/// Clears all of the tool elements from the Tool Element Collection.
		/// </summary>
		public new void Clear()
		{
			int c = this.Count;
			switch(c)
			{
				case 0:
					break;

				case 1:
					RemoveAt (0);
					break;

				default:
					for (int z = c; z > 0; z--) {
						// Removes from the end so lower indices stay valid.
						RemoveAt (z-1);
					}
					break;
			}
			base.Clear();
		}

		/// <summary>
		/// Inserts an element in the Tool Element Collection at a specified position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="element"></param>
		public void Insert(int index, Element element)
		{
			int Max = Count;
			// Only positions inside the list are accepted; index equal to Count returns without
			// doing anything.
			if (index >= Max) return;
			if (AddInsertElement (element) == false) {
				throw new ArgumentException (string.Format
					(CultureInfo.CurrentUICulture, "Could not add/insert element ",
					System.Array.Empty<object>()));
			}
			List.Insert(index, element);
		}
		
		/// <summary>
		/// Removes an Element object from the Tool Element Collection.
		/// </summary>
		/// <param name="element"></param>
		public void Remove(Element element)
		{
			int MaxPos = Count;
			int pos = 0;
			while (pos < MaxPos && this[pos] != element)
			{
				pos++;
			}
			if (pos >= MaxPos) return;
			RemoveAt(pos);
		}
		
		/// <summary>
		///  Returns whether an element is in the Tool Element collection.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public bool Contains(Element element)
		{
			int EndPos = Count;
			for (int pos = 0; pos < EndPos; pos++)
			{
				if (this[pos] == element)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Copies the whole element collection the an indexable array.
		/// </summary>
		/// <param name="array"></param>
		/// <param name="index"></param>
		public void CopyTo(Element[] array, int index)
		{
			List.CopyTo(array, index);
		}
		
		/// <summary>
		///  Returns the index of a valid Element type object in the element collection.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(Element value)
		{
			return List.IndexOf(value);
		}
		
		/// <summary>
		/// Provides additional parameters when inserting, removing, or changing an
		/// element of an element collection.
		/// </summary>
		/// <param name="value"></param>
		protected override void OnValidate(Object value)
		{
			ResourceManager SysRes = new ResourceManager ("en-US", Assembly.
				GetExecutingAssembly());
			// Uses 'is', so any subclass of Element is accepted here, unlike the exact type check
			// in GroupCollection.
			if (!(value is Element)) {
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
