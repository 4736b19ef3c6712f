using System;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>The BaseToolbarDefault object provides properties and methods that manipulate the default tool settings for a particular tool type.</summary>
    /// <remarks> <para>You can access BaseToolbarDefaults from the NotateXpress object model via the <see cref="NotateXpress.GetCurrentToolDefaults"/> property, the <see cref="Document.GetToolDefaults"/> method, and the <see cref="Layer.GetLayerDefaults"/> method.
    /// <note type="caution">You should never declare a <see cref="BaseToolbarDefaults"/> object variable. Use the literal value <b>xpr.<i>Tool_Type</i>Toolbar</b> to return the correct object type in place of a BaseToolbarDefaults object. For example, to obtain the default tool settings for a highlight tool, you should use the following code: 
    /// <code>
    /// Drarivan.NotateXpressSdk.HighlightToolbarDefaults myHighLightDefaults;
    /// myHighlightDefaults = (xpr.HighLightToolbarDefaults)xpr.GetCurrentToolDefaults;
    /// </code>
    /// </note> 
    /// <note type="caution">NoteXpress 64 bit drawing performance when using an iterative call to the <i>GetToolDefaults</i> method may be affected. NotateXpress 64 calls the <i>GetToolDefaults</i> method when the <i>Tool</i> property is queried. The complete performance effect depends on the usage of the GetToolDefaults()/Tool APIs. You can minimize the impact by setting default palette tool settings and using file tool settings rather than calling <i>GetToolDefaults</i> method or query the <i>Tool</i> property repeatedly within code loops or creation of multiple Element objects. </note>           
    /// </para> </remarks>
    public class BaseToolbarDefaults
    {
        /// <summary>
        /// A zero NotateId means the object is detached, and every property then reports
        /// WRAPPER_NOT_CONNECTED.
        /// </summary>
        internal IntPtr NotateId = IntPtr.Zero;

        /// <summary>
        /// A nonzero LayerId switches every attribute call from the global tool defaults to the
        /// per-layer tool settings; 0 means global.
        /// </summary>
        internal int LayerId = 0;

        /// <summary>
        /// Maps the concrete subclass to the native tool code. Order matters only if subclasses
        /// inherit from each other, and any unlisted type falls back to BUTTON_TOOL.
        /// </summary>
        private int BaseToolType()
        {
            if (this is RectangleToolbarDefaults)
                return WorkerImports.RECTANGLE_TOOL;
            if (this is FreehandToolbarDefaults)
                return WorkerImports.FREEHAND_TOOL;
            if (this is LineToolbarDefaults)
                return WorkerImports.LINE_TOOL;
            if (this is PolyLineToolbarDefaults)
                return WorkerImports.POLYLINE_TOOL;
            if (this is PolygonToolbarDefaults)
                return WorkerImports.POLYGON_TOOL;
            if (this is EllipseToolbarDefaults)
                return WorkerImports.ELLIPSE_TOOL;
            if (this is StampToolbarDefaults)
                return WorkerImports.STAMP_TOOL;
            if (this is TextToolbarDefaults)
                return WorkerImports.TEXT_TOOL;
            if (this is ImageToolbarDefaults)
                return WorkerImports.IMAGE_TOOL;
            if (this is ButtonToolbarDefaults)
                return WorkerImports.BUTTON_TOOL;
            if (this is RulerToolbarDefaults)
                return WorkerImports.RULER_TOOL;
            if (this is ProtractorToolbarDefaults)
                return WorkerImports.PROTRACTOR_TOOL;
            if (this is BlockHighlightToolbarDefaults)
                return WorkerImports.BLOCK_HIGHLIGHT_TOOL;
            if (this is NoteToolbarDefaults)
                return WorkerImports.NOTE_TOOL;

            return WorkerImports.BUTTON_TOOL;
        }

        internal void SetNotateID(IntPtr NXID)
        {
            this.NotateId = NXID;
        }

        internal void ClearNotateID()
        {
            this.NotateId = IntPtr.Zero;
        }

        internal void SetLayerID(int LID)
        {
            this.LayerId = LID;
        }

        internal void ClearLayerID()
        {
            this.LayerId = (0);
        }

        internal bool LayerBased
        {
            get
            {
                return (this.LayerId != 0);
            }
        }

        internal bool Connected
        {
            get
            {
                return (this.NotateId != IntPtr.Zero);
            }
        }

        /// <summary>Contains the tool's user-defined attribute as an integer value. For highlight tools, this attribute must be black (0) for highlights to export as burn-ins.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs  a value of 0 is returned. Otherwise, the tool's user-defined attribute integer value is returned.</returns>
        /// <remarks>This property is read/write. Users can edit this attribute by opening the Tool Properties dialog box, clicking the <b>Advanced</b> tab.</remarks>
        public int UserLong
        {
            get
            {
                if (this.Connected == true)
                {
                    // The native value is 64-bit and is truncated to int on return, so higher bits
                    // are lost.
                    long lclUserValue = 0;
                    int iReturnValue;

                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttribute(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_USERLONG, out lclUserValue);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeLong(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_USERLONG, out lclUserValue);
                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    // The value is returned even after an error, in case HandleNotateError does
                    // not throw.
                    return (int)(lclUserValue);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return 0;
            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttribute(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_USERLONG, (ulong)(value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeLong(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_USERLONG, (ulong)(value));
                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }
        }

        /// <summary>Contains the tool's user-defined attribute as a string value.</summary>
        /// <exception cref="NotateXpress.BadStringSizeException">Thrown when an attempt is made to retrieve the <i>UserString</i> property value that is greater than <i>MAX_ATTRIB_STR_LEN</i> (255 characters). </exception>
        /// <remarks>This property is read/write. Users can edit this attribute by opening the Tool Properties dialog box, clicking the <b>Advanced</b> tab.  If the tool attribute has not been defined, an empty string is returned. To determine if the attribute has not been defined, the stored string is zero terminated. </remarks>
        public string UserString
        {
            get
            {
                // Starts empty so that a failed call returns an empty string rather than null.
                String lclUserValue = "";
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeString(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_USERSTRING, ref lclUserValue);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeString(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_USERSTRING, ref lclUserValue);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return lclUserValue;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return "";
            }
            set
            {
                if (this.Connected == true)
                {
                    int lclReturnValue;

                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeString(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_USERSTRING, value);
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeString(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_USERSTRING, value);
                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
                
            }
        }
        /// <summary>Returns whether or not the object is locked from being edited.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a value of <b>False</b> is returned. Otherwise, the <b>True</b> indicates that the object is locked, otherwise <b>False </b>.</returns>
        /// <remarks>This property is read/write. Users can edit the <i>Locked</i> attribute in the Tool Properties dialog box by clicking the<b>Advanced</b> tab.</remarks>
        public bool Locked
        {
            get
            {
                bool LockFlag = false;
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_LOCK, out LockFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_LOCK, out LockFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return (LockFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return false;
            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_LOCK, (value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_LOCK, (value));

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }
        }
        
        /// <summary>Returns whether the object is visible or hidden.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a value of <b>False</b> is returned. Otherwise, the <b>True</b> indicates that the object is visible and <b>False</b> indicates that the object is hidden.</returns>
        /// <remarks>This property is read/write. Users can edit the <i>Visible</i> attribute in the Tool Properties dialog box by clicking the <b>Advanced</b> tab.</remarks>
        public bool Visible
        {
            get
            {
                // Starts true, yet the detached path returns false, so the two failure paths
                // report different values.
                bool VisibleFlag = true;
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_VISIBLE, out VisibleFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_VISIBLE, out VisibleFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return (VisibleFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                // False when detached, even though a connected failure can return true.
                return false;

            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_VISIBLE, (value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_VISIBLE, (value));

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }
        }

        /// <summary>Returns whether or not the object displays its handles.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a value of <b>False</b> is returned. Otherwise, the <b>True</b> indicates that the handles are displayed; otherwise <b>False</b> is returned.</returns>
        /// <remarks>This property is read/write.<note type="caution">This property does not apply to the <see cref="RulerToolbarDefaults"/> and <see cref="ProtractorToolbarDefaults"/> tools.</note></remarks>
        public bool ShowHandles
        {
            get
            {
                // ShowHandles, Moveable and Sizeable also start their flags at true, which is what
                // a failed native call returns.
                bool ShowFlag = true;
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_DRAW_HANDLES, out ShowFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_DRAW_HANDLES, out ShowFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return (ShowFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return false;
            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_DRAW_HANDLES, (value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_DRAW_HANDLES, (value));
					if (lclReturnValue == 0)
						return;
					ErrorHandler.HandleNotateError(lclReturnValue);
					return;
				}
				ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
				return;
			}
        }
        /// <summary>Returns whether or not the object can be moved after it is created.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a value of <b>False</b> is returned. Otherwise, the <b>True</b> indicates that the object can be moved, otherwise <b>False</b> is returned.</returns>
        /// <remarks>This property is read/write.</remarks>
        public bool Moveable
        {
            get
            {
                bool MlockFlag = true;
                int iReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_MOVEABLE, out MlockFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_MOVEABLE, out MlockFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return (MlockFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return false;
            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_MOVEABLE, (value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_MOVEABLE, (value));

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }
        }

        /// <summary>Returns a Boolean value that indicates whether or not an object has been defined as initially selected when the document is loaded. </summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a value of <b>False</b> is returned. Otherwise, the <b>True</b> indicates that the markerobject has been selected, otherwise<b>False</b> is returned.</returns>
        /// <remarks>This property is read/write. Users can edit the<i>Selected</i> attribute in the Tool Properties dialog box by clicking the<b>Advanced</b> tab.</remarks>
        public bool Selected
        {
            get
            {
                bool SelectFlag = false;
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_SELECT, out SelectFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_SELECT, out SelectFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return (SelectFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return false;
            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_SELECT, (value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_SELECT, (value));

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;

                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }
        } 
   
        /// <summary>Returns whether or not the object can be sized after it is created.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a <b>False</b> is returned. Otherwise, the <b>True</b> indicates that the object can be sized, otherwise <b>False</b> is returned.</returns>
        /// <remarks>This property is read/write. Users can edit the <i>Sizeable</i> attribute in the Tool Properties dialog box by clicking the<b>Advanced</b> tab.</remarks>
        public virtual bool Sizeable
        {
            get
            {
                bool SizeFlag = true;
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_SIZEABLE, out SizeFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_SIZEABLE, out SizeFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return (SizeFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return false;
            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_SIZEABLE, (value));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_SIZEABLE, (value));

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }

        }

        /// <summary>Returns whether or not the object state is <b>Fixed</b>. Fixed objects can not be manipulated. </summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs a value of <b>False</b> is returned. Otherwise, the<b>True</b> indicates that the object is fixed, otherwise<b>False</b> is returned.</returns>
        /// <remarks>This property is read/write. Users can edit the<i>Fixed</i> attribute in the Tool Properties dialog box by clicking the<b>Advanced</b> tab.</remarks>
        public bool Fixed
        {
            get
            {
                bool FixedFlag = false;
                int iReturnValue;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_FIXED, out FixedFlag);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_FIXED, out FixedFlag);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);

                    return (FixedFlag);
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return false;
            }
            set
            {
                int iReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrSetToolDefaultAttributeBool(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_FIXED, (value));
                    else
                        iReturnValue = WorkerImports.WrkrSetToolAttributeBool(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_FIXED, (value));

                    if (iReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(iReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;   
            }

        }

        /// <summary>Sets or returns the tool tip text of an object.</summary>
        /// <exception cref="NotateXpress.BadStringSizeException">Thrown when an attempt is made to retrieve the <i>ToolTipText</i> property value that is greater than <i>MAX_ATTRIB_STR_LEN</i> (255 characters).</exception>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs, an empty string is returned. Otherwise, the object's tool tip text is returned.</returns>
        /// <remarks> <para>This property is read/write.</para>
        /// <para>If the tooltip attribute is not defined, the <i>ToolTipText</i> property will return an empty string. If the tooltip is defined, the stored string is zero terminated. To determine if the tooltip is defined use the <b>Element::HasTooltip</b> method. </para>
		/// <para>Users can edit the <i>ToolTipText</i> attribute in the Tool Properties dialog box by clicking the <b>Advanced</b> tab. If the tooltip is defined, the value entered by the user in the<b> Tooltip</b> field will be used. Otherwise, if the user-entered text field is empty, the hint text (selected by user) will be used.</para> <para>When graphics overlap, the tooltip text of the uppermost layer/element is displayed. In addition, the tooltip preference <b>NxLockEditLayers</b> is spcified, only the tooltip associated with an element on an editable layer is displayed.</para><note type="caution">This attribute setting does not apply to the <see cref="RulerToolbarDefaults"/> and <see cref="ProtractorToolbarDefaults"/> tools.</note>
		/// </remarks>
		public string ToolTipText
        {
            get
            {
                // With a nonzero native code the returned string is whatever the call left in
                // place, possibly empty.
                String lclToolTipValue = "";
                int iReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttributeString(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_TOOLTIP, ref lclToolTipValue);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeString(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_TOOLTIP, ref lclToolTipValue);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return lclToolTipValue;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return "";

            }
            set
            {
                int lclReturnValue;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttributeString(this.NotateId, this.BaseToolType(), WorkerImports.ATTRIB_TOOLTIP, value);
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeString(this.NotateId, this.LayerId, this.BaseToolType(), WorkerImports.ATTRIB_TOOLTIP, value);

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;

            }
        }
    }
}
