using System;

namespace Drarivan.NotateXpressSdk
{	
	/// <summary>
	/// UserGroupCreatedEventArgs provides arguments for the UserGroupCreated event.  This event
	/// is sent by Notate Xpress when a new group is created.  You can use this event to set fore and aft nodes on
	/// Polyline, Polygon and Freehands.
	/// </summary>
	public class UserGroupCreatedEventArgs: System.EventArgs
	{
		/// <summary>
		/// A plain holder for the event data. Nothing here checks that Group belongs to Layer.
		/// </summary>
		private Layer lclLayer;
		private Group lclGroup;

		/// <summary>
		/// The Layer property is the layer on which to operate.
		/// </summary>
		public Layer Layer
		{
			get
			{
				return lclLayer;
			}
			set
			{
				lclLayer = value;
			}
		}

		/// <summary>
		/// The Group property is the group to set the user property of.
		/// </summary>
		public Group Group
		{
			get
			{
				return lclGroup;
			}
			set
			{
				lclGroup = value;
			}
		}
	}
	
	/// <summary>
	/// UserGroupDestroyedEventArgs provides arguments for the UserGroupDestroyed event.  This event
	/// is sent by Notate Xpress when a group is destroyed.  You should remove any nodes associated with this
	/// group if they are stored in an array.
	/// </summary>
	public class UserGroupDestroyedEventArgs: System.EventArgs
	{
		/// <summary>
		/// The Group is still referenced here after the engine has destroyed it, so handlers should
		/// use it only to find and remove their own stored nodes.
		/// </summary>
		private Layer lclLayer;
		private Group lclGroup;

		/// <summary>
		/// The Layer property is the layer on which to operate.
		/// </summary>
		public Layer Layer
		{
			get
			{
				return lclLayer;
			}
			set
			{
				lclLayer = value;
			}
		}

		/// <summary>
		/// The Group property is the group destroyed
		/// </summary>
		public Group Group
		{
			get
			{
				return lclGroup;
			}
			set
			{
				lclGroup = value;
			}
		}
	}	

	/// <summary>
	/// UserDrawEventArgs provides arguments for the UserDrawPage event.  
	/// You use this event when you need to call GDI calls to draw on
	/// the NotateXpress canvas during drawing.  The parameters passed tell you
	/// what should be drawn.
	/// </summary>
	public class UserDrawEventArgs : EventArgs
	{
		/// <summary>
		/// The device context handle is kept as an int, the same way UserLong is, and passed
		/// through unchanged.
		/// </summary>
		private int lclHdc;
		private int lclX;
		private int lclY;
		private int lclWidth;
		private int lclHeight;
		/// <summary>
		/// This is the element's user value as delivered with the draw event. It is not read from
		/// the Element.
		/// </summary>
		private int lclUserLong;
		private Layer lclLayer;
		private Element lclElement;

		/// <summary>
		/// The HandleDeviceContext property is the current HDC to draw in.
		/// </summary>
		public int HandleDeviceContext
		{
			get
			{
				return lclHdc;
			}
			set
			{
				lclHdc = value;
			}
		}

		/// <summary>
		/// The X property is the x position to draw at.
		/// </summary>
		public int X
		{
			get
			{
				return lclX;
			}
			set
			{
				lclX = value;
			}
		}

		/// <summary>
		/// The Y property is the y position to draw at.
		/// </summary>
		public int Y
		{
			get
			{
				return lclY;
			}
			set
			{
				lclY = value;
			}
		}

		/// <summary>
		/// The Width property is the width of the area to draw.
		/// </summary>
		public int Width
		{
			get 
			{
				return lclWidth;
			}
			set
			{
				lclWidth = value;
			}
		}

		/// <summary>
		/// The Height property is the height of the area to draw.
		/// </summary>
		public int Height
		{
			get
			{
				return lclHeight;
			}
			set
			{
				lclHeight = value;
			}
		}

		/// <summary>
		/// The Layer property is the Layer being drawn on.
		/// </summary>
		public Layer Layer
		{
			get
			{
				return lclLayer;
			}
			set
			{
				lclLayer = value;
			}
		}

		/// <summary>
		/// The Element property is the Element being drawn.
		/// </summary>
		public Element Element
		{
			get
			{
				return lclElement;
			}
			set
			{
				lclElement = value;
			}
		}
		/// <summary>
		/// The UserLong property is the User data of the element being drawn.
		/// </summary>			
		public int UserLong
		{
			get
			{
				return lclUserLong;
			}
			set
			{
				lclUserLong = value;
			}
		}
	}
}
