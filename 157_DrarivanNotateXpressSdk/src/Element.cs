using System;
using System.Drawing;
using System.Collections;

namespace Drarivan.NotateXpressSdk
{    
    /// <summary>
    /// The Element object is the parent class to all NotateXpress annotation object such as Lines, Boxes, and Strings.  It is the primary object in which all other objects are derived.  The Element object contains the attributes common to all annotation objects in NotateXpress.
    /// </summary>
	public class Element
	{
		/// <summary> 
		/// The object's handle in NotateXpress's internal lists
		/// </summary>
		internal IntPtr NotateId = (IntPtr)0;

        /// <summary>
        /// The Id of the annotation's layer. When not in NotateXpress engine, the Id is stored here.
        /// </summary>
		internal int LayerId = 0;

        /// <summary>
        /// The Id of the element. When not in the NotateXpress engine, the Id is stored here
        /// </summary>
        internal int ElementId = 0;

        /// <summary>
        /// Id of the element's group.  0 if not part of a group.
        /// </summary>
		internal int eGroupId = 0;

		/// <summary>
		/// The owning collection. GroupMember walks Parent.Parent.Groups, so the element must be
		/// given a parent before that property is read.
		/// </summary>
		internal ElementCollection lclParent;

		/// <summary>
		/// Called by the owning collection. Nothing here checks for null.
		/// </summary>
		internal void SetParent(ElementCollection parent)
		{
			lclParent = parent;
		}

		/// <summary>
		/// A nonzero id switches every property and method below from the local fields to the
		/// engine.
		/// </summary>
		internal void SetNotateID(IntPtr NXID)
		{
			NotateId = NXID;
		}

		/// <summary>
		/// Returns the element to detached mode. Later reads return the local fields as last
		/// written locally or last read from the engine.
		/// </summary>
		internal void ClearNotateID()
		{
			NotateId = (IntPtr)0;
		}

		internal void SetLayerID(int LID)
		{
			LayerId = LID;
		}

		internal void ClearLayerID()
		{
			LayerId = 0;
		}

		internal void SetElementID(int EID)
		{
			ElementId = EID;
		}


		internal void ClearElementID()
		{
			ElementId = 0;
		}

		/// <summary>
		/// Read-only view of lclParent. It is null until SetParent has been called.
		/// </summary>
		internal ElementCollection Parent 
		{
			get { return lclParent; }
		}

        /// <summary>
        /// This is an internal function that returns the specific element object.  It is overloaded in the specific element types, because each element has their own Set method.
        /// </summary>
        /// <param name="internalNotateId">Internal resource ID used to get the specific element information</param>
        protected internal virtual void SetSpecificElement(IntPtr internalNotateId)
		{
			
		}

