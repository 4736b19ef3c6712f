/*
 * Wraps a native annotation engine, reached through WorkerImports, in a Windows Forms component.
 * Initialize creates one native instance, registers a managed callback for each event category and
 * binds the LayerCollection and ToolbarDefaults to that instance's id. Native callbacks arrive in
 * the On handlers, which turn raw layer, sequence and group ids into Layer, Element and Group
 * objects from the managed collections and raise .NET events with the argument classes declared
 * first. OnRunMode also keeps those collections in step with the native side, even while events
 * are suppressed. Properties and methods forward to worker calls keyed by NotateId, and any result
 * other than NOERROR goes to ErrorHandler.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using Drarivan.Common.Net;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Drarivan.NotateXpressSdk
{
	// START DECLARATIONS
	#region EventArgs

	public class ClickEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;

		/// <summary>
		/// The dispatcher fills Layer by passing the worker's layer id to Layers.FindLayerID, then
		/// looks up Element inside that layer by the reported sequence number.
		/// </summary>
		public Layer Layer {	get {return layer;} 	set {layer = value;}	}
		public Element Element {	get {return element;} 	set {element = value;}	}
	}
	// End of ClickEventArgs

	public class MouseDownEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;
		/// <summary>
		/// Holds Left, Right or Middle when the worker reports button code 1, 2 or 4. Any other
		/// code leaves it at MouseButtons.None, the value 0 assigned first.
		/// </summary>
		private System.Windows.Forms.MouseButtons mousebutton;
		/// <summary>
		/// Copied unchanged from the callback's second parameter. Nothing here splits it into
		/// separate key flags, so handlers must interpret the raw integer themselves.
		/// </summary>
		private int shift;
		/// <summary>
		/// X and Y are the callback's third and fourth parameters, stored as integers with no
		/// coordinate conversion applied.
		/// </summary>
		private int x;
		private int y;

		/// <summary>
		/// Layer comes from FindLayerID. Element comes from that layer's Elements by sequence
		/// number, looked up before the button code is mapped.
		/// </summary>
		public Layer Layer {	get {return layer;} 	set {layer = value;}	}
		public Element Element {	get {return element;} 	set {element = value;}	}
		public System.Windows.Forms.MouseButtons MouseButtons {	get {return mousebutton;} 	set {mousebutton = value;}	}
		public int Shift {	get {return shift;} 	set {shift = value;}	}
		public int X {	get {return x;} 	set {x = value;}	}
		public int Y {	get {return y;} 	set {y = value;}	}
	}
	// End of MouseDownEventArgs

	public class MouseUpEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;
		/// <summary>
		/// Uses the same button mapping as MouseDownEventArgs: codes 1, 2 and 4 become Left, Right
		/// and Middle, and anything else stays None.
		/// </summary>
		private System.Windows.Forms.MouseButtons mousebutton;
		private int shift;
		private int x;
		private int y;

		public Layer Layer {	get {return layer;} 	set {layer = value;}	}
		public Element Element {	get {return element;} 	set {element = value;}	}
		public System.Windows.Forms.MouseButtons MouseButtons {	get {return mousebutton;} 	set {mousebutton = value;}	}
		/// <summary>
		/// Shift, X and Y are copied from the worker's Parm2, Parm3 and Parm4 in that order, the
		/// same as for a mouse-down.
		/// </summary>
		public int Shift {	get {return shift;} 	set {shift = value;}	}
		public int X {	get {return x;} 	set {x = value;}	}
		public int Y {	get {return y;} 	set {y = value;}	}
	}
	// End of MouseUpEventArgs

	public class DoubleClickEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;

		/// <summary>
		/// Filled by the same layer and element lookups as a single click. Only the EventType the
		/// worker reports tells the two apart.
		/// </summary>
		public Layer Layer {	get {return layer;} 	set {layer = value;}	}
		public Element Element {	get {return element;} 	set {element = value;}	}
	}
	// End of DoubleClickEventArgs

	public class ContextMenuEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;

		/// <summary>
		/// Raised for EventType.RightClick, not for a menu choice. Items picked from a menu arrive
		/// through MenuEventArgs instead.
		/// </summary>
		public Layer Layer {	get {return layer;} 	set {layer = value;}	}
		public Element Element {	get {return element;} 	set {element = value;}	}
	}
	// End of ContextMenuEventArgs

	public class MouseMoveEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;
		/// <summary>
		/// Uses the same exact-match mapping, so a report of several buttons held at once, such as
		/// code 3 for 1 plus 2, yields None rather than a combination.
		/// </summary>
		private System.Windows.Forms.MouseButtons mousebutton;
		private int shift;
		private int x;
		private int y;

		public Layer Layer {	get {return layer;} 	set {layer = value;}	}
		public Element Element {	get {return element;} 	set {element = value;}	}
		public System.Windows.Forms.MouseButtons MouseButtons {	get {return mousebutton;} 	set {mousebutton = value;}	}
		/// <summary>
		/// For mouse moves, Shift, X and Y are again Parm2, Parm3 and Parm4, so handlers receive
		/// integer positions as the worker supplied them.
		/// </summary>
		public int Shift {	get {return shift;} 	set {shift = value;}	}
		public int X {	get {return x;} 	set {x = value;}	}
		public int Y {	get {return y;} 	set {y = value;}	}
	}
	// End of MouseMoveEventArgs

	public class GetLayerPasswordEventArgs : EventArgs
	{
		/// <summary>
		/// Name of the layer the worker is asking about, passed through from the callback.
		/// </summary>
		private string lname;
		/// <summary>
		/// Starts as an empty string. Whatever a handler leaves here is written back to the
		/// worker's ref argument once the event returns.
		/// </summary>
		private string lpass;

		public string LayerName {	get {return lname;} 	set {lname = value;}	}
		public string LayerPassword {	get {return lpass;} 	set {lpass = value;}	}
	}
	// End of GetLayerPasswordEventArgs

	public class UserDrawEventArgs:EventArgs
	{
		/// <summary>
		/// Device context handle kept as a 32-bit integer exactly as the callback passed it. The
		/// args class does no drawing itself.
		/// </summary>
		private int handle;
		private int x,y;
		/// <summary>
		/// Width and Height, like X and Y, are the callback's integers with no scaling applied.
		/// </summary>
		private int width;
		private int height;
		private Layer layer;
		private Element element;
		/// <summary>
		/// Forwarded untouched from the callback's last argument.
		/// </summary>
		private int user;

		public int HandleDeviceContext{ get { return handle; } set { handle = value; } }
		public int X{ get { return x; } set { x = value; } }
		public int Y{ get { return y; } set { y = value; } }
		public int Width{ get { return width; } set { width = value; } }
		public int Height{ get { return height; } set { height = value; } }
		public Layer Layer{ get { return layer; } set { layer = value; } }
		public Element Element{ get { return element; } set { element = value; } }
		public int UserLong{ get { return user; } set { user = value; } }
	}
	// End of UserDrawEventArgs

	public class CurrentLayerChangeEventArgs:EventArgs
	{
		/// <summary>
		/// Resolved from the worker's layer handle through FindLayerID at the moment of the change.
		/// </summary>
		private Layer layer;

		public Layer Layer{ get { return layer; } set { layer=value; } }
	}
	// End of CurrentLayerChangeEventArgs

	public class ItemChangedEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;
		/// <summary>
		/// The worker's attribute code cast straight to NotateTrait. A code with no matching member
		/// still arrives as its numeric enum value, because a C# enum cast does not validate.
		/// </summary>
		private NotateTrait attr;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
		public NotateTrait Attribute{ get { return attr; } set { attr=value; } }
	}
	// End of ItemChangedEventArgs

	public class UserGroupCreatedEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// OnUserGroupCreated adds a group the layer does not yet hold to Layer.Groups before
		/// filling this in.
		/// </summary>
		private Group group;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Group Group{ get { return group; } set { group=value; } }
	}
	// End of UserGroupCreatedEventArgs

	public class UserGroupDestroyedEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// Comes from a plain lookup. Unlike the created case, nothing is added to or removed from
		/// the layer's Groups collection when this is filled.
		/// </summary>
		private Group group;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Group Group{ get { return group; } set { group=value; } }
	}
	// End of UserGroupDestroyedEventArgs

	public class MenuEventArgs:EventArgs
	{
		/// <summary>
		/// The worker's menu code cast to MenuType. OnMenuSelect uses it to decide whether Layer
		/// and Element get filled.
		/// </summary>
		private MenuType menu;
		/// <summary>
		/// The worker's tool code cast to AnnotationTool without validation.
		/// </summary>
		private AnnotationTool tool;
		/// <summary>
		/// TopMenuId and SubMenuId are the item ids as the callback reports them, the same kind of
		/// ids that MenuAddItem and the other Menu methods take.
		/// </summary>
		private int topid;
		private int subid;
		/// <summary>
		/// User1 and User2 are handed over unchanged from the callback's user arguments.
		/// </summary>
		private int user1;
		private int user2;
		/// <summary>
		/// Layer and Element are looked up only when Menu is MenuType.Context. For any other menu
		/// type both are set to null.
		/// </summary>
		private Layer layer;
		private Element element;

		public MenuType Menu{ get { return menu; } set { menu=value; } }
		public AnnotationTool Tool{ get { return tool; } set { tool=value; } }
		public int TopMenuId{ get { return topid; } set { topid=value; } }
		public int SubMenuId{ get { return subid; } set { subid=value; } }
		public int User1{ get { return user1; } set { user1=value; } }
		public int User2{ get { return user2; } set { user2=value; } }
		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of MenuEventArgs

	// One class with the ToolbarEventArgs of Toolbar.cs, which declares the same Tool and Layer
	// properties; they are built from there.
	public partial class ToolbarEventArgs:EventArgs
	{
		private AnnotationTool tool;
		private Layer layer;
	}
	// End of ToolbarEventArgs

	public class LayerRestoredEventArgs:EventArgs
	{
		/// <summary>
		/// Resolved by FindLayerID from the handle the worker reports once the layer is restored.
		/// </summary>
		private Layer layer;
		public Layer Layer{ get { return layer; } set { layer=value; } }
	}
	// End of LayerRestoredEventArgs

	public class AnnotationAddedEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// Element is set only after the dispatcher confirms the layer exists and the element is
		/// already in its Elements collection.
		/// </summary>
		private Element element;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of AnnotationAddedEventArgs

	public class AnnotationMovedEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// Filled from the layer and sequence number of the moved annotation at the time the Move
		/// event is dispatched.
		/// </summary>
		private Element element;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of AnnotationMovedEventArgs

	public class AnnotationDeletedEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// Looked up before the element is removed from its layer, so handlers still get the
		/// Element object that is being deleted.
		/// </summary>
		private Element element;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of AnnotationDeletedEventArgs

	public class AnnotationSelectedEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// Filled when the worker reports EventType.Select. The matching Deselect raises
		/// AnnotationEndSelected with plain EventArgs instead.
		/// </summary>
		private Element element;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of AnnotationSelectedEventArgs

	public class TextEditStartEventArgs:EventArgs
	{
		private Layer layer;
		/// <summary>
		/// Start and end of a text edit carry the same pair of lookups, taken when each event is
		/// dispatched.
		/// </summary>
		private Element element;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of TextEditStartEventArgs

	public class TextEditEndEventArgs:EventArgs
	{
		private Layer layer;
		private Element element;

		public Layer Layer{ get { return layer; } set { layer=value; } }
		public Element Element{ get { return element; } set { element=value; } }
	}
	// End of TextEditEndEventArgs

	public class GroupSelectedEventArgs:EventArgs
	{
		/// <summary>
		/// GroupSelectedEventArgs is raised only for a nonzero group id. A zero id means
		/// deselection and uses GroupDeselected instead.
		/// </summary>
		private Group group;

		public Group Group{ get { return group; } set { group=value; } }
	}
	// End of GroupSelectedEventArgs

	public class DroppedEventArgs:EventArgs
	{
		/// <summary>
		/// The dropped payload as the worker's string, passed through without parsing.
		/// </summary>
		private string dropdata;
		public string DroppedData{ get { return dropdata; } set { dropdata=value; } }
	}
	// End of DroppedEventArgs

	public class MappingInputEventArgs:EventArgs
	{
		/// <summary>
		/// X and Y are the double coordinates to map. NewX and NewY start at the values the worker
		/// supplied and are copied back after handlers run, so a handler converts a point by
		/// assigning them.
		/// </summary>
		private double x, y;
		private int newx, newy;
		public double X { get { return x; } set { x=value; } }
		public double Y { get { return y; } set { y=value; } }
		public int NewX { get { return newx; } set { newx=value; } }
		public int NewY { get { return newy; } set { newy=value; } }
	}
	// End of MappingInputEventArgs

	public class MappingOutputEventArgs:EventArgs
	{
		private int x, y;
		/// <summary>
		/// The reverse of input mapping: integer X and Y come in, and handlers write double results
		/// into NewX and NewY, which return to the worker through ref arguments.
		/// </summary>
		private double newx, newy;
		public int X { get { return x; } set { x=value; } }
		public int Y { get { return y; } set { y=value; } }
		public double NewX { get { return newx; } set { newx=value; } }
		public double NewY { get { return newy; } set { newy=value; } }
	}
	// End of MappingOutputEventArgs

	// One class with the ToolbarOpenEventArgs of Toolbar.cs, which declares the same Handle
	// property; it is built from there.
	public partial class ToolbarOpenEventArgs:EventArgs
	{
		/// <summary>
		/// OnToolbarOpen fills the Handle property from the window handle passed as the callback's
		/// second argument.
		/// </summary>
		private IntPtr h;
	}
	// End of ToolbarOpenEventArgs

	public class AnnotationsChangedEventArgs:EventArgs
	{
	}
	// End of AnnotationsChangedEventArgs

	#endregion EventArgs

	// Main NotateXpress class
	[ToolboxBitmap(typeof(NotateXpress), "NotateXpress.ico")]
	public class NotateXpress : Component
	{
		/// <summary>
		/// Created once in Initialize and cleared and refilled in place by OnLayersCollection.
		/// Every event handler resolves native layer ids against it.
		/// </summary>
		private LayerCollection lclLayers;
		/// <summary>
		/// Bound to NotateId in Initialize and unbound in Dispose. The public setter replaces it
		/// without binding the new object to the instance.
		/// </summary>
		private ToolbarDefaults lclToolbarDefaults;

		/// <summary>
		/// Passed as the last argument of every event registration in Initialize and in Dispose.
		/// The value is never changed.
		/// </summary>
		private int USELESS_PARAM = 17;
		/// <summary>
		/// Zero pointer given as the extra argument when the design-mode callback is registered.
		/// </summary>
		private IntPtr USELESS_PTR = IntPtr.Zero;
		/// <summary>
		/// Native instance id. Zero before creation and after Dispose, and every worker call made
		/// after creation passes it.
		/// </summary>
		private IntPtr NotateId = IntPtr.Zero;
		/// <summary>
		/// Receives the id from WrkrCreateANotate, which is then copied into NotateId.
		/// </summary>
		private IntPtr pNotateId;
		/// <summary>
		/// True only while a nonzero client window is attached. ClientWindow's setter and
		/// ClientDisconnect change it, and OnRunMode raises no events while it is false.
		/// </summary>
		private bool connected = false;

		/// <summary>
		/// Serializes Initialize and Dispose against each other. The callbacks, properties and
		/// methods do not take this lock.
		/// </summary>
		private Object thisLock = new Object();

		#region Event Handler delegates

		/// <summary>
		/// One delegate type per public event. Events with no payload, such as Stamping or
		/// ToolbarClose, use plain EventArgs.
		/// </summary>
		public delegate void MouseDownEventHandler(object sender, MouseDownEventArgs e);
		public delegate void MouseUpEventHandler(object sender, MouseUpEventArgs e);
		public delegate void ClickEventHandler(object sender, ClickEventArgs e);
		public delegate void DoubleClickEventHandler(object sender, DoubleClickEventArgs e);
		public delegate void ContextMenuEventHandler(object sender, ContextMenuEventArgs e);
		public delegate void MouseMoveEventHandler(object sender, MouseMoveEventArgs e);
		public delegate void GetLayerPasswordEventHandler(object sender, GetLayerPasswordEventArgs e);
		public delegate void UserDrawEventHandler(object sender, UserDrawEventArgs e);
		public delegate void CurrentLayerChangeEventHandler(object sender, CurrentLayerChangeEventArgs e);
		public delegate void ItemChangedEventHandler(object sender, ItemChangedEventArgs e);
		public delegate void UserGroupCreatedEventHandler(object sender, UserGroupCreatedEventArgs e);
		public delegate void UserGroupDestroyedEventHandler(object sender, UserGroupDestroyedEventArgs e);
		public delegate void MenuEventHandler(object sender, MenuEventArgs e);
		public delegate void ToolbarEventHandler(object sender, ToolbarEventArgs e);
		public delegate void LayerRestoredEventHandler(object sender, LayerRestoredEventArgs e);
		public delegate void AnnotationAddedEventHandler(object sender, AnnotationAddedEventArgs e);
		public delegate void AnnotationMovedEventHandler(object sender, AnnotationMovedEventArgs e);
		public delegate void AnnotationDeletedEventHandler(object sender, AnnotationDeletedEventArgs e);
		public delegate void AnnotationSelectedEventHandler(object sender, AnnotationSelectedEventArgs e);
		public delegate void AnnotationEndSelectedEventHandler(object sender, EventArgs e);
		public delegate void TextEditStartEventHandler(object sender, TextEditStartEventArgs e);
		public delegate void TextEditEndEventHandler(object sender, TextEditEndEventArgs e);
		public delegate void GroupSelectedEventHandler(object sender, GroupSelectedEventArgs e);
		public delegate void StampingEventHandler(object sender, EventArgs e);
		public delegate void DroppedEventHandler(object sender, DroppedEventArgs e);
		public delegate void MappingInputEventHandler(object sender, MappingInputEventArgs e);
		public delegate void MappingOutputEventHandler(object sender, MappingOutputEventArgs e);
		public delegate void GroupDeselectedEventHandler(object sender, EventArgs e);
		public delegate void ToolbarCloseEventHandler(object sender, EventArgs e);
		public delegate void ToolbarOpenEventHandler(object sender, ToolbarOpenEventArgs e);
		public delegate void AnnotationsChangedEventHandler(object sender, AnnotationsChangedEventArgs e);

		#endregion Event Handler delegates

		// START CONSTRUCTORS/DESTRUCTORS

		public NotateXpress() : base()
		{
			// Creates the native instance immediately, so constructing the component requires the
			// worker library to load successfully.
			Initialize(null);
		}

		public NotateXpress(System.ComponentModel.IContainer container) : base()
		{
			// Same setup, after which the component is added to the container so that disposing
			// the container also disposes this component.
			Initialize(container);
		}

		private void Initialize(System.ComponentModel.IContainer container) 
		{
			// The whole setup runs under the lock, so a concurrent Dispose cannot see a
			// half-registered instance.
			lock(thisLock) 
			{
				// The WorkerImports instance created here is not stored. Only the static members
				// used below matter.
				new WorkerImports();
				// Loading comes first because every step after it calls into the worker.
				WorkerImports.LoadWorkerDllFromResource();

				// The id returned here names this component's native instance in every later call.
				WorkerImports.WrkrCreateANotate(out pNotateId);
				NotateId = pNotateId;

				// Set up design mode
				ptrDesignRun = new WorkerImports.DesignRunProc(OnDesignRun);
				// Lets the worker ask whether the component is being designed. OnDesignRun answers
				// from Component.DesignMode.
				WorkerImports.SetDesignRun(NotateId, ptrDesignRun, USELESS_PTR);

				WorkerImports.WrkrSetupContextPtr(NotateId);

				ptrLayersCollectionProc = new WorkerImports.LayersCollectionProc(OnLayersCollection);
				// Registers OnLayersCollection, which rebuilds Layers from the worker's layer list
				// whenever the worker calls it. The literal 17 is passed as the extra argument.
				WorkerImports.WrkrSetLayersCollectionProc(NotateId, ptrLayersCollectionProc, 17);

				// Set up events
				ptrRunmodeEventProc = new WorkerImports.RunmodeEventProc(OnRunMode);
				// Each delegate is kept in a field rather than a local, so the garbage collector
				// cannot reclaim it while the worker still holds the function pointer made from
				// it.
				ptrGetLayerPasswordEventProc = new WorkerImports.GetLayerPasswordEventProc(OnGetLayerPassword);
				ptrUserDrawEventProc = new WorkerImports.UserDrawEventProc(OnUserDraw);
				ptrStampingEventProc = new WorkerImports.StampingEventProc(OnStamping);
				ptrCurrentLayerChangeEventProc = new WorkerImports.CurrentLayerChangeEventProc(OnCurrentLayerChange);
				ptrItemChangedEventProc = new WorkerImports.ItemChangedEventProc(OnItemChanged);
				ptrUserGroupCreatedEventProc = new WorkerImports.UserGroupCreatedEventProc(OnUserGroupCreated);
				ptrUserGroupDestroyedEventProc = new WorkerImports.UserGroupDestroyedEventProc(OnUserGroupDestroyed);
				ptrMenuEventProc = new WorkerImports.MenuEventProc(OnMenuSelect);
				ptrToolbarEventProc = new WorkerImports.ToolbarEventProc(OnToolbarSelect);
				ptrLayerRestoredEventProc = new WorkerImports.LayerRestoredEventProc(OnLayerRestored);
				ptrDroppedEventProc = new WorkerImports.DroppedEventProc(OnDropped);
				ptrMappingInputEventProc = new WorkerImports.MappingInputEventProc(OnMappingInput);
				ptrMappingOutputEventProc = new WorkerImports.MappingOutputEventProc(OnMappingOutput);
				ptrToolbarCloseEventProc = new WorkerImports.ToolbarCloseEventProc(OnToolbarClose);
				ptrToolbarOpenEventProc = new WorkerImports.ToolbarOpenEventProc(OnToolbarOpen);
				ptrAnnotationsChangedEventProc = new WorkerImports.AnnotationsChangedEventProc(OnAnnotationsChnaged);

				// Attach events to Notate
				WorkerImports.WrkrSetRunmodeEvent(NotateId, (int)RunmodeTypes.RunModeEvents, ptrRunmodeEventProc, USELESS_PARAM);
				// Each registration pairs one RunmodeTypes category with its delegate. Dispose
				// repeats this same list with null delegates, so a new event category must be
				// added in both places.
				WorkerImports.WrkrSetGetLayerPasswordEvent(NotateId, (int)RunmodeTypes.GetLayerPasswordEvents, ptrGetLayerPasswordEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetUserDrawEvent(NotateId, (int)RunmodeTypes.UserDrawEvents, ptrUserDrawEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetStampingEvent(NotateId, (int)RunmodeTypes.StampingEvents, ptrStampingEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetCurrentLayerChangeEvent(NotateId, (int)RunmodeTypes.CurrentLayerChangeEvents, ptrCurrentLayerChangeEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetItemChangedEvent(NotateId, (int)RunmodeTypes.ItemChangedEvents, ptrItemChangedEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetUserGroupCreatedEvent(NotateId, (int)RunmodeTypes.UserGroupCreatedEvents, ptrUserGroupCreatedEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetUserGroupDestroyedEvent(NotateId, (int)RunmodeTypes.UserGroupDestroyedEvents, ptrUserGroupDestroyedEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetMenuEvent(NotateId, (int)RunmodeTypes.MenuEvents, ptrMenuEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetToolbarEvent(NotateId, (int)RunmodeTypes.ToolbarEvents, ptrToolbarEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetLayerRestoredEvent(NotateId, (int)RunmodeTypes.LayerRestoredEvents, ptrLayerRestoredEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetDroppedEvent(NotateId, (int)RunmodeTypes.DroppedEvents, ptrDroppedEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetMappingInputEvent(NotateId, (int)RunmodeTypes.MappingInputEvents, ptrMappingInputEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetMappingOutputEvent(NotateId, (int)RunmodeTypes.MappingOutputEvents, ptrMappingOutputEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetToolbarCloseEvent(NotateId, (int)RunmodeTypes.ToolbarCloseEvents, ptrToolbarCloseEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetToolbarOpenEvent(NotateId, (int)RunmodeTypes.ToolbarOpenEvents, ptrToolbarOpenEventProc, USELESS_PARAM);
				WorkerImports.WrkrSetAnnotationsChangedEvent(NotateId, (int)RunmodeTypes.AnnotationsChangedEvents, ptrAnnotationsChangedEventProc, USELESS_PARAM);

				// Create objects
				lclToolbarDefaults = new ToolbarDefaults();
				// Binding ToolbarDefaults here lets its own worker calls reach this instance.
				lclToolbarDefaults.SetNotateID(NotateId);

				// Layers starts empty. It is filled when the worker calls OnLayersCollection or
				// OnRunMode reports LayerAdd and Add events.
				lclLayers = new LayerCollection();
				Layers.SetNotateID(NotateId);
				// Gives the collection a back reference to this component. Dispose clears it with
				// SetParent(null).
				Layers.SetParent(this);

				if (container != null) 
				{
					// Done last, so the container only ever holds a fully set-up component.
					container.Add(this);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Shares the lock with Initialize so creation and teardown never interleave.
			lock(thisLock) 
			{
				// Only a live instance is unregistered and destroyed. A second Dispose skips the
				// worker calls and only repeats the unbinding below.
				if (NotateId != IntPtr.Zero) 
				{
					// Release events
					ptrRunmodeEventProc = null;
					// The fields are cleared first so that the same registration calls as in
					// Initialize now hand the worker null callbacks, detaching every event before
					// the instance is destroyed.
					ptrGetLayerPasswordEventProc = null;
					ptrUserDrawEventProc = null;
					ptrStampingEventProc = null;
					ptrCurrentLayerChangeEventProc = null;
					ptrItemChangedEventProc = null;
					ptrUserGroupCreatedEventProc = null;
					ptrUserGroupDestroyedEventProc = null;
					ptrMenuEventProc = null;
					ptrToolbarEventProc = null;
					ptrLayerRestoredEventProc = null;
					ptrDroppedEventProc = null;
					ptrMappingInputEventProc = null;
					ptrMappingOutputEventProc = null;
					ptrToolbarCloseEventProc = null;
					ptrToolbarOpenEventProc = null;
					ptrAnnotationsChangedEventProc = null;
					WorkerImports.WrkrSetRunmodeEvent(NotateId, (int)RunmodeTypes.RunModeEvents, ptrRunmodeEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetGetLayerPasswordEvent(NotateId, (int)RunmodeTypes.GetLayerPasswordEvents, ptrGetLayerPasswordEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetUserDrawEvent(NotateId, (int)RunmodeTypes.UserDrawEvents, ptrUserDrawEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetStampingEvent(NotateId, (int)RunmodeTypes.StampingEvents, ptrStampingEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetCurrentLayerChangeEvent(NotateId, (int)RunmodeTypes.CurrentLayerChangeEvents, ptrCurrentLayerChangeEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetItemChangedEvent(NotateId, (int)RunmodeTypes.ItemChangedEvents, ptrItemChangedEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetUserGroupCreatedEvent(NotateId, (int)RunmodeTypes.UserGroupCreatedEvents, ptrUserGroupCreatedEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetUserGroupDestroyedEvent(NotateId, (int)RunmodeTypes.UserGroupDestroyedEvents, ptrUserGroupDestroyedEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetMenuEvent(NotateId, (int)RunmodeTypes.MenuEvents, ptrMenuEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetToolbarEvent(NotateId, (int)RunmodeTypes.ToolbarEvents, ptrToolbarEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetLayerRestoredEvent(NotateId, (int)RunmodeTypes.LayerRestoredEvents, ptrLayerRestoredEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetDroppedEvent(NotateId, (int)RunmodeTypes.DroppedEvents, ptrDroppedEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetMappingInputEvent(NotateId, (int)RunmodeTypes.MappingInputEvents, ptrMappingInputEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetMappingOutputEvent(NotateId, (int)RunmodeTypes.MappingOutputEvents, ptrMappingOutputEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetToolbarCloseEvent(NotateId, (int)RunmodeTypes.ToolbarCloseEvents, ptrToolbarCloseEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetToolbarOpenEvent(NotateId, (int)RunmodeTypes.ToolbarOpenEvents, ptrToolbarOpenEventProc, USELESS_PARAM);
					WorkerImports.WrkrSetAnnotationsChangedEvent(NotateId, (int)RunmodeTypes.AnnotationsChangedEvents, ptrAnnotationsChangedEventProc, USELESS_PARAM);

					// The client window is detached before WrkrDestroyNotate, as ClientDisconnect
					// does. The connected flag itself is not changed here.
					WorkerImports.WrkrSetClientWindowRuntime(NotateId, 0);
					// After this call NotateId no longer names a native instance, so it is zeroed
					// at once.
					WorkerImports.WrkrDestroyNotate(NotateId);
					NotateId = IntPtr.Zero;
				}
				// These run on every Dispose call, whether or not an instance was live, and leave
				// the collections and toolbar defaults with no instance id.
				Layers.ClearNotateID();
				Layers.ClearLayerID();
				Layers.SetParent(null);
				lclToolbarDefaults.ClearNotateID();
				NotateId = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Worker callback that rebuilds Layers from native state. It walks the native layer list
		/// and creates a fresh Layer, with its elements and groups loaded, for each id.
		/// </summary>
		private int OnLayersCollection(int SpareVal)
		{
			// Binds the collection to the instance if it still has no id.
			if(lclLayers.NotateId == IntPtr.Zero)
				lclLayers.NotateId = NotateId;
			// Existing entries are cleared before enumeration, so repeated calls do not leave
			// duplicate layers.
			lclLayers.ClearInternal();

			int LayerId;
			// First/Next enumeration: a LayerId of 0 ends it, so an instance with no layers leaves
			// Layers empty.
			int Ret = WorkerImports.WrkrGetFirstLayer(NotateId, out LayerId);
			if(Ret != NotateXpressError.NOERROR)
			{
				ErrorHandler.HandleNotateError(Ret);
			}


			// if theres a layer create it and then get the next
			while(LayerId != 0)
			{
				Layer lclLayer = new Layer();
				// The new Layer gets both ids before anything is loaded, because the reloads below
				// query the worker through it.
				lclLayer.SetNotateID(NotateId);
				lclLayer.SetLayerID(LayerId);

				// Added to the collection before its contents are loaded, so layers keep the
				// worker's enumeration order.
				lclLayers.AddInternal(lclLayer);

				lclLayer.Elements.ClearInternal();
				// Elements are cleared and reloaded, then groups are reloaded, both from the
				// worker for this one layer.
				lclLayer.Elements.Reload(lclLayer);
				lclLayer.Groups.Reload(lclLayer);

				// The next id is fetched before SetParent runs, and the loop test then uses that
				// id.
				Ret = WorkerImports.WrkrGetNextLayer(NotateId, out LayerId);
				if(Ret != NotateXpressError.NOERROR)
				{
					ErrorHandler.HandleNotateError(Ret);
				}
				lclLayer.SetParent();
			}

			// The fixed value 17 is returned to the worker on every call.
			return 17;
		}

		// END CONSTRUCTORS

		// START WORKER IMPORTS

		internal WorkerImports.LayersCollectionProc ptrLayersCollectionProc;
		/// <summary>
		/// Fields that keep the callbacks alive for as long as the worker may call them. Dispose
		/// nulls and re-registers the event ones, while ptrDesignRun and ptrLayersCollectionProc
		/// stay set.
		/// </summary>
		internal WorkerImports.RunmodeEventProc ptrRunmodeEventProc;
		internal WorkerImports.GetLayerPasswordEventProc ptrGetLayerPasswordEventProc;
		internal WorkerImports.UserDrawEventProc ptrUserDrawEventProc;
		internal WorkerImports.StampingEventProc ptrStampingEventProc;
		internal WorkerImports.CurrentLayerChangeEventProc ptrCurrentLayerChangeEventProc;
		internal WorkerImports.ItemChangedEventProc ptrItemChangedEventProc;
		internal WorkerImports.UserGroupCreatedEventProc ptrUserGroupCreatedEventProc;
		internal WorkerImports.UserGroupDestroyedEventProc ptrUserGroupDestroyedEventProc;
		internal WorkerImports.MenuEventProc ptrMenuEventProc;
		internal WorkerImports.ToolbarEventProc ptrToolbarEventProc;
		internal WorkerImports.LayerRestoredEventProc ptrLayerRestoredEventProc;
		internal WorkerImports.DesignRunProc ptrDesignRun;
		internal WorkerImports.DroppedEventProc ptrDroppedEventProc;
		internal WorkerImports.MappingInputEventProc ptrMappingInputEventProc;
		internal WorkerImports.MappingOutputEventProc ptrMappingOutputEventProc;
		internal WorkerImports.ToolbarCloseEventProc ptrToolbarCloseEventProc;
		internal WorkerImports.ToolbarOpenEventProc ptrToolbarOpenEventProc;
		internal WorkerImports.AnnotationsChangedEventProc ptrAnnotationsChangedEventProc;

		// END WORKER IMPORTS

		// START EVENTS

		[Category("NotateXpress")]
		public event AnnotationsChangedEventHandler AnnotationsChanged;

		/// <summary>
		/// Raised from OnRunMode only while connected and not refusing events. Its args carry the
		/// layer and element under the click.
		/// </summary>
		[Category("NotateXpress")]
		public event ClickEventHandler Click;

		[Category("NotateXpress")]
		public event DoubleClickEventHandler DoubleClick;

		/// <summary>
		/// MouseDown, MouseMove and MouseUp all come through OnRunMode, with the button code, shift
		/// value and position copied from the callback parameters.
		/// </summary>
		[Category("NotateXpress")]
		public event MouseDownEventHandler MouseDown;

		[Category("NotateXpress")]
		public event MouseMoveEventHandler MouseMove;

		[Category("NotateXpress")]
		public event MouseUpEventHandler MouseUp;

		[Category("NotateXpress")]
		public event ContextMenuEventHandler ContextMenu;

		/// <summary>
		/// Raised from OnGetLayerPassword with no connected or refuse check. The password a handler
		/// sets is returned to the worker.
		/// </summary>
		[Category("NotateXpress")]
		public event GetLayerPasswordEventHandler RequestLayerPassword;

		/// <summary>
		/// Raised for each user-draw callback, with no connected or refuse check.
		/// </summary>
		[Category("NotateXpress")]
		public event UserDrawEventHandler UserDraw;

		[Category("NotateXpress")]
		public event StampingEventHandler Stamping;

		/// <summary>
		/// Unlike the OnRunMode events, this one checks the refuse flag but not connected.
		/// </summary>
		[Category("NotateXpress")]
		public event CurrentLayerChangeEventHandler CurrentLayerChange;

		[Category("NotateXpress")]
		public event ItemChangedEventHandler ItemChanged;

		/// <summary>
		/// A handler must be attached for a newly created group to be added to the layer's Groups
		/// collection, since OnUserGroupCreated returns early otherwise.
		/// </summary>
		[Category("NotateXpress")]
		public event UserGroupCreatedEventHandler UserGroupCreated;

		[Category("NotateXpress")]
		public event UserGroupDestroyedEventHandler UserGroupDestroyed;

		[Category("NotateXpress")]
		public event MenuEventHandler MenuSelect;

		[Category("NotateXpress")]
		public event ToolbarEventHandler ToolbarSelect;

		[Category("NotateXpress")]
		public event LayerRestoredEventHandler LayerRestored;

		/// <summary>
		/// Raised only once the new element is found in its layer's Elements, which OnRunMode's
		/// bookkeeping ensures when CreateAnElement knows the annotation type.
		/// </summary>
		[Category("NotateXpress")]
		public event AnnotationAddedEventHandler AnnotationAdded;

		[Category("NotateXpress")]
		public event AnnotationMovedEventHandler AnnotationMoved;

		/// <summary>
		/// Raised before the element is removed. Of the OnRunMode events, this is the only one
		/// gated by connected alone and not by the refuse flag.
		/// </summary>
		[Category("NotateXpress")]
		public event AnnotationDeletedEventHandler AnnotationDeleted;

		[Category("NotateXpress")]
		public event AnnotationSelectedEventHandler AnnotationSelected;

		[Category("NotateXpress")]
		public event AnnotationEndSelectedEventHandler AnnotationEndSelected;

		[Category("NotateXpress")]
		public event TextEditStartEventHandler TextEditStart;

		[Category("NotateXpress")]
		public event TextEditEndEventHandler TextEditEnd;

		/// <summary>
		/// GroupSelected and GroupDeselected share one worker event and are told apart by whether
		/// the group id is zero.
		/// </summary>
		[Category("NotateXpress")]
		public event GroupSelectedEventHandler GroupSelected;

		[Category("NotateXpress")]
		public event DroppedEventHandler Dropped;

		/// <summary>
		/// MappingInput and MappingOutput let handlers rewrite coordinates that are returned to the
		/// worker through ref arguments.
		/// </summary>
		[Category("NotateXpress")]
		public event MappingInputEventHandler MappingInput;

		[Category("NotateXpress")]
		public event MappingOutputEventHandler MappingOutput;

		[Category("NotateXpress")]
		public event GroupDeselectedEventHandler GroupDeselected;

		[Category("NotateXpress")]
		public event ToolbarCloseEventHandler ToolbarClose;

		[Category("NotateXpress")]
		public event ToolbarOpenEventHandler ToolbarOpen;

		// END EVENTS

		// START METHODS

		private bool OnDesignRun(IntPtr pNotate)
		{
			// Reports Component.DesignMode to the worker.
			return DesignMode;
		}

		/// <summary>
		/// Central dispatcher for the worker's run-mode events. Layer and SequenceNumber name the
		/// target, and Parm1 to Parm4 carry mouse data. It has three phases: raising the mouse and
		/// click events, collection bookkeeping, and raising the annotation events.
		/// </summary>
		private void OnRunMode(IntPtr Instance, int Type, int Layer, int SequenceNumber, int Parm1, int Parm2, int Parm3, int Parm4)
		{
			bool refuse;
			EventType et = (EventType)Type;

			// The refuse flag is read from the worker on each callback, and both event phases
			// consult it.
			WorkerImports.WrkrGetIsRefuseEvents(NotateId, out refuse);
			// Mouse, click and AnnotationsChanged events are raised only here. Collection
			// bookkeeping below runs regardless of this test.
			if(refuse == false && connected)
			{
				switch(et)
				{
				case EventType.Click:

					// Fire the click event, sending a ClickEventArgs event
					if(Click != null)
					{
						ClickEventArgs ce = new ClickEventArgs();

						// FindLayerID's result is used directly, so the reported layer must
						// already be in Layers.
						ce.Layer = Layers.FindLayerID(Layer);

						ce.Element = ce.Layer.Elements.FindElementID(SequenceNumber);

						Click(this, ce);
					}
					break;
				
				case EventType.MouseDown:
					// Fire the MouseDown event, sending a MouseDownEventArgs event
					if(MouseDown != null)
					{
						MouseDownEventArgs mde = new MouseDownEventArgs();

						mde.Layer = Layers.FindLayerID(Layer);

						mde.Element = mde.Layer.Elements.FindElementID(SequenceNumber);
						// Starts at None. For example, Parm1 = 2 selects Right, while Parm1 = 3
						// matches none of the three tests and stays None.
						mde.MouseButtons = 0;
						if(Parm1 == 1)
							mde.MouseButtons = System.Windows.Forms.MouseButtons.Left;
						if(Parm1 == 2)
							mde.MouseButtons = System.Windows.Forms.MouseButtons.Right;
						if(Parm1 == 4)
							mde.MouseButtons = System.Windows.Forms.MouseButtons.Middle;
						// Parm2 to Parm4 pass through as Shift, X and Y with no conversion.
						mde.Shift = Parm2;
						mde.X = Parm3;
						mde.Y = Parm4;

						MouseDown(this, mde);
					}
					break;
				case EventType.MouseUp:
					// Fire the MouseUp event, sending a MouseUpEventArgs event
					if(MouseUp != null)
					{
						MouseUpEventArgs mue = new MouseUpEventArgs();

						mue.Layer = Layers.FindLayerID(Layer);

						mue.Element = mue.Layer.Elements.FindElementID(SequenceNumber);
						mue.MouseButtons = 0;
						if(Parm1 == 1)
							mue.MouseButtons = System.Windows.Forms.MouseButtons.Left;
						if(Parm1 == 2)
							mue.MouseButtons = System.Windows.Forms.MouseButtons.Right;
						if(Parm1 == 4)
							mue.MouseButtons = System.Windows.Forms.MouseButtons.Middle;
						mue.Shift = Parm2;
						mue.X = Parm3;
						mue.Y = Parm4;

						MouseUp(this, mue);
					}
					break;
				case EventType.DoubleClick:
					// Fire the DoubleClick event, sending a DoubleClickEventArgs event
					if(DoubleClick != null)
					{
						DoubleClickEventArgs dce = new DoubleClickEventArgs();

						dce.Layer = Layers.FindLayerID(Layer);

						dce.Element = dce.Layer.Elements.FindElementID(SequenceNumber);

						DoubleClick(this, dce);
					}
					break;

                // The right-click event type is surfaced as the ContextMenu event.
                case EventType.RightClick:
					// Fire the ContextMenu event, sending a ContextMenuEventArgs event
					if(ContextMenu != null)
					{
						ContextMenuEventArgs cme = new ContextMenuEventArgs();

						cme.Layer = Layers.FindLayerID(Layer);

						cme.Element = cme.Layer.Elements.FindElementID(SequenceNumber);

						ContextMenu(this, cme);
					}
					break;

				case EventType.MouseMove:
					// Fire the MouseMove event, sending a MouseMoveEventArgs event
					if(MouseMove != null)
					{
						MouseMoveEventArgs mme = new MouseMoveEventArgs();

						mme.Layer = Layers.FindLayerID(Layer);

						mme.Element = mme.Layer.Elements.FindElementID(SequenceNumber);
						mme.MouseButtons = 0;
						if(Parm1 == 1)
							mme.MouseButtons = System.Windows.Forms.MouseButtons.Left;
						if(Parm1 == 2)
							mme.MouseButtons = System.Windows.Forms.MouseButtons.Right;
						if(Parm1 == 4)
							mme.MouseButtons = System.Windows.Forms.MouseButtons.Middle;
						mme.Shift = Parm2;
						mme.X = Parm3;
						mme.Y = Parm4;

						MouseMove(this, mme);
					}
					break;

				// The only non-mouse event in this first switch. OnAnnotationsChnaged can raise
				// the same event through its own callback.
				case EventType.AnnotationsChanged:
					// Fire annotation events
					if(AnnotationsChanged != null)
					{
						AnnotationsChangedEventArgs ace = new AnnotationsChangedEventArgs();

						AnnotationsChanged(this, ace);
					}
					break;
				}
			}

			// We need to establish deleted annotations before anything else
			if(Layers.Selected() != null )
			{
				// Someone deleted an annotation, we didnt do it so we need to make the delete event work
				if(Type == (int)EventType.Delete)
				{
					// Deletion is handled here rather than in the switch below, so the managed
					// element is removed even when events are suppressed. The later Delete case
					// does nothing.
					AnnotationDeletedEventArgs ade = new AnnotationDeletedEventArgs();
					ade.Layer = null;
					ade.Element = null;
					// The layer and element are looked up before removal so the event and the
					// cleanup below use the same objects.
					ade.Layer = Layers.FindLayerID(Layer);
					ade.Element = ade.Layer.Elements.FindElementID(SequenceNumber);
					Element clsAnn = ade.Element;
					Layer lclLayer = ade.Layer;
					// The event fires while the element is still in its layer's collection, so
					// handlers can still inspect it.
					if(AnnotationDeleted != null)
					{
						if(connected)
							AnnotationDeleted(this, ade);
					}
					// A sequence number the managed layer never held skips removal silently.
					if(clsAnn != null)
					{
						// The element's ids are set from this instance and layer before it is
						// removed from the collection.
						clsAnn.SetNotateID(NotateId);
						clsAnn.SetLayerID(lclLayer.LayerID);
						clsAnn.SetElementID(SequenceNumber);

						// Removes only the managed object. The native annotation was deleted by
						// the worker that reported it.
						lclLayer.Elements.RemoveInternal(clsAnn);

						// Groups are reloaded from the worker because they may have referred to
						// the deleted element.
						lclLayer.Groups.Reload(lclLayer);
					}
				}

				// A Layer is created only for ids not already present, so a repeated report does
				// not duplicate it. Its elements are not loaded here.
				if(Type == (int)EventType.LayerAdd && Layers.FindLayerID(Layer) == null)
				{
					Layer lclLayer = new Layer();
					lclLayer.SetNotateID(NotateId);
					lclLayer.SetLayerID(Layer);
					Layers.AddInternal(lclLayer);
				}

				// Ensures a managed element exists for each annotation the worker adds, so the
				// AnnotationAdded case below can find it.
				if(Type == (int)EventType.Add )
				{
					Layer lclLayer = Layers.FindLayerID(Layer);
					Element clsAnn = lclLayer.Elements.FindElementID(SequenceNumber);
					if(clsAnn == null)
					{
						long l;
						// The annotation's Type attribute is read from the worker to choose the
						// managed class. An error goes to ErrorHandler before creation is
						// attempted.
						int Ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, Layer, SequenceNumber, (int)NotateTrait.Type, out l);
						if(Ret != NotateXpressError.NOERROR)
							ErrorHandler.HandleNotateError(Ret);
						// The long type code is narrowed to int. CreateAnElement ignores codes it
						// does not handle, so no element is created for those.
						CreateAnElement((int)l, lclLayer, SequenceNumber);
					}
				}
			}
			// We only want to send when not refusing events and i only need to calc once
			if(refuse || connected == false)
				return;


			// The second dispatch is reached only while connected and not refusing, after the
			// bookkeeping above has brought the collections up to date.
			switch(Type)
			{
				case (int)EventType.Add:
						if(AnnotationAdded != null )
						{
							AnnotationAddedEventArgs aae = new AnnotationAddedEventArgs();

							aae.Layer = null;
							aae.Element = null;
							aae.Layer = Layers.FindLayerID(Layer);
							// Both lookups are checked, so an Add for an unknown layer or an
							// unsupported annotation type raises nothing.
							if(aae.Layer != null)
							{
								aae.Element = aae.Layer.Elements.FindElementID(SequenceNumber);
								if(aae.Element != null )
									AnnotationAdded(this, aae);
							}
						}
						break;
				case (int)EventType.Move:
					if(AnnotationMoved != null)
					{
						AnnotationMovedEventArgs ame = new AnnotationMovedEventArgs();
						ame.Layer = null;
						ame.Element = null;

						// Move, Select and the text-edit events look up layer and element without
						// null checks, so the layer must be known.
						ame.Layer = Layers.FindLayerID(Layer);
						ame.Element = ame.Layer.Elements.FindElementID(SequenceNumber);
						AnnotationMoved(this, ame);
					}
					break;
				case (int)EventType.Select:
					if(AnnotationSelected != null)
					{
						AnnotationSelectedEventArgs ase = new AnnotationSelectedEventArgs();
						ase.Layer = null;
						ase.Element = null;

						ase.Layer = Layers.FindLayerID(Layer);
						ase.Element = ase.Layer.Elements.FindElementID(SequenceNumber);
						AnnotationSelected(this, ase);
					}
					break;
				case (int)EventType.Deselect:
					if(AnnotationEndSelected != null)
					{
						// Deselection carries no layer or element, only plain EventArgs.
						AnnotationEndSelected(this, new EventArgs());
					}
					break;
				case (int)EventType.TextEditStart:
					if(TextEditStart != null)
					{
						TextEditStartEventArgs tese = new TextEditStartEventArgs();
						tese.Layer = null;
						tese.Element = null;

						tese.Layer = Layers.FindLayerID(Layer);
						tese.Element = tese.Layer.Elements.FindElementID(SequenceNumber);
						TextEditStart(this, tese);
					}
					break;
				case (int)EventType.TextEditEnd:
					if(TextEditEnd != null)
					{
						TextEditEndEventArgs tese = new TextEditEndEventArgs();
						tese.Layer = null;
						tese.Element = null;

						tese.Layer = Layers.FindLayerID(Layer);
						tese.Element = tese.Layer.Elements.FindElementID(SequenceNumber);
						TextEditEnd(this, tese);
					}
					break;
				// For example, SequenceNumber 5 raises GroupSelected with group 5 of the layer,
				// while SequenceNumber 0 raises GroupDeselected. Each branch runs only if that
				// event has subscribers.
				case (int)EventType.GroupSelect:
					if(GroupSelected != null)
					{
						if(SequenceNumber != 0)
						{
							GroupSelectedEventArgs gse = new GroupSelectedEventArgs();
							gse.Group = null;
							Layer lclLayer = Layers.FindLayerID(Layer);
							gse.Group = lclLayer.Groups.FindGroupID(SequenceNumber);
							GroupSelected(this, gse);
						}
					}
					if(GroupDeselected != null)
					{
						if(SequenceNumber == 0)
						{
							GroupDeselected(this, new EventArgs());
						}
					}
					break;
				// Nothing to do here, because deletion was already handled and raised in the
				// bookkeeping block above.
				case (int)EventType.Delete:
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Asks subscribers for a layer's password and returns it through the ref argument.
		/// </summary>
		private void OnGetLayerPassword(IntPtr instance, string LayerName, ref string Password)
		{
			// The worker always gets a defined value. With no subscriber the answer is an empty
			// string.
			Password = "";
			if(RequestLayerPassword != null)
			{
				GetLayerPasswordEventArgs gpe = new GetLayerPasswordEventArgs();
				gpe.LayerName = LayerName;
				gpe.LayerPassword = "";
				RequestLayerPassword(this, gpe);
				// Whatever the last handler left in LayerPassword is returned.
				Password = gpe.LayerPassword;
			}
		}

		/// <summary>
		/// Wraps a user-draw callback in UserDrawEventArgs. The layer and element are resolved from
		/// the handle and sequence number.
		/// </summary>
		private void OnUserDraw(IntPtr instance, int hdc, int X, int Y, int Width, int Height, int LayerHandle, int SequenceNumber, int UserLong)
		{
			if(UserDraw != null)
			{
				UserDrawEventArgs ude = new UserDrawEventArgs();
				ude.HandleDeviceContext = hdc;
				ude.X = X;
				ude.Y = Y;
				ude.Width = Width;
				ude.Height = Height;
				ude.Layer = Layers.FindLayerID(LayerHandle);
				ude.Element = ude.Layer.Elements.FindElementID(SequenceNumber);
				ude.UserLong = UserLong;
				UserDraw(this, ude);
			}
		}

		private void OnStamping(IntPtr instance)
		{
			// Plain notification with no payload, raised whenever the worker calls back.
			if(Stamping != null)
				Stamping(this, new EventArgs());
		}

		internal void OnCurrentLayerChange(IntPtr Instance, int LayerHandle)
		{
			bool refuse;
			// Checks the refuse flag like OnRunMode but ignores connected. It is internal so other
			// code in the assembly can call it directly.
			WorkerImports.WrkrGetIsRefuseEvents(NotateId, out refuse);
			if(CurrentLayerChange != null && refuse == false)
			{
				CurrentLayerChangeEventArgs ccle = new CurrentLayerChangeEventArgs();
				ccle.Layer = Layers.FindLayerID(LayerHandle);
				CurrentLayerChange(this, ccle);
			}
		}

		/// <summary>
		/// Raised with no refuse or connected check. Attribute says which trait of the element
		/// changed.
		/// </summary>
		private void OnItemChanged(IntPtr instance, int LayerHandle, int SequenceNumber, int Attribute)
		{
			if(ItemChanged != null)
			{
				ItemChangedEventArgs ice = new ItemChangedEventArgs();
				ice.Layer = Layers.FindLayerID(LayerHandle);
				ice.Element = ice.Layer.Elements.FindElementID(SequenceNumber);
				ice.Attribute = (NotateTrait)Attribute;
				ItemChanged(this, ice);
			}
		}

		/// <summary>
		/// Keeps the layer's Groups collection in step with a group the user created, but only
		/// while someone subscribes.
		/// </summary>
		private void OnUserGroupCreated(IntPtr instance, int LayerHandle, int GroupId)
		{
			// Test for NULL events
			if(UserGroupCreated == null)
				return;

			UserGroupCreatedEventArgs uce = new UserGroupCreatedEventArgs();

			uce.Layer = Layers.FindLayerID(LayerHandle);

			uce.Group = uce.Layer.Groups.FindGroupID(GroupId);
			// When the group is not yet known, a Group is built with this instance, layer and
			// group ids and then added.
			if(uce.Group == null)
			{
				Group clsAnn = new Group();
				clsAnn.SetNotateID(NotateId);
				clsAnn.SetLayerID(LayerHandle);
				clsAnn.SetGroupID(GroupId);

				uce.Layer.Groups.AddInternal(clsAnn);

				// The group is found again after adding, so the args hold the object as the
				// collection returns it.
				uce.Group = uce.Layer.Groups.FindGroupID(GroupId);
			}

			UserGroupCreated(this, uce);
		}

		/// <summary>
		/// Reports a destroyed group by lookup only. The Groups collection is left unchanged here.
		/// </summary>
		private void OnUserGroupDestroyed(IntPtr instance, int LayerHandle, int GroupId)
		{
			// Test for NULL events
			if(UserGroupDestroyed == null)
				return;

			UserGroupDestroyedEventArgs uge = new UserGroupDestroyedEventArgs();

			uge.Layer = Layers.FindLayerID(LayerHandle);

			uge.Group = uge.Layer.Groups.FindGroupID(GroupId);

			UserGroupDestroyed(this, uge);
		}

		/// <summary>
		/// Turns a menu pick into MenuEventArgs, casting the raw menu and tool codes to their
		/// enums.
		/// </summary>
		private void OnMenuSelect(IntPtr instance, int Menu, int Tool, int TopMenuId, int SubMenuId, int User1, int User2, int LayerHandle, int SequenceNumber)
		{
			if(MenuSelect != null)
			{
				MenuEventArgs me = new MenuEventArgs();
				me.Menu = (MenuType)Menu;
				me.Tool = (AnnotationTool)Tool;
				me.TopMenuId = TopMenuId;
				me.SubMenuId = SubMenuId;
				me.User1 = User1;
				me.User2 = User2;
				// Only context menus belong to an annotation, so only they resolve a layer and
				// element.
				if(me.Menu == MenuType.Context)
				{
					me.Layer = Layers.FindLayerID(LayerHandle);
					me.Element = me.Layer.Elements.FindElementID(SequenceNumber);
				}
				else
				{
					me.Layer = null;
					me.Element = null;
				}

				MenuSelect(this , me);
			}
		}

		/// <summary>
		/// Reports the tool chosen on the toolbar and the layer it applies to.
		/// </summary>
		private void OnToolbarSelect(IntPtr instance, int Tool, int LayerHandle)
		{
			if(ToolbarSelect != null )
			{
				ToolbarEventArgs te = new ToolbarEventArgs();
				te.Tool = (AnnotationTool)Tool;
				te.Layer = Layers.FindLayerID(LayerHandle);
				ToolbarSelect(this, te);
			}
		}

		/// <summary>
		/// Resolves the restored layer by handle and raises LayerRestored without refuse or
		/// connected checks.
		/// </summary>
		private void OnLayerRestored(int Instance, int LayerHandle)
		{
			if(LayerRestored != null)
			{
				LayerRestoredEventArgs lr = new LayerRestoredEventArgs();
				lr.Layer = Layers.FindLayerID(LayerHandle);

				LayerRestored(this, lr);
			}
		}

		/// <summary>
		/// Passes the dropped data string straight into DroppedEventArgs.
		/// </summary>
		private void OnDropped(IntPtr instance, string DroppedData)
		{
			if(Dropped != null)
			{
				DroppedEventArgs de = new DroppedEventArgs();
				de.DroppedData = DroppedData;
				Dropped(this,de);
			}
		}

		/// <summary>
		/// Maps an incoming double coordinate to integers. Without a subscriber, NewX and NewY go
		/// back to the worker unchanged.
		/// </summary>
		private void OnMappingInput(IntPtr instance, double X, double Y, ref int NewX, ref int NewY)
		{
			if(MappingInput != null)
			{
				MappingInputEventArgs mie = new MappingInputEventArgs();
				mie.X = X;
				mie.Y = Y;
				mie.NewX = NewX;
				mie.NewY = NewY;
				MappingInput(this, mie);
				// Copied back after all handlers have run, so the last assignment wins.
				NewX = mie.NewX;
				NewY = mie.NewY;
			}
		}

		/// <summary>
		/// The reverse mapping. The [In, Out] attributes make the double results marshal back to
		/// the worker.
		/// </summary>
		private void OnMappingOutput(IntPtr instance, int X, int Y, [In, Out]ref double NewX, [In, Out]ref double NewY)
		{
			if(MappingOutput != null)
			{
				MappingOutputEventArgs moe = new MappingOutputEventArgs();
				moe.X = X;
				moe.Y = Y;
				moe.NewX = NewX;
				moe.NewY = NewY;
				MappingOutput(this, moe);
				NewX = moe.NewX;
				NewY = moe.NewY;
			}
		}

		private void OnToolbarClose(IntPtr instance)
		{
			if(ToolbarClose != null)
			{
				ToolbarClose(this, new EventArgs());
			}
		}

		/// <summary>
		/// Hands the toolbar window handle to subscribers through ToolbarOpenEventArgs.Handle.
		/// </summary>
		private void OnToolbarOpen(IntPtr instance, IntPtr Handle)
		{
			if(ToolbarOpen != null)
			{
				ToolbarOpenEventArgs toe = new ToolbarOpenEventArgs();
				toe.Handle = Handle;
				ToolbarOpen(this, toe);
			}
		}

		/// <summary>
		/// A second source of AnnotationsChanged. Unlike the OnRunMode case, it raises the event
		/// with no refuse or connected check.
		/// </summary>
		private void OnAnnotationsChnaged(IntPtr instance)
		{
			AnnotationsChangedEventArgs ace = new AnnotationsChangedEventArgs();

			if(AnnotationsChanged != null)
				AnnotationsChanged(this, ace);
		}
		// END METHODS

		internal void CreateAnElement(int AnnType, Layer AnnEventCurrentLayer, int Data)
		{
			// Maps a NotateType code to its managed element class. Each branch sets the instance,
			// layer and sequence ids and the parent collection, then adds the element to the
			// layer. Codes not listed fall to default and create nothing.
			switch(AnnType)
			{
				case (int)NotateType.Text:
					TextTool textTool = new TextTool();

					textTool.SetNotateID(NotateId);
					textTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					textTool.SetElementID(Data);
					// The parent is set before AddInternal, so the element already points at the
					// collection that is about to hold it.
					textTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(textTool);
					break;
				case (int)NotateType.Rectangle:
					RectangleTool rectangleTool = new RectangleTool();

					rectangleTool.SetNotateID(NotateId);
					rectangleTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					rectangleTool.SetElementID(Data);
					rectangleTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(rectangleTool);
					break;
				case (int)NotateType.Ellipse:
					EllipseTool ellipseTool = new EllipseTool();

					ellipseTool.SetNotateID(NotateId);
					ellipseTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					ellipseTool.SetElementID(Data);
					ellipseTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(ellipseTool);
					break;
				case (int)NotateType.Polygon:
					PolygonTool polygonTool = new PolygonTool();

					polygonTool.SetNotateID(NotateId);
					polygonTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					polygonTool.SetElementID(Data);
					polygonTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(polygonTool);
					break;
				case (int)NotateType.Polyline:
					PolyLineTool polyLineTool = new PolyLineTool();

					polyLineTool.SetNotateID(NotateId);
					polyLineTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					polyLineTool.SetElementID(Data);
					polyLineTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(polyLineTool);
					break;
				case (int)NotateType.Line:
					LineTool lineTool = new LineTool();

					lineTool.SetNotateID(NotateId);
					lineTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					lineTool.SetElementID(Data);
					lineTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(lineTool);
					break;
				case (int)NotateType.Freehand:
					FreeHandTool freeHandTool = new FreeHandTool();

					freeHandTool.SetNotateID(NotateId);
					freeHandTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					freeHandTool.SetElementID(Data);
					freeHandTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(freeHandTool);
					break;
				case (int)NotateType.Stamp:
					StampTool stampTool = new StampTool();

					stampTool.SetNotateID(NotateId);
					stampTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					stampTool.SetElementID(Data);
					stampTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(stampTool);
					break;
				case (int)NotateType.Image:
					ImageTool imageTool = new ImageTool();

					imageTool.SetNotateID(NotateId);
					imageTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					imageTool.SetElementID(Data);
					imageTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(imageTool);
					break;
				case (int)NotateType.Button:
					ButtonTool buttonTool = new ButtonTool();

					buttonTool.SetNotateID(NotateId);
					buttonTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					buttonTool.SetElementID(Data);
					buttonTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(buttonTool);
					break;
				case (int)NotateType.Ruler:
					RulerTool rulerTool = new RulerTool();

					rulerTool.SetNotateID(NotateId);
					rulerTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					rulerTool.SetElementID(Data);
					rulerTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(rulerTool);
					break;
				case (int)NotateType.BlockHighlight:
					BlockHighlightTool blockHighlightTool = new BlockHighlightTool();

					blockHighlightTool.SetNotateID(NotateId);
					blockHighlightTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					blockHighlightTool.SetElementID(Data);
					blockHighlightTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(blockHighlightTool);
					break;
				case (int)NotateType.Note:
					NoteTool noteTool = new NoteTool();

					noteTool.SetNotateID(NotateId);
					noteTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					noteTool.SetElementID(Data);
					noteTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(noteTool);
					break;
				case (int)NotateType.Protractor:
					ProtractorTool protractorTool = new ProtractorTool();

					protractorTool.SetNotateID(NotateId);
					protractorTool.SetLayerID(AnnEventCurrentLayer.LayerID);
					protractorTool.SetElementID(Data);
					protractorTool.SetParent( AnnEventCurrentLayer.Elements );

					AnnEventCurrentLayer.Elements.AddInternal(protractorTool);
					break;
				// An unknown type adds nothing, so later lookups for that sequence number find no
				// element.
				default:
					break;
			}
		}

		// END METHODS

		// START ANNOTATION PROPERTIES
		//***************************************************************************
		//	General NotateXpress annotation properties
		///***************************************************************************

		/// <summary>
		///  Indicates whether the client application is operating in debug mode. When Debug equals True, messages can be written to a log file for debugging purposes.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Debug
		{
			get
			{
				bool Enable;

				// Every worker-backed property follows this pattern: call the worker with
				// NotateId, and pass any result other than NOERROR to ErrorHandler before
				// returning the value.
				int Ret = WorkerImports.WrkrGetDebug(NotateId, out Enable);
				
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return Enable;
			}
			set
			{
				
				int Ret = WorkerImports.WrkrSetDebug(NotateId, value);
				
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// End of Debug

		/// <summary>
		///  Indicates the fully qualified path of the file used for NotateXpress debug logfile messages. Set DebugLogFile to an empty string (“”) for no logging.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DebugLogFile
		{
			get
			{
				// Overwritten by the out argument, since an out parameter must be assigned by the
				// call.
				string f = "";


				int Ret = WorkerImports.WrkrGetDebugLogFile(NotateId, out f);
				
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);

				return f;
			}
			set
			{
				int Ret = WorkerImports.WrkrSetDebugLogFile(NotateId, value);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// End of DebugLogFile


		/// <summary>
		///  For future use. Indicates the level of notification displayed by message boxes and recorded in the log file, except for Info-level messages which are not displayed in message boxes. 
		/// </summary>
		[Obsolete("Please use DebugErrorLevel instead"),Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorLevelInfo ErrorLevel
		{
			get
			{
				int l;
				// ErrorLevel and DebugErrorLevel read and write the same worker setting. They
				// differ only in the enum the integer is cast to.
				int Ret = WorkerImports.WrkrGetErrorLevel(NotateId, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (ErrorLevelInfo)l;
			}
			set
			{
				int Ret = WorkerImports.WrkrSetErrorLevel(NotateId, (int)value);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// End of ErrorLevel

		/// <summary>
		/// For future use. Indicates the level of notification displayed by message boxes and recorded in the log file. 
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DebugErrorLevelInfo DebugErrorLevel
		{
			get
			{
				int l;
				int Ret = WorkerImports.WrkrGetErrorLevel(NotateId, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (DebugErrorLevelInfo)l;
			}
			set
			{
				int Ret = WorkerImports.WrkrSetErrorLevel(NotateId, (int)value);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// End of DebugErrorLevel


		/// <summary>
		/// Indicates the window associated with a NotateXpress instance. Assign an application’s PictureBox.Hwnd property from ImagXpress to ClientWindow during initialization.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IntPtr ClientWindow
		{
			get
			{
				return IntPtr.Zero;
			}
			set
			{
				// connected becomes true for any nonzero handle and false for zero, and it changes
				// before the worker call.
				connected = true;
				if((int)value == 0)
					connected = false;
				// The handle is narrowed to int. In a 64-bit process, IntPtr's explicit conversion
				// throws OverflowException for a value outside the int range.
				WorkerImports.WrkrSetClientWindow(NotateId, (int)value);
			}
		}
		// End of ClientWindow

		/// <summary>
		/// Return the Notate instance's handle.
		/// </summary>
		public IntPtr InstanceHandle 
		{
			get 
			{
				IntPtr l = IntPtr.Zero;
				// The third argument is always 0, and the worker's return code is not checked
				// here.
				WorkerImports.WrkrGetInstanceHandle(NotateId, out l, 0);
				return l;
			}
		}

		/// <summary>
		///  Indicates whether annotations are painted and rendered to the display. If false annotations are hidden but not lost
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates whether annotations are painted and rendered to the display"),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool AllowPaint
		{
			get
			{
				bool l;

				// AllowPaint and Update are plain Boolean settings held by the worker instance,
				// not by this class.
				int Ret = WorkerImports.WrkrGetAllowPaint(NotateId, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return l;
			}
			set
			{
				int Ret = WorkerImports.WrkrSetAllowPaint(NotateId, value);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// End of AllowPaint

		/// <summary>
		/// Indicates whether NotateXpress is monitoring annotation changes and propagating notifications to the NotateXpress user.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Update
		{
			get
			{
				bool l;
				int Ret = WorkerImports.WrkrGetUpdate(NotateId, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return l;
			}
			set
			{
				int Ret = WorkerImports.WrkrSetUpdate(NotateId, value);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// End of Update

		/// <summary>
		///  Indicates whether the annotations are in interactive mode or edit mode.Set InteractMode to False to edit annotations (interactive mode hides the PopupMenu).
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates whether the annotations are in interactive mode or edit mode."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public AnnotationMode InteractMode
		{
			get
			{
				long l;

				// Stored as the default Edit attribute. The long is narrowed to int before the
				// enum cast.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.Edit, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (AnnotationMode)(int)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.Edit, (int)value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of InteractMode

		/// <summary>
		///  Indicates how a font is scaled relative to an image’s vertical resolution.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates how a font is scaled relative to an image’s vertical resolution"),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public FontScaling FontScaling
		{
			get
			{
				long l;

				// Scaling modes are default attributes, so they govern the whole instance and are
				// not stored per element.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.FontScaling, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (FontScaling)l;
			}
			set
			{
				
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.FontScaling, (int)value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of FontScaling

		/// <summary>
		///  Indicates how all lines are scaled relative to an image’s vertical resolution.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates how all lines are scaled relative to an image’s vertical resolution."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public LineScaling LineScaling
		{
			get
			{
				long l;

				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.LineScaling, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (LineScaling)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.LineScaling, (int)value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of LineScaling

		/// <summary>
		///  Indicates whether annotations are loaded from a Tiff file.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates whether annotations are loaded from a Tiff file"),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ImagXpressLoad
		{
			get
			{
				long l;

				// Boolean defaults are stored as 64-bit integers. HelperNX converts in each
				// direction.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.ImageLoad, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return HelperNX.Int642Bool(l);
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.ImageLoad, HelperNX.Bool2Int64(value));
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of ImagXpressLoad

		/// <summary>
		///  Indicates whether annotations are saved into a Tiff file.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates whether annotations are saved into a Tiff file"),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ImagXpressSave
		{
			get
			{
				long l;

				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.ImageSave, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return HelperNX.Int642Bool(l);
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.ImageSave, HelperNX.Bool2Int64(value));
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of ImagXpressSave

		/// <summary>
		///  Indicates whether the TextTool uses a standard Multi-line edit control to edit text.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates whether the TextTool uses a standard Multi-line edit control to edit text."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool MultiLineEdit
		{
			get
			{
				long l;

				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.MultiLineEdit, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return HelperNX.Int642Bool(l);
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.MultiLineEdit, HelperNX.Bool2Int64(value));
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of MultiLineEdit

		/// <summary>
		///  Indicate the x dpi if the user should need to scale the ruler.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates the x DPI if the user should need to scale the ruler."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int RecalibrateXdpi
		{
			get
			{
				long l;

				// The DPI defaults are read back as long and narrowed to int. They are written as
				// int values.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.RulerRecalibrateXdpi, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (int)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.RulerRecalibrateXdpi, value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of RecalibrateXdpi

		/// <summary>
		///  Indicate the y dpi if the user should need to scale the ruler.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates the x dpi if the user should need to scale the ruler."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int RecalibrateYdpi
		{
			get
			{
				long l;

				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.RulerRecalibrateYdpi, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (int)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.RulerRecalibrateYdpi, value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of RecalibrateYdpi

		/// <summary>
		/// Indicates the icon you want to display on the NoteTool. If you don't set an icon, NotateXpress uses the icon in its collection. 
		///Set NoteIcon to zero to clear the icon.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IntPtr NoteIcon
		{
			get
			{
				long l;

				// The icon handle travels as a 64-bit attribute: ToInt64 on the way in and a cast
				// back to IntPtr on the way out.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.NoteIcon, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (IntPtr)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.NoteIcon, value.ToInt64());
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}


		/// <summary>
		/// Specifies the amount of time a ToolTip window remains visible if the pointer is stationary within a tool's bounding rectangle in Edit 
		/// mode. To disable the ToolTip window set the value to 0.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates the amount of time a ToolTip window remains visible if the pointer is stationary within a tool's bounding rectangle in Edit mode."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int ToolTipTimeEdit
		{
			get
			{
				long l;

				// The two ToolTip timeouts are separate default attributes for edit and
				// interactive mode, written as the given integer.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.ToolTipTimeEdit, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (int)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.ToolTipTimeEdit, value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}

		/// <summary>
		/// Specifies the amount of time a ToolTip window remains visible if the pointer is stationary within a tool's bounding rectangle in Interactive
		/// mode. To disable the ToolTip window set the value to 0.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates the amount of time a ToolTip window remains visible if the pointer is stationary within a tool's bounding rectangle in Interactive mode."),Browsable(true),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int ToolTipTimeInteractive
		{
			get
			{
				long l;

				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.ToolTipTimeInteractive, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (int)l;
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.ToolTipTimeInteractive, value);
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}

		/// <summary>
		///  Indicates whether “arrows” should be shown on the TextTool when there is more text than what can be displayed.
		/// </summary>
		[Category("NotateXpress"),Description("Inidciates whether tarrows should be shown on the TextTool when there is more text than what can be displayed."),Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TextToolArrows			
		{
			get
			{
				long l;

				// Same bool-to-Int64 storage as the other Boolean defaults.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.TextToolArrows, out l);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return HelperNX.Int642Bool(l);
			}
			set
			{
				int ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.TextToolArrows, HelperNX.Bool2Int64(value));
				if(ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(ret);
			}
		}
		// End of TextToolArrows

		/// <summary>
		/// Return the layers collection
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LayerCollection Layers
		{
			// Returns the same collection instance for the component's lifetime.
			// OnLayersCollection refills it in place.
			get { return lclLayers; }
		}


		/// <summary>
		/// Return the ToolbarDefaults class
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolbarDefaults ToolbarDefaults
		{
			get { return lclToolbarDefaults; }
			set { lclToolbarDefaults = value; }
		}

		/// <summary>
		/// Indicates the current page. 
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PageNumber
		{
			get 
			{
				long n;
				// Read and written as the PageNumber default attribute, with the long result
				// narrowed to int.
				int Ret = WorkerImports.WrkrGetDefaultAttribute(NotateId, (int)NotateTrait.PageNumber, out n);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
				return (int)n; 
			}
			set 
			{
				int Ret = WorkerImports.WrkrSetDefaultAttribute(NotateId, (int)NotateTrait.PageNumber, value);
				if(Ret != NotateXpressError.NOERROR)
					ErrorHandler.HandleNotateError(Ret);
			}
		}
		// END ANNOTATION PROPERTIES

		// START METHODS

		/// <summary>
		/// Displays the NotateXpress "About Dialog"
		/// </summary>
		public void AboutBox() 
		{
			// Shown modally, and disposed only after the dialog closes.
			AboutBox acc = new AboutBox();
			acc.ShowDialog();
			acc.Dispose();
		}
		
		/// <summary>
		/// Used to set the width and height of the image that the annotations are created and saved in. 
		/// </summary>
		public void SetImageMappingDimensions(int width, int height)
		{
			// Sets the size of the image that annotations are created and saved in, passed
			// straight to the worker for this instance.
			int Ret = WorkerImports.WrkrSetImageMappingDimensions(NotateId, width, height);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Used to get the width and height of the image that the annotations are created and saved in. 
		/// </summary>
		public void GetImageMappingDimensions(out int width, out int height)
		{
			int Ret = WorkerImports.WrkrGetImageMappingDimensions(NotateId, out width, out height);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to modify which cursor should be used to make them more clear for the above actions.
		/// </summary>
		public void SetUseCursorType(CursorSelection cursorType, bool use ) 
		{
            // The Boolean is converted to a 32-bit integer for the worker.
            int Ret = WorkerImports.WrkrSetUseCursorType(NotateId, (int)cursorType, HelperNX.Bool2Int32(use));
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to get the current cursor status below
		/// </summary>
		public bool GetUseCursorType(CursorSelection cursorType) 
		{
			int s;
            int Ret = WorkerImports.WrkrGetUseCursorType(NotateId, (int)cursorType, out s);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			// The worker's 32-bit flag is converted back to a Boolean for the caller.
			return HelperNX.Int322Bool(s);
		}

		/// <summary>
		/// Allows the user to change which cursor to use for a given cursor role, it also overrides the BitMapIDs 
		/// </summary>
		public void SetUseCustomCursorType(CursorSelection cursorType, AnnotationTool tool, IntPtr customCursor)
		{
			// The cursor handle is narrowed to int, which throws OverflowException in a 64-bit
			// process when the handle does not fit.
			int Ret = WorkerImports.WrkrSetUseCustomCursorType(NotateId, (int)cursorType, (int)tool, (int)customCursor);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to get the cursor for the specified cursor role and the Notate block for the CS_MOUSE_MOVE role when any button is up
		/// </summary>
		public IntPtr GetUseCustomCursorType(CursorSelection cursorType, AnnotationTool tool)
		{
			int s;
			int Ret = WorkerImports.WrkrGetUseCustomCursorType(NotateId, (int)cursorType, (int)tool, out s);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			// Widened back to IntPtr from the 32-bit value the worker returned.
			return (IntPtr)s;
		}

		/// <summary>
		/// Refreshes the display with the annotations that are in memory.
		/// </summary>
		public void ForceAllUpdate() 
		{
			// Repaints from the annotations already held by the worker. No state in this class
			// changes.
			int Ret = WorkerImports.WrkrForceAllUpdate(NotateId);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// This method causes the NotateXpress object to disconnect from its client
		/// prior to shutting down
		/// </summary>
		public void ClientDisconnect()
		{
			// Cleared before the worker call, so any run-mode events that arrive during or after
			// detaching are not raised.
			connected = false;
			int Ret = WorkerImports.WrkrSetClientWindow(NotateId, 0);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to determine if a menu is enabled in the current tool - returns true if enabled, false if not
		/// </summary>
		public bool MenuGetEnabled(MenuType menuType, AnnotationTool tool)
		{
			bool b;

			// The menu methods are all keyed by menu type and tool, and the item methods also by
			// the top and sub ids that MenuSelect reports.
			int Ret = WorkerImports.WrkrMenuGetEnabled(NotateId, (int)menuType, (int)tool, out b);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return b;
		}

		/// <summary>
		/// Allows the user to enable or disable menus of certain type (Context or Toolbar) and certain tool.
		/// </summary>
		public void MenuSetEnabled(MenuType menuType, AnnotationTool tool, bool enabled)
		{
			int ret = WorkerImports.WrkrMenuSetEnabled(NotateId, (int)menuType, (int)tool, enabled);
			if(ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(ret);
		}

		/// <summary>
		/// Allows the user to add new menu items to the context or main menus in the current tool.
		/// </summary>
		public void MenuAddItem( MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId, string menuText, int user1, int user2 )
		{
			// Adds an item with the given ids and user values. A later MenuSelect for that item
			// reports the ids and user values through the callback.
			int ret = WorkerImports.WrkrMenuAddItem(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, menuText, user1, user2);
			if(ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(ret);
		}

		/// <summary>
		/// Allows the user to delete an existing menu item in the context or main menu of current tool.
		/// </summary>
		/// <summary>Deletes a top-level menu item (the desktop client's callers name no sub-item).</summary>
		public bool MenuDeleteItem(MenuType menuType, AnnotationTool tool, int topMenuId) => MenuDeleteItem(menuType, tool, topMenuId, 0);

		/// <summary>
		/// The three-argument overload calls this one with subMenuId 0. The returned Boolean comes
		/// from the worker's out value.
		/// </summary>
		public bool MenuDeleteItem(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId)
		{
			bool b;

			int Ret = WorkerImports.WrkrMenuDeleteItem(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, out b);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return b;
		}

		/// <summary>
		/// Allows the user to change the text of existing menu items in the context or main menus of the current tool.
		/// </summary>
		public bool MenuChangeItem(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId, string menuText)
		{
			bool b;
			// Replaces an existing item's text. The Boolean result is the worker's own out value.
			int Ret = WorkerImports.WrkrMenuChangeItem(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, menuText, out b);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return b;
		}

		/// <summary>
		/// Allows the user to get the text of an existing menu item in the context or main menus of the current tool.
		/// </summary>
		public string MenuGetItem( MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId )
		{
			string f;

			// The text comes back through the worker's out string after the error check.
			int Ret = WorkerImports.WrkrMenuGetItem(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, out f);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return f;
		}

		/// <summary>
		/// Allows the player to get the first submenu id's of the context or main menus 
		/// </summary>
		public void MenuGetFirstItemId(MenuType menuType, AnnotationTool tool, out int topMenuId, out int subMenuId)
		{
			// Starts an item walk. Call MenuGetNextItemId with the same menu type and tool to
			// continue it.
			int Ret = WorkerImports.WrkrMenuGetFirstItemID(NotateId, (int)menuType, (int)tool, out topMenuId, out subMenuId);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the player to get the next submenu id's of the context or main menus
		/// </summary>
		public void MenuGetNextItemId(MenuType menuType, AnnotationTool tool, out int topMenuId, out int subMenuId)
		{
			// Continues the walk begun by MenuGetFirstItemId.
			int Ret = WorkerImports.WrkrMenuGetNextItemID(NotateId, (int)menuType, (int)tool, out topMenuId, out subMenuId);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to determine if a submenu is checked - returns true if checked, false if not.
		/// </summary>
		public bool MenuGetItemChecked(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId)
		{
			bool b;

			int Ret = WorkerImports.WrkrMenuGetItemChecked(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, out b);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return b;
		}

		/// <summary>
		/// Allows the user to check/uncheck a submenu in the context or main menus in the current tool.
		/// </summary>
		public void MenuSetItemChecked(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId, bool checkedItem, bool exclusive)
		{
			// The exclusive flag is passed through alongside the new checked state. The same pair
			// appears in the enabled and visible setters.
			int Ret = WorkerImports.WrkrMenuSetItemChecked(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, checkedItem, exclusive);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to determine if a submenu is enabled - returns true if enabled, false if not.
		/// </summary>
		public bool MenuGetItemEnabled(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId)
		{
			bool b;

			int Ret = WorkerImports.WrkrMenuGetItemEnabled(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, out b);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return b;
		}

		/// <summary>
		/// Allows the user to enable or disable a submenu in main or context menu of current tool.
		/// </summary>
		public void MenuSetItemEnabled(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId, bool enabled, bool exclusive)
		{
			// Same shape as MenuSetItemChecked, but for the enabled state.
			int Ret = WorkerImports.WrkrMenuSetItemEnabled(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, enabled, exclusive);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Allows the user to determine if a submenu is visible - returns true if visible, false if not.
		/// </summary>
		public bool MenuGetItemVisible(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId)
		{
			bool b;

			int Ret = WorkerImports.WrkrMenuGetItemVisible(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, out b);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
			return b;
		}

		/// <summary>
		/// Allows the user to make visible or not a submenu in the default or context menu of the tool selected in Toolbar.
		/// </summary>
		public void MenuSetItemVisible(MenuType menuType, AnnotationTool tool, int topMenuId, int subMenuId, bool visible, bool exclusive)
		{
			// Same shape as MenuSetItemChecked, but for visibility.
			int Ret = WorkerImports.WrkrMenuSetItemVisible(NotateId, (int)menuType, (int)tool, topMenuId, subMenuId, visible, exclusive);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Returns an entry from Notate’s user data in the current page using a search key.
		/// <param name="key">Requested key</param>
		/// </summary>
		public string UserDataFind(string key)
		{
			string o = "";

			// The out string replaces the initial empty value. After a failed call, the caller
			// gets whatever the worker left there.
			int Ret = WorkerImports.WrkrPageUserDataFind(NotateId, key, out o);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);

			return o;
		}

		/// <summary>
		/// Finds the first entry in Notate’s user data in the current page.
		/// <param name="key">Global container for requested keys</param>
		/// </summary>
		public string UserDataFindFirst(out string key)
		{
			key = "";
			string s = "";

			// Starts the user-data walk for the current page, returning the first value and its
			// key through out.
			int Ret = WorkerImports.WrkrPageUserDataFindFirst(NotateId, out key, out s);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);

			return s;
		}

		/// <summary>
		/// Finds the next entry in Notate’s user data in the current page.
		/// <param name="key">In/Out of current and requested keys</param>
		/// </summary>
		public string UserDataFindNext(out string key)
		{
			key = "";
			string s = "";

			// Continues the walk begun by UserDataFindFirst. Each call returns the next key and
			// its value.
			int Ret = WorkerImports.WrkrPageUserDataFindNext(NotateId, out key, out s);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);

			return s;
		}

		/// <summary>
		/// Adds a user key and associated data to Notates user data oage.
		/// <param name="key">Name of the key to add</param>
		/// <param name="newVal">Value of this entry for the key</param>
		/// </summary>
		public void UserDataAdd(string key, string newVal)
		{
			// Adds a key and value pair to the current page's user data through the worker.
			int Ret = WorkerImports.WrkrPageUserDataAdd(NotateId, key, newVal);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		/// <summary>
		/// Deletes a key from Notate's user data
		/// <param name="key">Variable name of the key to remove</param>
		/// </summary>
		public void UserDataDelete(string key)
		{

			// Removes the key from the current page's user data through the worker.
			int Ret = WorkerImports.WrkrPageUserDataDelete(NotateId, key);
			if(Ret != NotateXpressError.NOERROR)
				ErrorHandler.HandleNotateError(Ret);
		}

		// END METHODS
		// START SHELL PROPERTIES
		// START REQ COM PROPERTIES
		[Browsable(false)]
		public string Version
		{
			get
			{
				// Reports this assembly's version, not the native worker's, read through
				// reflection each time.
				System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
				System.Reflection.AssemblyName nm = asm.GetName();
				return nm.Version.ToString();
			}
		}
		//END REQ COM PROPERTIES


		//END SHELL PROPERTIES
	}
	// End of Class NotateXpress
}
// End of Namespace
