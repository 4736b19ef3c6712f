/*
 * Keeps the settings of one stamp annotation in private fields and mirrors them to a native
 * element through WorkerImports. The settings are pen width, text orientation, text, font,
 * highlight flag, four colors, back style, hatch style and auto-size. While NotateId is zero,
 * every property reads and writes only its field. Once NotateId is set, each getter asks the
 * native side and stores the answer back into the field, and each setter stores the field first
 * and then sends the value. SetSpecificElement pushes every cached field at once to a given
 * handle, so values assigned before attachment still reach the native element. Fonts cross the
 * boundary as GDI handles that are deleted right after each call, and Dispose releases the cached
 * Font.
 */
using System;

namespace Drarivan.NotateXpressSdk
	{
	/// <summary>
	/// Represents a Stamp element
	/// </summary>
    public class StampTool : Element, IDisposable
		{
		/// <summary>
		/// variable defines the width of the pen used to draw an element.
		/// </summary>
		long lclPenWidth;
		/// <summary>
		/// variable defines the Orientation of the text in the stamp element.
		///  The text  can be rotated by 90, 180 or 270 degress.
		/// </summary>
		TextOrientation lclTextOrientation;
		/// <summary>
		/// variable stores the text string to be displayed in this stamp element.
		/// </summary>
		string lclText = "";
		/// <summary>
		/// variable sets the logical font of the text used in the Element.
		/// </summary>
		System.Drawing.Font lclLogFont = new System.Drawing.Font("Courier New", 15);
		/// <summary>
		/// variable sets the background color of the text used in the Element.
		/// </summary>
		bool lclHighlightBack;
		/// <summary>
		/// variable will set the pen color of the Element.
		/// </summary>
		System.Drawing.Color lclPenColor;
		/// <summary>
		/// variable sets the color of the text used in the Element.
		/// </summary>
		System.Drawing.Color lclTextColor;
		/// <summary>
		/// variable sets the background color of the Element.
		/// </summary>
		System.Drawing.Color lclBackColor;
		/// <summary>
		/// varibale sets the hatch color of the Element.
		/// </summary>
		System.Drawing.Color lclHatchColor;
		/// <summary>
		/// variable sets the border style of the Element.  The options are
		/// transparent or opaque.
		/// </summary>
		BackStyle lclBackStyle = BackStyle.Transparent;
		/// <summary>
		/// variable sets the hatch variation of the Element.
		/// </summary>
		HatchStyle lclHatchStyle = HatchStyle.None;
		/// <summary>
		/// variable sets the resizing of the Element.
		/// </summary>
        AutoSize lclAutoSize = AutoSize.ToContents;

		/// <summary>
		/// A parameterless constructor for the class
		/// </summary>
		public StampTool()
			{
			// These are the starting colors until a property or the native side replaces them.
			// FromArgb with three arguments takes red, green and blue and makes the color opaque,
			// so this pen is R=255, G=0, B=255. Through ToWin32 it becomes 0x00FF00FF, which looks
			// the same as the RGB form only because red and blue are equal.
			lclPenColor = System.Drawing.Color.FromArgb(0xff, 0x00, 0xff);
			lclTextColor = System.Drawing.Color.Red;
			// The background is R=0, G=0, B=0xC0. ToWin32 puts blue in the third byte, so
			// SetSpecificElement sends this field as 0x00C00000 (12582912), not as 0xC0.
			lclBackColor = System.Drawing.Color.FromArgb(0, 0, 0xc0);
			lclHatchColor = System.Drawing.Color.Black;
            }


		/// <summary>
		/// Sets the attributes of a StampTool element (all existing attributes).  This method is used by NotateXpress to define the initial attributes of an element
		/// </summary>
		/// <param name="internalNotateId">The internal NXPTR identifier handle</param>
        protected internal override void SetSpecificElement(IntPtr internalNotateId)
			{
			// Sends the cached fields one attribute per call, in this fixed order, to the element
			// named by the handle argument and ElementId. Each return code other than SUCCESS is
			// passed to ErrorHandler before the next attribute goes out. Unlike the property
			// accessors, these calls take no LayerId and use the handle argument rather than
			// this.NotateId. Numeric values are cast to ulong, so the bit pattern of the long
			// passes through unchanged.
			int result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.PenWidth, (ulong)lclPenWidth);
			if (result != (int)ReturnCodes.SUCCESS)
                ErrorHandler.HandleNotateError(result);
                
     
            // The enum travels as its underlying integer. The native side never sees the member
            // name.
            result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.TextOrientation, (ulong)this.lclTextOrientation);
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			// Text uses the string variant of the call. A stamp whose text was never assigned
			// sends the initial empty string.
			result = WorkerImports.WrkrPrgSetElementAttributeString( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.Text, lclText);
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			// ToHfont creates a fresh GDI font handle from the managed Font. The handle is deleted
			// on the line after the call and before the result is checked, so it is released
			// whether or not the call succeeded.
			IntPtr hFont = this.lclLogFont.ToHfont();
			result = WorkerImports.WrkrElementSetFont( internalNotateId, this.ElementId, hFont);
			WorkerImports.DeleteObject(hFont); // must clean this up since we have duplicated it when setting it
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			// The flag uses the Boolean variant of the call, so no numeric conversion applies
			// here.
			result = WorkerImports.WrkrPrgSetElementAttributeBool( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HighlightBack, this.lclHighlightBack);
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			// ColorTranslator.ToWin32 packs a color as 0x00BBGGRR and drops alpha. Any
			// transparency set on these color fields therefore never reaches the native side.
			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.PenColor, (ulong)System.Drawing.ColorTranslator.ToWin32(lclPenColor));
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			// With the default text color Red, ToWin32 yields 0x000000FF, so the number sent here
			// is 255.
			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.TextColor, (ulong)System.Drawing.ColorTranslator.ToWin32(lclTextColor));
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.BackColor, (ulong)System.Drawing.ColorTranslator.ToWin32(lclBackColor));
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int)(Drarivan.NotateXpressSdk.ElementAttribute.HatchColor), (ulong)System.Drawing.ColorTranslator.ToWin32(lclHatchColor));
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			// The last three attributes are enums sent as numbers. If no property was set before
			// this method runs, the element receives Transparent, None and ToContents.
			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.BackStyle, (ulong)this.lclBackStyle);
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HatchStyle, (ulong)this.lclHatchStyle);
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

			result = WorkerImports.WrkrPrgSetElementAttributeLong( internalNotateId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.AutoSize, (ulong)this.lclAutoSize);
			if (result != (int)ReturnCodes.SUCCESS)
				ErrorHandler.HandleNotateError((int)result);

            }

		/// <summary>
		/// Gets/Sets the pen width attribute of the StampTool element
		/// </summary>
        public int PenWidth
            {
            // Reads through to the native element only while NotateId is non-zero. The out
            // argument writes straight into lclPenWidth, so the field holds the last value the
            // native side reported. While detached, the getter returns the cached value untouched.
            get
                {
                if( this.NotateId != IntPtr.Zero )
                    {
                    int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.PenWidth, out lclPenWidth);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	
                    
                // The field is a long but the property is an int. The cast keeps only the low 32
                // bits, so a stored 4294967297 would come back as 1.
                return (int) lclPenWidth;
                }

            set
                {
                // The field is updated before the native call. A value set while detached is
                // therefore kept and later sent by SetSpecificElement.
                this.lclPenWidth = value;                
                if( this.NotateId != IntPtr.Zero )
                    {
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.PenWidth, value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the text orientation of the text within the StampTool element.
		/// </summary>
        public TextOrientation TextOrientation
            {
            get
                {
                // The cached enum is copied into a long so the getter can return it when detached.
                // When attached, the out argument replaces that long with the native value.
                long lclLong = (long) lclTextOrientation;
                if( this.NotateId != IntPtr.Zero )
                    {
                    lclLong = (long) lclTextOrientation;
                    int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.TextOrientation, out lclLong);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	
                    
                // The number is cast back without a range check, so any integer the native side
                // reports becomes a TextOrientation, whether or not a member has that value.
                // Storing the result keeps the field in step with the last read.
                this.lclTextOrientation = (Drarivan.NotateXpressSdk.TextOrientation) lclLong;
                return this.lclTextOrientation;
                }

            set
                {
                this.lclTextOrientation = value;                
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The enum is sent as its int value. The field was already updated above, so a
                    // detached set is not lost.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.TextOrientation, (int)value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the text string of the StampTool element.
		/// </summary>
        public String Text
            {
            get
                {
                // The out argument overwrites lclText with the native string. A later detached
                // read, or a later SetSpecificElement, then uses that string.
                if( this.NotateId != IntPtr.Zero )
                    {
                    int result = WorkerImports.WrkrGetObjectAttributeString( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.Text, out lclText);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                return this.lclText;
                }

            set
                {
                // The value is cached first. It is sent through the string variant only when a
                // native handle exists.
                lclText = value;                
                if( this.NotateId != IntPtr.Zero )
                    {
                    int result = WorkerImports.WrkrSetObjectAttributeString( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.Text, value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the logical font of the text within the StampTool element.
		/// </summary>
        public System.Drawing.Font TextFont
            {
            get
                {
                // The native call returns a font handle. FromHfont builds a new managed Font from
                // it, and that Font replaces the cached one.
                if( this.NotateId != IntPtr.Zero )
                    {
                    IntPtr hFont;
                   	int result = WorkerImports.WrkrPrgGetItemFont( this.NotateId, this.LayerId, this.ElementId, out hFont);
                    this.lclLogFont = System.Drawing.Font.FromHfont(hFont);
                    WorkerImports.DeleteObject(hFont); // must clean this up since WrkrPrgGetItemFont duplicates it
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                // The returned object is the cached instance itself. The caller and this element
                // share it, and Dispose later disposes it.
                return this.lclLogFont;
                }

            set
                {
                // A null font is rejected before any state changes, whether or not the element is
                // attached.
                if( value == null )
					throw new ArgumentNullException("value", "TextFont");

                // The caller's own Font instance becomes the cache. Disposing this element
                // therefore disposes that same object.
                this.lclLogFont = value;
                
                if( this.NotateId != IntPtr.Zero )
                    {
                    // A new GDI handle is made on every set and deleted right after the native
                    // call, before the return code is examined.
                    IntPtr hFont = this.lclLogFont.ToHfont();
                    int result = WorkerImports.WrkrPrgSetItemFont( this.NotateId, this.LayerId, this.ElementId, hFont);
                    WorkerImports.DeleteObject(hFont); // must clean this up since we have duplicated it when setting it
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the  background color of the text within the StampTool element.
		/// </summary>
        public bool HighlightBack
            {
            get
                {
                // The out argument writes directly into lclHighlightBack, so the field always
                // reflects the last native read.
                if( this.NotateId != IntPtr.Zero )
                    {
                    int result = WorkerImports.WrkrGetObjectAttributeBool( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HighlightBack, out lclHighlightBack);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                return this.lclHighlightBack;
                }

            set
                {
                // The field is set first so that SetSpecificElement can send it later if the
                // element is not yet attached.
                this.lclHighlightBack = value;
                
                if( this.NotateId != IntPtr.Zero )
                    {
                    int result = WorkerImports.WrkrSetObjectAttributeBool( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HighlightBack, value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the pen color of the StampTool element.
		/// </summary>
        public System.Drawing.Color PenColor
            {
            get
                {
                // The native value arrives as a long and is narrowed to int. FromOle then reads it
                // as 0x00BBGGRR, so 0x000000FF gives R=255, G=0, B=0. The converted color replaces
                // lclPenColor before the return code is checked.
                if( this.NotateId != IntPtr.Zero )
                    {
                    long penColor;
                   	int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.PenColor, out penColor);
                    lclPenColor = System.Drawing.ColorTranslator.FromOle((int)penColor);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                return this.lclPenColor;
                }

            set
                {
                lclPenColor = value;
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The packed int from ToWin32 is passed as it is. Because alpha is not sent
                    // and FromOle returns an opaque color, a semi-transparent pen comes back
                    // opaque after a round trip.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.PenColor, System.Drawing.ColorTranslator.ToWin32(lclPenColor) );
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the text color of the StampTool element.
		/// </summary>
        public System.Drawing.Color TextColor
            {
            get
                {
                if( this.NotateId != IntPtr.Zero )
                    {
                    long textColor;
                   	int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.TextColor, out textColor);
                    // This uses the same narrowing and 0x00BBGGRR reading as PenColor. The default
                    // Red is stored natively as 255 and reads back as R=255, G=0, B=0.
                    lclTextColor = System.Drawing.ColorTranslator.FromOle((int)textColor);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                return this.lclTextColor;
                }

            set
                {
                lclTextColor = value;
                if( this.NotateId != IntPtr.Zero )
                    {
                    // Text color is packed the same way as the pen color. Alpha is dropped here
                    // too.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.TextColor, System.Drawing.ColorTranslator.ToWin32(lclTextColor) );
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the background color of the StampTool element.
		/// </summary>
        public System.Drawing.Color BackColor
            {
            get
                {
                if( this.NotateId != IntPtr.Zero )
                    {
                    long backColor;
                   	int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.BackColor, out backColor);
                    // With the default background, the native value 0x00C00000 reads back as R=0,
                    // G=0, B=192.
                    lclBackColor = System.Drawing.ColorTranslator.FromOle((int)backColor);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                return this.lclBackColor;
                }

            set
                {
                lclBackColor = value;
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The background color is sent as a packed Win32 value. The field was updated
                    // first, so it survives while detached.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.BackColor, System.Drawing.ColorTranslator.ToWin32(lclBackColor) );
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the hatch color of the StampTool element.
		/// </summary>
        public System.Drawing.Color HatchColor
            {
            get
                {
                if( this.NotateId != IntPtr.Zero )
                    {
                    long hatchColor;
                   	int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HatchColor, out hatchColor);
                    // Black is 0 in this encoding, and a native 0 converts back to black.
                    lclHatchColor = System.Drawing.ColorTranslator.FromOle((int)hatchColor);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	

                return this.lclHatchColor;
                }

            set
                {
                lclHatchColor = value;
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The hatch color is sent as a packed Win32 value, with alpha discarded.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HatchColor, System.Drawing.ColorTranslator.ToWin32(lclHatchColor) );
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the border style of the StampTool element.
		/// </summary>
        public Drarivan.NotateXpressSdk.BackStyle BackStyle
            {
            get
                {
                // This follows the same pattern as TextOrientation: the cached value serves as the
                // detached result, and the out argument overwrites it when attached.
                long lclLong = (long) lclBackStyle;
                if( this.NotateId != IntPtr.Zero )
                    {
                    lclLong = (long) lclBackStyle;
                    int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.BackStyle, out lclLong);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	
                    
               // The cast does not validate the number, so an unknown value still becomes a
               // BackStyle.
               lclBackStyle = (Drarivan.NotateXpressSdk.BackStyle) lclLong;

                return this.lclBackStyle;
                }

            set
                {
                this.lclBackStyle = value;                
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The enum is sent as its int value.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.BackStyle, (int)value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the hatch style of the StampTool element.
		/// </summary>
        public Drarivan.NotateXpressSdk.HatchStyle HatchStyle
            {
            get
                {
                // The cached hatch style is the fallback, and a native read replaces it when
                // attached.
                long lclLong = (long) lclHatchStyle;

                if( this.NotateId != IntPtr.Zero )
                    {
                    lclLong = (long) lclHatchStyle;
                    int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HatchStyle, out lclLong);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	
                    
                // This cast is unchecked like the others. Whatever number was read is kept as the
                // new cached HatchStyle.
                lclHatchStyle = (Drarivan.NotateXpressSdk.HatchStyle) lclLong;

                return this.lclHatchStyle;
                }

            set
                {
                this.lclHatchStyle = value;                
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The enum is sent as its integer. The field already holds the value for a
                    // later SetSpecificElement.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.HatchStyle, (int)value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

		/// <summary>
		/// Gets/Sets the autosize attribute.  Defines how the StampTool element will resize
		/// as text is added.
		/// </summary>
        public Drarivan.NotateXpressSdk.AutoSize AutoSize
            {
            get
                {
                // The cached AutoSize, initially ToContents, is returned unless a native read
                // replaces it.
                long lclLong = (long) lclAutoSize;

                if( this.NotateId != IntPtr.Zero )
                    {
                    lclLong = (long) lclAutoSize;
                    int result = WorkerImports.WrkrGetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.AutoSize, out lclLong);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }	
                    
                // The number is stored back as an AutoSize with no range check.
                lclAutoSize = (Drarivan.NotateXpressSdk.AutoSize) lclLong;

                return this.lclAutoSize;
                }

            set
                {
                this.lclAutoSize = value;                
                if( this.NotateId != IntPtr.Zero )
                    {
                    // The enum is sent as its int value.
                    int result = WorkerImports.WrkrSetObjectAttributeLong( this.NotateId, this.LayerId, this.ElementId, (int) Drarivan.NotateXpressSdk.ElementAttribute.AutoSize, (int)value);
					if (result != (int)ReturnCodes.SUCCESS)
                   	    ErrorHandler.HandleNotateError((int)result);
                    }
                }
            }

			/// <summary>
			/// Releases the font used by the element
			/// </summary>
			/// <param name="disposing">True if called from Dispose</param>
			protected virtual void Dispose(bool disposing)
				{
				// Only the disposing path releases the Font. A call with false does nothing in
				// this class.
				if(disposing)
					{
					// This disposes whichever Font is cached at the time. That may be the default
					// Courier New, one built by the TextFont getter, or the caller's instance from
					// the setter.
					lclLogFont.Dispose();
					}
				}

		/// <summary>
		/// Cleans up any resources being used
		/// </summary>
		public void Dispose()
			{
			Dispose(true);
			// Cleanup has already run, so the runtime is told not to finalize this object.
			GC.SuppressFinalize(this);
			}
        }
	}