        #region Attributes
        /// <summary>
        /// Cached bounds. While the element is detached (NotateId is zero) this is the only copy;
        /// once attached, every read refreshes it from the engine.
        /// </summary>
        private Rectangle lclRect = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Rectangle dimensions of the item in annotation coordinates.  (This property is not applicable to Line objects in NotateXpress.)
        /// </summary>
        /// <example>The code below gets the rectangle bounds of a box object and adds 50 pixels to each side of the box.	 
        /// <code>
        /// Rectangle newBounds;
        /// newBounds = annpageBasic.Boxes[2].BoundingRectangle;
        /// newBounds.Inflate(50, 50);
        /// annpageBasic.Boxes[2].BoundingRectangle = newBounds;
        /// annxpressBasic.ReDraw();</code></example>
        public Rectangle BoundingRectangle
		{
			get
			{
				int retVal;
                int bottom;
				if (NotateId != (IntPtr)0)
				{
					// The cache is overwritten from the out values before retVal is checked, so a
					// failed call still replaces the cached bounds with whatever the engine wrote
					// to them.
					retVal = WorkerImports.WrkrPrgGetItemRect(NotateId,
						LayerId,
						ElementId,
                        out int left,
						out int top,
						out int right,
						out bottom);
					// The engine reports the edges and the size is derived from them. For example,
					// left 10, top 20, right 50, bottom 80 gives a 40 x 60 rectangle at (10, 20).
					lclRect.Height = bottom - top;
					lclRect.Width = right - left;
					lclRect.Location = new Point(left, top);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclRect;
			}
			set
			{
				// The cache is updated before the engine call, so it keeps the new value even when
				// the engine reports an error.
				lclRect = value;
				if (NotateId != (IntPtr)0)
				{
					// Rectangle.Right and Bottom are Left + Width and Top + Height. A 40 x 60
					// rectangle at (10, 20) is sent as 10, 20, 50, 80, which matches what the
					// getter reads back.
					int retVal = WorkerImports.WrkrPrgSetItemRect(NotateId,
						LayerId,
						ElementId,
						value.Left,
						value.Top,
						value.Right,
						value.Bottom);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        /// <summary>
        /// Held as long because the engine attribute call returns a long. It is narrowed to int on
        /// return.
        /// </summary>
        private long lclNumberPoints = 0;
        /// <summary>
        /// Returns the number of points used to draw the item.
        /// </summary>
		/// <example>The code below displays the number of points used in the Polyline object.
		/// <code>ReportLine.Text = annpageBasic.PolyLines[0].NumberPoints.ToString();</code></example>
		public int NumberPoints
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					// Detached elements have no points in the engine, so they return the cached
					// value, which stays 0 because nothing here sets it.
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, 
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectAttribNumberPoints,
						out lclNumberPoints);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				// An unchecked cast. Only the low 32 bits of an engine value outside the int range
				// are kept.
				return (int)lclNumberPoints;
			}
		}

        /// <summary>
        /// Stored as long to match the engine call, while the public property is int. Reads narrow
        /// it with an unchecked cast.
        /// </summary>
        private long lclUserLong = 0;
        /// <summary>
        /// Object that is used by the NotateXpress application developer for the storage of custom values.
        /// </summary>
		public int UserLong
		{
			get 
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, 
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectUserLong,
						out lclUserLong);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return (int)lclUserLong;

			}
			set 
			{
				lclUserLong = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, 
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectUserLong,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private string lclUserString = "";
        /// <summary>
        /// String that is used by the NotateXpress application developer for the storage of custom values for an object.
        /// </summary>
        /// <example>The code below writes a user string to the string object.
        /// <code>annpageBasic.Strings[0].UserString = "See the CEO if you lose this";
        /// annxpressBasic.ReDraw();</code>
        /// </example>
        public string UserString
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeString(NotateId,
						LayerId,
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectUserString,
						out lclUserString);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclUserString;
			}
			set 
			{
				lclUserString = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeString(NotateId,
						LayerId,
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectUserString,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private bool lclLocked = false;
        /// <summary>
        /// Prevents the item from being changed via the mouse.  Useful when displaying form
        /// information using Raster files or other static image data.  When based in NotateXpress mode,
        /// setting this property to "true" prevents the end-user from changing the
        /// location, size, or other characteristics of the object by using the mouse,
        /// basically creating your own form.  Setting this property to true does not
        /// prevent the object from being accessed by the object model to be changed
        /// programmatically.
        /// </summary>
		public bool Locked 
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					// Attached reads write straight into the local field, so the cache also tracks
					// the engine's last reported value. The same applies to the other boolean
					// attributes below.
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectLocked,
						out lclLocked);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclLocked;
			}
			set 
			{
				// As with the other setters, the local field is updated first and is not rolled
				// back when the engine reports an error.
				lclLocked = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectLocked,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private bool lclVisible = true;
        /// <summary>
        /// Determines whether the item is visible when rendered in the Canvas object or an image in memory.
        /// </summary>
        /// <example>The code below changes the visibility of the second line object..
        /// <code>annpageBasic.Lines[1].Visible = false; //hides the 2nd line
        /// annxpressBasic.ReDraw();</code></example>
		public bool Visible 
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectVisible,
						out lclVisible);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclVisible;
			}
			set 
			{
				lclVisible = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectVisible,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private bool lclShowHandles = true;
        /// <summary>
        /// Determines whether the editing handles are visible for this element when the mouse hovers over it.
        /// </summary>
        /// <example>The code below removes the editing handles from the selected element.
        /// <code>annpageBasic.Boxes[lastElementID].ShowHandles = false;
        /// annxpressBasic.ReDraw();</code>
        /// </example>
		public bool ShowHandles
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectShowHandles,
						out lclShowHandles);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclShowHandles;
			}
			set 
			{
				lclShowHandles = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectShowHandles,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private bool lclMoveable = true;
        /// <summary>
        /// Determines whether the item can be moved by the end-user.  Similar to Locked,
        /// if this property is set to "false", the end-user will not be able to change
        /// the position of the item using the mouse.
        /// </summary>
		public bool Moveable 
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectMoveable,
						out lclMoveable);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclMoveable;
			}
			set 
			{
				lclMoveable = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectMoveable,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private bool lclSelected = false;
        /// <summary>
        /// Determines if the item is currently selected by the user and/or clicked through the mouse.  Use this to find what the end-user has selected.  This property can also be used to select the item programmatically.
        /// </summary>
		public bool Selected
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectSelected,
						out lclSelected);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclSelected;
			}
			set 
			{
				lclSelected = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectSelected,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

        private bool lclSizeable = true;
        /// <summary>
        /// Determines whether or not an item can be re-sized.  If "false", the end-user will not be able to move the edges of the item.
        /// </summary>
		public virtual bool Sizeable 
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectSizeable,
						out lclSizeable);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclSizeable;
			}
			set 
			{
				lclSizeable = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectSizeable,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

		private bool lclFixed = false;
        /// <summary>
        /// Determines whether or not the annotation is a fixed annotation.
        /// </summary>
		public bool Fixed
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectFixed,
						out lclFixed);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclFixed;
			}
			set 
			{
				lclFixed = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectFixed,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
		}

		/// <summary>
		/// Default returned while detached. This property has no setter, so only an engine read
		/// changes it.
		/// </summary>
		private DateTime lclDateTime = new DateTime(1968,2,29);
        /// <summary>
        /// The time the annotation object was created as implied by the creation method.  This property is only implemented if the annotation resource is based in the NotateXpress layout engine.
        /// </summary>
		public DateTime CreateTime 
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					// The engine fills lclDateTime directly, so it also keeps the last value read
					// from the engine.
					int retVal = WorkerImports.WrkrGetObjectAttributeVariant(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectCreateTime,
						out lclDateTime);					
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclDateTime;
			}
		}

        private string lclToolTipText = "";
        /// <summary>
        /// The string used for Tooltip text when the element is selected.  
        /// </summary>
        /// <example>The code below sets the text for the Box object's tool tip.
        /// <code>annpageBasic.Boxes[0].ToolTipText = "Added by ME";</code>
        /// </example>
        public string ToolTipText
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeString(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectToolTip,
						out lclToolTipText);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return lclToolTipText;
			}
			set 
			{
				lclToolTipText = value;
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeString(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectToolTip,
						value);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
			}
        }

        /// <summary>
        /// Boolean determining if element is a group member or not.  If defined in NotateXpress, it will query the resource for the group ID.  If not defined, a resource-not-defined error is reported.  If group ID = 0, IsGroupMember returns false.
        /// </summary>
		public bool IsGroupMember
		{
			get
			{
				// Detached elements report Error_ResourceNotDefined and then return false, if the
				// error handler returns at all.
				bool retVal = false;
				int lclGID = 0;
				if (NotateId != (IntPtr)0)
			    {
				    int rVal = WorkerImports.WrkrPrgGetItemGroupID(NotateId, 
						    LayerId,
						    ElementId,
						    out lclGID);
                    if (rVal != 0)
				    {
					    ErrorHandler.HandleNotateError(rVal);				
				    }
				    // Caches the engine's group id even when the call failed. 0 means no group.
				    eGroupId = lclGID;
				    //set the return value if this element belongs to a group	
				    if (lclGID != 0)
				    {
					    retVal = true;
				    }
			    }
			    else //eGroupId won't be valid since we don't have a resource ID
			    {
				    ErrorHandler.HandleNotateError(NotateXpressResult.Error_ResourceNotDefined);
			    }
			    return retVal;
			
			}
		}

        /// <summary>
        /// Returns the group member object of the element group member.  Returns a null object if the element is not defined as a group member.
        /// </summary>
		public Group GroupMember
		{
			get
			{
				int lclGID = 0;
				if (NotateId != (IntPtr)0)
				{
					int rVal = WorkerImports.WrkrPrgGetItemGroupID(NotateId, 
						LayerId,
						ElementId,
						out lclGID);
					if (rVal != 0)
					{
						ErrorHandler.HandleNotateError(rVal);				
					}
					eGroupId = lclGID;
					//set the return value if this element belongs to a group
					if (lclGID != 0)
					{
						// Groups are looked up on the collection's parent by id. If no group has
						// that id, the method returns null, the same result as for an ungrouped
						// element.
						int grpCount = this.Parent.Parent.Groups.Count;
						for (int i=0; i<grpCount; i++)
						{
							if (this.Parent.Parent.Groups[i].GroupId == eGroupId)
							{
								return this.Parent.Parent.Groups[i];
							}
						}
					}
					return null;

				}
				else //eGroupId won't be valid since we don't have a resource ID
				{
					// Grouping exists only in the engine, so a detached element reports an error
					// and yields null.
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ResourceNotDefined);
					return null;
				}
			}
		}

        /// <summary>
        /// Moves the annotation object up one level in the Z-order, one object level in the ElementCollection collection.
        /// </summary>
        /// <example>The code below moves the Box element up one level when the page is loaded.
        /// <code>annpageBasic.Boxes[1].NudgeUp();
        /// annxpressBasic.ReDraw();</code>
        /// </example>
		public void NudgeUp()
		{
			if (NotateId != (IntPtr)0)
			{
				// Z-order changes exist only in the engine. Detached elements report
				// Error_ResourceNotDefined instead.
				int retVal = WorkerImports.WrkrNudgeUp(NotateId, LayerId, ElementId);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError(NotateXpressResult.Error_ResourceNotDefined);
			}
		}

        /// <summary>
        /// Moves the annotation object down one level in the Z-order, one object level in the ElementCollection collection.
        /// </summary>
        /// <example>The code below moves the Box element down one level when the page is loaded.
        /// <code>annpageBasic.Boxes[1].NudgeDown();
        /// annxpressBasic.ReDraw();</code>
        /// </example>
        public void NudgeDown()
		{
			if (NotateId != (IntPtr)0)
			{
				int retVal = WorkerImports.WrkrNudgeDn(NotateId, LayerId, ElementId);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError(NotateXpressResult.Error_ResourceNotDefined);
			}
		}

        /// <summary>
        /// Has no setter. Use NudgeUp and NudgeDown to change the order. The value is narrowed from
        /// long like the other long attributes.
        /// </summary>
        private long lclZOrder = 0;
        /// <summary>
        /// Gets the Z-order of the specified element.
        /// </summary>
        public int ZOrder
		{
			get
			{
				if (NotateId != (IntPtr)0)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,
						LayerId, 
						ElementId,
						(int)NotateXpressObjectAttributeFlags.XprObjectZOrder,
						out lclZOrder);
					if (retVal != 0)
					{
						ErrorHandler.HandleNotateError(retVal);
					}
				}
				return (int)lclZOrder;
			}
		}
		#endregion

        /// <summary>
        /// User data kept while detached. SortedList orders entries by key, so FindFirst and
        /// FindNext walk the local data in key order rather than insertion order.
        /// </summary>
        private SortedList lclUserData = new SortedList();
        /// <summary>
        /// Cursor shared by UserDataFindFirst and UserDataFindNext for local data. Only one local
        /// walk can be in progress per element.
        /// </summary>
        private int lclUserDataCount = 0;

        #region Methods

        /// <summary>
        /// Gets the string value associated with the user key
        /// </summary>
        /// <param name="key">index to search for in user data table</param>
        /// <returns>string data</returns>
        /// <example>The code below gets the user associated with keyWord 'Command' in a Box object.
        /// <code>if (annpageBasic.Boxes[0].UserDataFind("COMMAND") == "OKAY TO READ")
        /// {
        ///     ReportLine.Text = "PROCEED";
        /// 	}
        /// else
        /// {
        ///     ReportLine.Text = "STOP";
        /// }</code>
        /// </example>
		public string UserDataFind(string key)
		{
			string userDataVal = "";
			if (NotateId != (IntPtr)0)
			{
				int retVal = WorkerImports.WrkrPrgItemUserDataFind(NotateId,
					LayerId, ElementId, 
					key,
					out userDataVal);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				try
				{
					// IndexOfKey returns -1 for a missing key, and GetByIndex(-1) throws
					// ArgumentOutOfRangeException, which is mapped to Error_ItemNotFound. A null
					// key throws ArgumentNullException from IndexOfKey, which is not caught here.
					return (string)lclUserData.GetByIndex(lclUserData.IndexOfKey(key));
				}
				catch (ArgumentOutOfRangeException)
				{
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ItemNotFound);
				}
			}
			// When the engine reports an error and the handler returns, the caller gets whatever
			// the engine wrote to the out value.
			return userDataVal;
		}


        /// <summary>
        /// Gets the first key and user data available.
        /// </summary>
        /// <param name="key">Reference to a string to return which key was returned.</param>
        /// <returns>String with the value at the key found</returns>
        /// <example>The code below gets the unsorted keys and associated user data from the box object.
        ///	<code>string retKey;
		///	string uData;
		///	if (annpageSelectedNotate.Elements[0].ElementType == XpressElementType.Box)
		///	{
        ///    	uData = annpageSelectedNotate.Boxes[0].UserDataFindFirst(out retKey);
		///    	do
		///	    {
        ///	        outputLine.Text += "\nKey=" + retKey + " data=" + uData;
		///		    uData = annpageSelectedNotate.Boxes[0].UserDataFindNext(out retKey);
        ///	    } while (uData != "");
        ///	}</code></example>
		public string UserDataFindFirst(out string key)
		{
			key = "";
			string userDataVal = "";
			if (NotateId != (IntPtr)0)
			{
				int retVal = WorkerImports.WrkrPrgItemUserDataFindFirst(NotateId,
					LayerId,
					ElementId,
					out key,
					out userDataVal);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				try
				{
					// Starting a walk always resets the local cursor to the first entry.
					lclUserDataCount = 0;
					// With no local entries, both checks fail and the method returns "" with key
					// "", without reporting an error.
					if (lclUserData.Keys.Count > lclUserDataCount)
					{
						key = (string)lclUserData.GetKey(lclUserDataCount);
					}
					if (lclUserData.Values.Count > lclUserDataCount)
					{
						return (string)lclUserData.GetByIndex(lclUserDataCount);
					}
				}
				catch (ArgumentOutOfRangeException)
				{
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ItemNotFound);
				}
			}
			return userDataVal;
		}

        /// <summary>
        /// Gets the next key and user data available.
        /// </summary>
        /// <param name="key">Reference to string which key was returned.</param>
        /// <returns>String value associated with the key</returns>
        /// <example>The code below gets the unsorted keys and associated user data from the box object.
        /// <code>string retKey;
		///string uData;
		///if (annpageSelectedNotate.Elements[0].ElementType == XpressElementType.Box)
		///{
        ///    uData = annpageSelectedNotate.Boxes[0].UserDataFindFirst(out retKey);
		///    do
		///    {
        ///        outputLine.Text += "\nKey=" + retKey + " data=" + uData;
		///	    uData = annpageSelectedNotate.Boxes[0].UserDataFindNext(out retKey);
        ///    } while (uData != "");
        ///}</code></example>
		public string UserDataFindNext(out string key)
		{
			key = "";
			string userDataVal = "";
			if (NotateId != IntPtr.Zero)
			{
				int retVal = WorkerImports.WrkrPrgItemUserDataFindNext(NotateId,
					LayerId,
					ElementId,
					out key,
					out userDataVal);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				try
				{
					// Pre-increment, so the entry at index 0 is returned only by FindFirst. With
					// three entries, calls to FindNext return indexes 1 and 2, and the third call
					// goes past the end.
					lclUserDataCount++;
					// Past the last entry, GetKey throws ArgumentOutOfRangeException, which is
					// reported as Error_ItemNotFound. The cursor stays advanced, so later calls
					// also fail until FindFirst resets it. The sample loop stops on "" only if the
					// handler returns.
					key = (string)lclUserData.GetKey(lclUserDataCount);
					return (string)lclUserData.GetByIndex(lclUserDataCount);
				}
				catch (ArgumentOutOfRangeException)
				{
					ErrorHandler.HandleNotateError(NotateXpressResult.Error_ItemNotFound);
				}
			}
			return userDataVal;
		}

        /// <summary>
        /// Adds a key/user data pair to the user data table.
        /// </summary>
        /// <param name="key">Index to store </param>
        /// <param name="newVal">Associate info to store under the key</param>
        /// <example>The code below adds a string value to the user data table.
        /// <code>annpageBasic.Boxes[0].UserDataAdd("Company", "Drarivan");</code>
        /// </example>
        public void UserDataAdd(string key, string newVal)
		{
			if (NotateId != (IntPtr)0)
			{
				int retVal = WorkerImports.WrkrPrgItemUserDataAdd(NotateId, 
					LayerId, 
					ElementId,
					key, 
					newVal);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				// SortedList.Add throws ArgumentException for a duplicate or null key. A detached
				// element therefore cannot overwrite an existing key, and the key must be deleted
				// first.
				lclUserData.Add(key, newVal);
			}
		}

        /// <summary>
        /// Deletes the user data that is associated with the key contained in the object.
        /// </summary>
        /// <param name="key">The User Data key to delete.</param>
        /// <example>The code below deletes a User Data entry associated with the key "FILENUM".
        /// <code>annpageBasic.Boxes[0].UserDataDelete("FILENUM");</code>
        /// </example>
        public void UserDataDelete(string key)
		{
			if (NotateId != (IntPtr)0)
			{
				int retVal = WorkerImports.WrkrPrgItemUserDataDelete(NotateId,
					LayerId, 
					ElementId, 
					key);
				if (retVal != 0)
				{
					ErrorHandler.HandleNotateError(retVal);
				}
			}
			else
			{
				// SortedList.Remove does nothing when the key is absent, so deleting a missing key
				// while detached reports no error. If a FindFirst/FindNext walk is in progress,
				// removing an entry shifts the indexes after it, and the walk can skip one entry.
				lclUserData.Remove(key);
			}
		}

        #endregion
	}
}
