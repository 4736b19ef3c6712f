using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// ToolbarEventArgs provides data for the ToolSelect, ToolbarShow, ToolbarHide 
	/// and ToolbarClose events.
	/// </summary>
	public partial class ToolbarEventArgs : System.EventArgs
	{
		private AnnotationTool lclTool;
		private Layer lclLayer; 

		///<summary>
		///The Tool property specifies the toolbar tool.
		///</summary>
		public AnnotationTool Tool
		{
			get {
				return lclTool;
			}
			set {
				lclTool = value;
			}
		}

		///<summary>
		///The Layer property specifies the layer on which the tool operates
		///</summary>
		public Layer Layer
		{
			get {
				return lclLayer;
			}
			set {
				lclLayer = value;
			}
		}
	}

	/// <summary>
	/// ToolbarOpenEventArgs provides arguments for the ToolbarOpen events.  
	/// It allows you to set the parent window of the toolbar when it is 
	/// displayed.
	/// </summary>
	public partial class ToolbarOpenEventArgs: System.EventArgs
	{
		private IntPtr lclHandle;

		/// <summary>
		/// The Handle is the handle of the parent window to place the Toolbar into.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return lclHandle;
			}
			set
			{
				lclHandle = value;
			}
		}
	}

	/// <summary>
	/// The Toolbar object provides access to the toolbar and it properties.
	/// </summary>
	public class Toolbar
	{
		/// <summary>
		/// Every native toolbar call is keyed by this engine id and layer pair.
		/// </summary>
		internal int LayerId;
		internal IntPtr NotateId = IntPtr.Zero;

		/// <summary>
		/// These fields are the cached values used while no engine is attached (NotateId is
		/// IntPtr.Zero). SetToolbar later replays them. lclEnabled starts true, so a toolbar
		/// replayed before Enabled was ever set comes up enabled.
		/// </summary>
		private bool lclVisible;
		private bool lclEnabled = true;
		private AnnotationTool lclSelected;
		private StampToolbarDefaults lclStampToolbarDefaults;
		private TextToolbarDefaults lclTextToolbarDefaults;
		private ButtonToolbarDefaults lclButtonToolbarDefaults;
		private ImageToolbarDefaults lclImageToolbarDefaults;
		private LineToolbarDefaults lclLineToolbarDefaults;
		private FreehandToolbarDefaults lclFreehandToolbarDefaults;
		private PolyLineToolbarDefaults lclPolyLineToolbarDefaults;
		private PolygonToolbarDefaults lclPolygonToolbarDefaults;
		private RectangleToolbarDefaults lclRectangleToolbarDefaults;
		private EllipseToolbarDefaults lclEllipseToolbarDefaults;
		private RulerToolbarDefaults lclRulerToolbarDefaults;
		private ProtractorToolbarDefaults lclProtractorToolbarDefaults;
		private BlockHighlightToolbarDefaults lclBlockHighlightToolbarDefaults;
		private NoteToolbarDefaults lclNoteToolbarDefaults;

		/// <summary>
		/// The Toolbar int on the NotateXpress control.
		/// </summary>
		public Toolbar()
		{
			lclStampToolbarDefaults = new StampToolbarDefaults();
			lclTextToolbarDefaults = new TextToolbarDefaults();
			lclButtonToolbarDefaults = new ButtonToolbarDefaults();
			lclImageToolbarDefaults = new ImageToolbarDefaults();
			lclLineToolbarDefaults = new LineToolbarDefaults();
			lclFreehandToolbarDefaults = new FreehandToolbarDefaults();
			lclPolyLineToolbarDefaults = new PolyLineToolbarDefaults();
			lclPolygonToolbarDefaults = new PolygonToolbarDefaults();
			lclRectangleToolbarDefaults = new RectangleToolbarDefaults();
			lclEllipseToolbarDefaults = new EllipseToolbarDefaults();
			lclRulerToolbarDefaults = new RulerToolbarDefaults();
			lclProtractorToolbarDefaults = new ProtractorToolbarDefaults();
			lclBlockHighlightToolbarDefaults = new BlockHighlightToolbarDefaults();
			lclNoteToolbarDefaults = new NoteToolbarDefaults();
		}

		/// <summary>
		/// Pushes the engine id to the toolbar and to all fourteen tool-default objects so that
		/// every one of them addresses the same instance. A defaults object assigned through a
		/// property setter after this call does not receive the id until this method runs again.
		/// </summary>
		internal void SetNotateID(IntPtr NXID)
		{
			NotateId = NXID;
			lclStampToolbarDefaults.SetNotateID(NXID);
			lclTextToolbarDefaults.SetNotateID(NXID);
			lclButtonToolbarDefaults.SetNotateID(NXID);
			lclImageToolbarDefaults.SetNotateID(NXID);
			lclLineToolbarDefaults.SetNotateID(NXID);
			lclFreehandToolbarDefaults.SetNotateID(NXID);
			lclPolyLineToolbarDefaults.SetNotateID(NXID);
			lclPolygonToolbarDefaults.SetNotateID(NXID);
			lclRectangleToolbarDefaults.SetNotateID(NXID);
			lclEllipseToolbarDefaults.SetNotateID(NXID);
			lclRulerToolbarDefaults.SetNotateID(NXID);
			lclProtractorToolbarDefaults.SetNotateID(NXID);
			lclBlockHighlightToolbarDefaults.SetNotateID(NXID);
			lclNoteToolbarDefaults.SetNotateID(NXID);
		}

		/// <summary>
		/// Resets to IntPtr.Zero, which every property checks. While the id is zero, calls fall
		/// back to cached values or report error 3100 instead of reaching the engine.
		/// </summary>
		internal void ClearNotateID()
		{
			NotateId = IntPtr.Zero;
			lclStampToolbarDefaults.ClearNotateID();
			lclTextToolbarDefaults.ClearNotateID();
			lclButtonToolbarDefaults.ClearNotateID();
			lclImageToolbarDefaults.ClearNotateID();
			lclLineToolbarDefaults.ClearNotateID();
			lclFreehandToolbarDefaults.ClearNotateID();
			lclPolyLineToolbarDefaults.ClearNotateID();
			lclPolygonToolbarDefaults.ClearNotateID();
			lclRectangleToolbarDefaults.ClearNotateID();
			lclEllipseToolbarDefaults.ClearNotateID();
			lclRulerToolbarDefaults.ClearNotateID();
			lclProtractorToolbarDefaults.ClearNotateID();
			lclBlockHighlightToolbarDefaults.ClearNotateID();
			lclNoteToolbarDefaults.ClearNotateID();
		}

		/// <summary>
		/// The layer id is passed to every tool-default object, so each tool's defaults act on the
		/// same layer as the toolbar.
		/// </summary>
		internal void SetLayerID(int LID)
		{
			LayerId = LID;
			lclStampToolbarDefaults.SetLayerID(LID);
			lclTextToolbarDefaults.SetLayerID(LID);
			lclButtonToolbarDefaults.SetLayerID(LID);
			lclImageToolbarDefaults.SetLayerID(LID);
			lclLineToolbarDefaults.SetLayerID(LID);
			lclFreehandToolbarDefaults.SetLayerID(LID);
			lclPolyLineToolbarDefaults.SetLayerID(LID);
			lclPolygonToolbarDefaults.SetLayerID(LID);
			lclRectangleToolbarDefaults.SetLayerID(LID);
			lclEllipseToolbarDefaults.SetLayerID(LID);
			lclRulerToolbarDefaults.SetLayerID(LID);
			lclProtractorToolbarDefaults.SetLayerID(LID);
			lclBlockHighlightToolbarDefaults.SetLayerID(LID);
			lclNoteToolbarDefaults.SetLayerID(LID);
		}

		/// <summary>
		/// Zero is the detached layer value here. It does not stop native calls by itself; only
		/// NotateId does that.
		/// </summary>
		internal void ClearLayerID()
		{
			LayerId = 0;
			lclStampToolbarDefaults.ClearLayerID();
			lclTextToolbarDefaults.ClearLayerID();
			lclButtonToolbarDefaults.ClearLayerID();
			lclImageToolbarDefaults.ClearLayerID();
			lclLineToolbarDefaults.ClearLayerID();
			lclFreehandToolbarDefaults.ClearLayerID();
			lclPolyLineToolbarDefaults.ClearLayerID();
			lclPolygonToolbarDefaults.ClearLayerID();
			lclRectangleToolbarDefaults.ClearLayerID();
			lclEllipseToolbarDefaults.ClearLayerID();
			lclRulerToolbarDefaults.ClearLayerID();
			lclProtractorToolbarDefaults.ClearLayerID();
			lclBlockHighlightToolbarDefaults.ClearLayerID();
			lclNoteToolbarDefaults.ClearLayerID();
		}

		/// <summary>
		/// Replays the cached state into the engine once an id has been assigned. Visibility is
		/// always pushed first. Then default attribute 130 is read, and if it is nonzero the method
		/// returns before Enabled and Selected are pushed. Each native call's nonzero return code
		/// goes to ErrorHandler before the next step runs.
		/// </summary>
		internal void SetToolbar()
		{
			int ret = WorkerImports.WrkrToolbarSetVisible(NotateId, LayerId, lclVisible);
			if(ret != 0)
				ErrorHandler.HandleNotateError(ret);

			long settingsRead;
			ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, 130, out settingsRead);
			if(ret != 0)
				ErrorHandler.HandleNotateError(ret);

			// A nonzero attribute value stops the replay here, so the engine keeps its own enabled
			// state and selected tool instead of lclEnabled and lclSelected.
			if(settingsRead != 0)
				return;

			ret = WorkerImports.WrkrToolbarSetEnabled(NotateId, LayerId, lclEnabled);
			if(ret != 0)
				ErrorHandler.HandleNotateError(ret);

			// The tool is sent as its integer enum value, so the engine and AnnotationTool must
			// use the same numbering.
			ret = WorkerImports.WrkrToolbarSetTool(NotateId, LayerId, (int)lclSelected);
			if(ret != 0)
				ErrorHandler.HandleNotateError(ret);			
		}

		#region Properties
		/// <summary>
		/// The Visible property determines whether the toolbar should be visible or not.
		/// </summary>
		public bool Visible
		{
			get
			{
				// When attached, the engine's value is read directly into the cache, so the last
				// known state survives a later detach. When detached, the cached value is
				// returned.
				if (NotateId != IntPtr.Zero)
				{ 
					int ret;
					ret = WorkerImports.WrkrToolbarGetVisible(NotateId, LayerId, out lclVisible);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
				return lclVisible; 
			}
			set
			{
				// The value is cached before the native call, so a value set while detached is
				// still applied later by SetToolbar.
				lclVisible = value;
				if (NotateId != IntPtr.Zero)
				{
					int ret;
					ret = WorkerImports.WrkrToolbarSetVisible(NotateId, LayerId, value);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		/// <summary>
		/// Determines whether the tools on the toolbar are enabled or disabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				// The read goes straight into lclEnabled, the same way Visible does.
				if (NotateId != IntPtr.Zero)
				{ 
					int ret;
					ret = WorkerImports.WrkrToolbarGetEnabled(NotateId, LayerId, out lclEnabled);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
				return lclEnabled; 
			}
			set
			{
				// Cached first so that SetToolbar can replay it once an engine is attached.
				lclEnabled = value;
				if (NotateId != IntPtr.Zero)
				{
					int ret;
					ret = WorkerImports.WrkrToolbarSetEnabled(NotateId, LayerId, value);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		/// <summary>
		/// The Selected property determines which tool is currently selected.
		/// </summary>
		public AnnotationTool Selected
		{
			get { 
				int ret;
				// temp starts from the cached tool, so a detached read returns lclSelected. Unlike
				// Visible and Enabled, the engine's answer is not written back to the cache.
				int temp = (int)lclSelected;

				if (NotateId != IntPtr.Zero)
				{
					ret = WorkerImports.WrkrToolbarGetTool(NotateId, LayerId, out temp);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}

				return (AnnotationTool)temp; 
			}
			set
			{
				// Cached first so that SetToolbar can replay the selection after an engine is
				// attached.
				lclSelected = value;
				if (NotateId != IntPtr.Zero)
				{
					int ret;
					ret = WorkerImports.WrkrToolbarSetTool(NotateId, LayerId, (int)value);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}
		#endregion

		/// <summary>
		/// The ToolDelete method deletes a tool from the ToolBar
		/// </summary>
		/// <param name="tool">Identifies the tool to remove</param>
		public void ToolDelete(AnnotationTool tool)
		{
			// Nothing is cached for this operation, so it needs an attached engine. When detached
			// it reports error 3100 instead.
			if (NotateId != IntPtr.Zero)
			{
				int ret;
				ret = WorkerImports.WrkrToolbarDeleteTool(NotateId, LayerId, (int)tool);
				if (ret != 0)
					ErrorHandler.HandleNotateError(ret);
			}
			else
				ErrorHandler.HandleNotateError(3100);
		}

		/// <summary>
		/// The SetToolEnabled method enables or disables a tool 
		/// </summary>
		/// <param name="tool">Identifies the tool to set the state of</param>
		/// <param name="enabled"></param>
		public void SetToolEnabled(AnnotationTool tool, bool enabled)
		{
			// Per-tool state is not cached. A detached call reports error 3100 and the value is
			// dropped.
			if (NotateId != IntPtr.Zero)
			{
				int ret;
				ret = WorkerImports.WrkrToolbarSetToolEnabled(NotateId, LayerId, (int)tool, enabled);
				if (ret != 0)
					ErrorHandler.HandleNotateError(ret);
			}
			else
				ErrorHandler.HandleNotateError(3100);
		}

		/// <summary>
		/// The GetToolEnabled method returns the state of a toolbar tool
		/// </summary>
		/// <param name="tool">Identifies the tool to retrieve the state of</param>
		/// <returns></returns>
		public bool GetToolEnabled(AnnotationTool tool)
		{
			// The true initial value only matters if the native call fails to set it. On the
			// detached path the method returns false, and it reaches that return only if
			// HandleNotateError returns.
			bool enabled = true;
			if (NotateId != IntPtr.Zero)
			{
				int ret;
				ret = WorkerImports.WrkrToolbarGetToolEnabled(NotateId, LayerId, (int)tool, out enabled);
				if (ret != 0)
					ErrorHandler.HandleNotateError(ret);
				return enabled;
			}
			else
				ErrorHandler.HandleNotateError(3100);
			return false;
		}

		/// <summary>
		/// The SetToolVisible method sets a tool's visiblilty state
		/// </summary>
		/// <param name="tool">Identifies the tool to set the state of</param>
		/// <param name="visible"></param>
		public void SetToolVisible(AnnotationTool tool, bool visible)
		{
			if (NotateId != IntPtr.Zero)
			{
				int ret;
				ret = WorkerImports.WrkrToolbarSetToolVisible(NotateId, LayerId, (int)tool, visible);
				if (ret != 0)
					ErrorHandler.HandleNotateError(ret);
			}
			else
				ErrorHandler.HandleNotateError(3100);
		}

		/// <summary>
		/// The GetToolVisible method returns the visibility state of a toolbar tool
		/// </summary>
		/// <param name="tool">Identifies the tool to retrieve the visibility state of</param>
		/// <returns></returns>
		public bool GetToolVisible(AnnotationTool tool)
		{
			// Same pattern as GetToolEnabled: the detached path reports error 3100 and then
			// returns false.
			bool visible = true;
			if (NotateId != IntPtr.Zero)
			{
				int ret;
				ret = WorkerImports.WrkrToolbarGetToolVisible(NotateId, LayerId, (int)tool, out visible);
				if (ret != 0)
					ErrorHandler.HandleNotateError(ret);
				return visible;
			}
			else
				ErrorHandler.HandleNotateError(3100);
			return false;
		}

		#region Defaults
		/// <summary>
		/// The StampToolbarDefaults property allows access to setting the defaults properties
		/// stamp tool.
		/// </summary>
		public StampToolbarDefaults StampToolbarDefaults
		{
			// The setter stores the given object as is, without handing it the current engine or
			// layer id.
			get
			{
				return lclStampToolbarDefaults;
			}
			set
			{
				lclStampToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The TextToolbarDefaults property allows access to setting the defaults properties
		/// for the Text tool.
		/// </summary>
		public TextToolbarDefaults TextToolbarDefaults
		{
			get
			{
				return lclTextToolbarDefaults;
			}
			set
			{
				lclTextToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The ButtonToolbarDefaults property allows access to setting the defaults properties
		/// for the Button tool.
		/// </summary>
		public ButtonToolbarDefaults ButtonToolbarDefaults
		{
			get
			{
				return lclButtonToolbarDefaults;
			}
			set
			{
				lclButtonToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The ImageToolbarDefaults property allows access to setting the defaults properties
		/// for the Image tool.
		/// </summary>
		public ImageToolbarDefaults ImageToolbarDefaults
		{
			get
			{
				return lclImageToolbarDefaults;
			}
			set
			{
				lclImageToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The LineToolbarDefaults property allows access to setting the defaults properties
		/// for the Line tool.
		/// </summary>
		public LineToolbarDefaults LineToolbarDefaults
		{
			get
			{
				return lclLineToolbarDefaults;
			}
			set
			{
				lclLineToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The FreehandToolbarDefaults property allows access to setting the defaults properties
		/// for the Freehand tool.
		/// </summary>
		public FreehandToolbarDefaults FreehandToolbarDefaults
		{
			get
			{
				return lclFreehandToolbarDefaults;
			}
			set
			{
				lclFreehandToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The PolyLineToolbarDefaults property allows access to setting the defaults properties
		/// for the PolyLine tool.
		/// </summary>
		public PolyLineToolbarDefaults PolyLineToolbarDefaults
		{
			get
			{
				return lclPolyLineToolbarDefaults;
			}
			set
			{
				lclPolyLineToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The PolygonToolbarDefaults property allows access to setting the defaults properties
		/// for the Polygon tool.
		/// </summary>
		public PolygonToolbarDefaults PolygonToolbarDefaults
		{
			get
			{
				return lclPolygonToolbarDefaults;
			}
			set
			{
				lclPolygonToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The RectangleToolbarDefaults property allows access to setting the defaults properties
		/// for the Rectangle tool.
		/// </summary>
		public RectangleToolbarDefaults RectangleToolbarDefaults
		{
			get
			{
				return lclRectangleToolbarDefaults;
			}
			set
			{
				lclRectangleToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The EllipseToolbarDefaults property allows access to setting the defaults properties
		/// for the Ellipse tool.
		/// </summary>
		public EllipseToolbarDefaults EllipseToolbarDefaults
		{
			get
			{
				return lclEllipseToolbarDefaults;
			}
			set
			{
				lclEllipseToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The RulerToolbarDefaults property allows access to setting the defaults properties
		/// for the Ruler tool.
		/// </summary>
		public RulerToolbarDefaults RulerToolbarDefaults
		{
			get
			{
				return lclRulerToolbarDefaults;
			}
			set
			{
				lclRulerToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The ProtractorToolbarDefaults property allows access to setting the defaults properties
		/// for the Protractore tool.
		/// </summary>
		public ProtractorToolbarDefaults ProtractorToolbarDefaults
		{
			get
			{
				return lclProtractorToolbarDefaults;
			}
			set
			{
				lclProtractorToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The BlockHighlightToolbarDefaults property allows access to setting the defaults properties
		/// for the BlockHighlight tool.
		/// </summary>
		public BlockHighlightToolbarDefaults BlockHighlightToolbarDefaults
		{
			get
			{
				return lclBlockHighlightToolbarDefaults;
			}
			set
			{
				lclBlockHighlightToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The NoteToolbarDefaults property allows access to setting the defaults properties
		/// for the Note tool.
		/// </summary>
		public NoteToolbarDefaults NoteToolbarDefaults
		{
			get
			{
				return lclNoteToolbarDefaults;
			}
			set
			{
				lclNoteToolbarDefaults = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// The ToolbarDefaults object provides access to the default toolbar and it properties.
	/// </summary>
	public class ToolbarDefaults
	{
		/// <summary>
		/// This class holds engine-wide toolbar settings. It has no layer id and no cached values,
		/// so every property needs an attached engine.
		/// </summary>
		internal IntPtr NotateId = IntPtr.Zero;

		private StampToolbarDefaults lclStampToolbarDefaults;
		private TextToolbarDefaults lclTextToolbarDefaults;
		private ButtonToolbarDefaults lclButtonToolbarDefaults;
		private ImageToolbarDefaults lclImageToolbarDefaults;
		private LineToolbarDefaults lclLineToolbarDefaults;
		private FreehandToolbarDefaults lclFreehandToolbarDefaults;
		private PolyLineToolbarDefaults lclPolyLineToolbarDefaults;
		private PolygonToolbarDefaults lclPolygonToolbarDefaults;
		private RectangleToolbarDefaults lclRectangleToolbarDefaults;
		private EllipseToolbarDefaults lclEllipseToolbarDefaults;
		private RulerToolbarDefaults lclRulerToolbarDefaults;
		private ProtractorToolbarDefaults lclProtractorToolbarDefaults;
		private BlockHighlightToolbarDefaults lclBlockHighlightToolbarDefaults;
		private NoteToolbarDefaults lclNoteToolbarDefaults;

		/// <summary>
		/// The ToolbarDefaults int for the defaults on the NotateXpress control.
		/// </summary>
		public ToolbarDefaults()
		{
			lclStampToolbarDefaults = new StampToolbarDefaults();
			lclTextToolbarDefaults = new TextToolbarDefaults();
			lclButtonToolbarDefaults = new ButtonToolbarDefaults();
			lclImageToolbarDefaults = new ImageToolbarDefaults();
			lclLineToolbarDefaults = new LineToolbarDefaults();
			lclFreehandToolbarDefaults = new FreehandToolbarDefaults();
			lclPolyLineToolbarDefaults = new PolyLineToolbarDefaults();
			lclPolygonToolbarDefaults = new PolygonToolbarDefaults();
			lclRectangleToolbarDefaults = new RectangleToolbarDefaults();
			lclEllipseToolbarDefaults = new EllipseToolbarDefaults();
			lclRulerToolbarDefaults = new RulerToolbarDefaults();
			lclProtractorToolbarDefaults = new ProtractorToolbarDefaults();
			lclBlockHighlightToolbarDefaults = new BlockHighlightToolbarDefaults();
			lclNoteToolbarDefaults = new NoteToolbarDefaults();
		}


		internal void SetNotateID(IntPtr NXID)
		{
			NotateId = NXID;
			lclStampToolbarDefaults.SetNotateID(NXID);
			lclTextToolbarDefaults.SetNotateID(NXID);
			lclButtonToolbarDefaults.SetNotateID(NXID);
			lclImageToolbarDefaults.SetNotateID(NXID);
			lclLineToolbarDefaults.SetNotateID(NXID);
			lclFreehandToolbarDefaults.SetNotateID(NXID);
			lclPolyLineToolbarDefaults.SetNotateID(NXID);
			lclPolygonToolbarDefaults.SetNotateID(NXID);
			lclRectangleToolbarDefaults.SetNotateID(NXID);
			lclEllipseToolbarDefaults.SetNotateID(NXID);
			lclRulerToolbarDefaults.SetNotateID(NXID);
			lclProtractorToolbarDefaults.SetNotateID(NXID);
			lclBlockHighlightToolbarDefaults.SetNotateID(NXID);
			lclNoteToolbarDefaults.SetNotateID(NXID);
		}

		internal void ClearNotateID()
		{
			NotateId = IntPtr.Zero;
			lclStampToolbarDefaults.ClearNotateID();
			lclTextToolbarDefaults.ClearNotateID();
			lclButtonToolbarDefaults.ClearNotateID();
			lclImageToolbarDefaults.ClearNotateID();
			lclLineToolbarDefaults.ClearNotateID();
			lclFreehandToolbarDefaults.ClearNotateID();
			lclPolyLineToolbarDefaults.ClearNotateID();
			lclPolygonToolbarDefaults.ClearNotateID();
			lclRectangleToolbarDefaults.ClearNotateID();
			lclEllipseToolbarDefaults.ClearNotateID();
			lclRulerToolbarDefaults.ClearNotateID();
			lclProtractorToolbarDefaults.ClearNotateID();
			lclBlockHighlightToolbarDefaults.ClearNotateID();
			lclNoteToolbarDefaults.ClearNotateID();
		}

		#region Properties
		/// <summary>
		/// The ToolbarHeight property specifies the height (in pixels) of the
		/// default Toolbar.  This height is the additional toolbar bar height separate
		/// from the control height.  The height of the Toolbar can be larger or smaller
		/// than the height of the NotateXpress control.
		/// </summary>
		public int ToolbarHeight
		{
			get 
			{ 
				// When detached, the getter reports error 3100 and returns 0, and the setter
				// discards the value.
				if (NotateId != IntPtr.Zero)
				{
					int height;
					int ret;
					ret = WorkerImports.WrkrGetToolbarHeight(NotateId, out height);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
					return height;
				}
				else
					ErrorHandler.HandleNotateError(3100);
				return 0;
			}
			set 
			{ 
				if (NotateId != IntPtr.Zero)
				{
					int ret;
					ret = WorkerImports.WrkrSetToolbarHeight(NotateId, value);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// The ToolbarWidth property specifies the width (in pixels) of the default toolbar.
		/// This width is the additional toolbar width separate from the control width.
		/// The width of the Toolbar can be larger or smaller than the width of the
		/// NotateXpress control.
		/// </summary>
		public int ToolbarWidth
		{
			get 
			{ 
				// Same detached behaviour as ToolbarHeight: error 3100, then 0.
				if (NotateId != IntPtr.Zero)
				{
					int width;
					int ret;
					ret = WorkerImports.WrkrGetToolbarWidth(NotateId, out width);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
					return width;
				}
				else
					ErrorHandler.HandleNotateError(3100);
				return 0;
			}
			set 
			{ 
				if (NotateId != IntPtr.Zero)
				{
					int ret;
					ret = WorkerImports.WrkrSetToolbarWidth(NotateId, value);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// The ToolbarActivated property determines whether the NotateXpress toolbar 
		/// should be activated or not.  
		/// </summary>
		public bool ToolbarActivated
		{
			get 
			{ 
				// When detached, the getter reports error 3100 and returns false.
				if (NotateId != IntPtr.Zero)
				{
					bool status;
					int ret;
					ret = WorkerImports.WrkrGetToolbarActivated(NotateId, out status);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
					return status;
				}
				else
					ErrorHandler.HandleNotateError(3100);
				return false;
			}
			set 
			{ 
				if (NotateId != IntPtr.Zero)
				{
					int ret;
					ret = WorkerImports.WrkrSetToolbarActivated(NotateId, value);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// The ToolbarIconSize property specifies whether the toolbar icons
		/// should be large or small.
		/// </summary>
		public ToolbarIconSize ToolbarIconSize
		{
			// The engine stores two flags, and large takes precedence. For example, large=true
			// with small=true gives Large, large=false with small=false gives Medium, and
			// large=false with small=true gives Small.
			get 
			{ 
				if (NotateId != IntPtr.Zero)
				{
					bool large;
					int ret;
					ret = WorkerImports.WrkrGetLargeIcons(NotateId, out large);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
					bool small;
					ret = WorkerImports.WrkrGetSmallIcons(NotateId,out small);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);

					if (large)
						return ToolbarIconSize.Large;
					else
					{
						if (!small)
							return ToolbarIconSize.Medium;
						else
							return ToolbarIconSize.Small;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
				// Reached only on the detached path, after error 3100 has been reported.
				return ToolbarIconSize.Large;
			}
			set 
			{ 
				if (NotateId != IntPtr.Zero)
				{
					// Medium leaves both flags false. Any value not named in the switch does the
					// same, so it ends up read back as Medium. The large flag is written before
					// the small one.
					bool large = false;
					bool small = false;
					switch(value)
					{
						case ToolbarIconSize.Large:
							large = true;
							break;
						case ToolbarIconSize.Small:
							small = true;
							break;
					}
					int ret;
					ret = WorkerImports.WrkrSetLargeIcons(NotateId, large);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
					ret = WorkerImports.WrkrSetSmallIcons(NotateId,small);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// The ToolbarWindowHandle returns the handle of the Toolbar window when the
		/// toolbar is activated, otherwise it return zero.
		/// </summary>
		public int ToolbarWindowHandle
		{
			// The handle is returned as an int. The setter ignores its value, so in effect the
			// property can only be read.
			get
			{ 
				if (NotateId != IntPtr.Zero)
				{
					int handle;
					int ret;
					ret = WorkerImports.WrkrGetToolbarHwnd(NotateId, out handle);
					if (ret != 0)
						ErrorHandler.HandleNotateError(ret);
					return handle;
				}
				else
					ErrorHandler.HandleNotateError(3100);
				return 0;
			}
			set
			{}
		}
		#endregion

		#region Defaults
		/// <summary>
		/// The StampToolbarDefaults property allows access to setting the defaults properties
		/// stamp tool.
		/// </summary>
		public StampToolbarDefaults StampToolbarDefaults
		{
			get
			{
				return lclStampToolbarDefaults;
			}
			set
			{
				lclStampToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The TextToolbarDefaults property allows access to setting the defaults properties
		/// for the Text tool.
		/// </summary>
		public TextToolbarDefaults TextToolbarDefaults
		{
			get
			{
				return lclTextToolbarDefaults;
			}
			set
			{
				lclTextToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The ButtonToolbarDefaults property allows access to setting the defaults properties
		/// for the Button tool.
		/// </summary>
		public ButtonToolbarDefaults ButtonToolbarDefaults
		{
			get
			{
				return lclButtonToolbarDefaults;
			}
			set
			{
				lclButtonToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The ImageToolbarDefaults property allows access to setting the defaults properties
		/// for the Image tool.
		/// </summary>
		public ImageToolbarDefaults ImageToolbarDefaults
		{
			get
			{
				return lclImageToolbarDefaults;
			}
			set
			{
				lclImageToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The LineToolbarDefaults property allows access to setting the defaults properties
		/// for the Line tool.
		/// </summary>
		public LineToolbarDefaults LineToolbarDefaults
		{
			get
			{
				return lclLineToolbarDefaults;
			}
			set
			{
				lclLineToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The FreehandToolbarDefaults property allows access to setting the defaults properties
		/// for the Freehand tool.
		/// </summary>
		public FreehandToolbarDefaults FreehandToolbarDefaults
		{
			get
			{
				return lclFreehandToolbarDefaults;
			}
			set
			{
				lclFreehandToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The PolyLineToolbarDefaults property allows access to setting the defaults properties
		/// for the PolyLine tool.
		/// </summary>
		public PolyLineToolbarDefaults PolyLineToolbarDefaults
		{
			get
			{
				return lclPolyLineToolbarDefaults;
			}
			set
			{
				lclPolyLineToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The PolygonToolbarDefaults property allows access to setting the defaults properties
		/// for the Polygon tool.
		/// </summary>
		public PolygonToolbarDefaults PolygonToolbarDefaults
		{
			get
			{
				return lclPolygonToolbarDefaults;
			}
			set
			{
				lclPolygonToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The RectangleToolbarDefaults property allows access to setting the defaults properties
		/// for the Rectangle tool.
		/// </summary>
		public RectangleToolbarDefaults RectangleToolbarDefaults
		{
			get
			{
				return lclRectangleToolbarDefaults;
			}
			set
			{
				lclRectangleToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The EllipseToolbarDefaults property allows access to setting the defaults properties
		/// for the Ellipse tool.
		/// </summary>
		public EllipseToolbarDefaults EllipseToolbarDefaults
		{
			get
			{
				return lclEllipseToolbarDefaults;
			}
			set
			{
				lclEllipseToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The RulerToolbarDefaults property allows access to setting the defaults properties
		/// for the Ruler tool.
		/// </summary>
		public RulerToolbarDefaults RulerToolbarDefaults
		{
			get
			{
				return lclRulerToolbarDefaults;
			}
			set
			{
				lclRulerToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The ProtractorToolbarDefaults property allows access to setting the defaults properties
		/// for the Protractore tool.
		/// </summary>
		public ProtractorToolbarDefaults ProtractorToolbarDefaults
		{
			get
			{
				return lclProtractorToolbarDefaults;
			}
			set
			{
				lclProtractorToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The BlockHighlightToolbarDefaults property allows access to setting the defaults properties
		/// for the BlockHighlight tool.
		/// </summary>
		public BlockHighlightToolbarDefaults BlockHighlightToolbarDefaults
		{
			get
			{
				return lclBlockHighlightToolbarDefaults;
			}
			set
			{
				lclBlockHighlightToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The NoteToolbarDefaults property allows access to setting the defaults properties
		/// for the Note tool.
		/// </summary>
		public NoteToolbarDefaults NoteToolbarDefaults
		{
			get
			{
				return lclNoteToolbarDefaults;
			}
			set
			{
				lclNoteToolbarDefaults = value;
			}
		}

		/// <summary>
		/// The SetToolTip method sets the tooltip for a tool.
		/// </summary>
		/// <param name="tool">Identifies the tool</param>
		/// <param name="toolTip">The tooltip for the specified tool.</param>
		public void SetToolTip(AnnotationTool tool, string toolTip)
		{
			// Tooltips are keyed by tool only, with no layer, so one tooltip applies to that tool
			// on every layer.
			int ret;
			ret = WorkerImports.WrkrToolbarSetToolTip(NotateId,(int)tool, toolTip);
			if (ret != 0)
				ErrorHandler.HandleNotateError(ret);
		}

		/// <summary>
		/// The GetToolTip method returns the tooltip for a tool.
		/// </summary>
		/// <param name="tool">Identifies the tool</param>
		/// <returns>The tooltip for the specified tool.</returns>
		public string GetToolTip(AnnotationTool tool)
		{
			string toolTip;
			int ret;
			// The string comes back from the engine through the out parameter and is returned
			// unchanged.
			ret = WorkerImports.WrkrToolbarGetToolTip(NotateId,(int)tool, out toolTip);
			if (ret != 0)
				ErrorHandler.HandleNotateError(ret);
			return toolTip;
		}
		#endregion
	}
}
