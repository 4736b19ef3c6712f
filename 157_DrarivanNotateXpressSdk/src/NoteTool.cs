using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Allows you to create notes and implement the use of the window version of notes.  These
	/// annotations are useful for properties like tax or inspection notes or reminders.
	/// </summary>
	public class NoteTool : Element, IDisposable
	{
		/// <summary>
		/// Starts detached: NotateId is IntPtr.Zero until the element is connected, so every setter
		/// below only caches its value and every getter returns the cache.
		/// </summary>
		public NoteTool() : base() 
		{
			// Black text on a yellow back is the default for a note that is never given colours.
			lclTextColor = System.Drawing.Color.Black;
			lclBackColor = System.Drawing.Color.Yellow;
		}
		/// <summary>
		/// This property sets the text of the note
		/// </summary>
		public string Text
		{
			// The cached value is always updated before the native call, so when the native call
			// fails the cache and the native object can differ.
			set
			{
				lclText = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// Attribute 10 is the text attribute; SetSpecificElement writes the same id,
					// so the two paths must keep matching.
					int retVal = WorkerImports.WrkrSetObjectAttributeString(NotateId,LayerId,ElementId,10,value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// A successful read overwrites the cache, so a later read while detached
					// returns the last native value.
					int retVal = WorkerImports.WrkrGetObjectAttributeString(NotateId,LayerId,ElementId,10, out lclText);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclText;
			}
		} // End of the Text property

			/// <summary>
			/// This property will set the Font of the text in the note.
			/// </summary>
		public Font TextFont
		{
			set
			{
				// A null font is rejected before the cache changes, because ToHfont and Dispose
				// would fail on it later.
				if (value == null)
				{
					throw new ArgumentNullException("value", "TextFont");
				}
				lclLogFont = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// ToHfont makes a new GDI handle on each call. It is deleted straight after
					// the native call so no handle leaks, even when the call reports an error.
					IntPtr nativeFont = lclLogFont.ToHfont();
					int retVal = WorkerImports.WrkrPrgSetItemFont(NotateId,LayerId,ElementId, nativeFont);
					WorkerImports.DeleteObject(nativeFont);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// FromHfont copies the font into a managed Font, so the GDI handle can be
					// deleted right after.
					IntPtr nativeFont;
					int retVal = WorkerImports.WrkrPrgGetItemFont(NotateId, LayerId, ElementId, out nativeFont);
					// The old cached Font is replaced here without being disposed.
					lclLogFont = System.Drawing.Font.FromHfont(nativeFont);
					WorkerImports.DeleteObject(nativeFont);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclLogFont;
			}
		}
		/// <summary>
		/// This property sets the locking of the text properties.
		/// <para>If true the text properties cannot be changed.  If false
		/// the text can be changed through the UI.</para>
		/// </summary>
		public bool TextLocked
		{
			set
			{
				lclTextLocked = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// Attribute 37 is the text-lock flag; the defaults class and
					// SetSpecificElement use the same id.
					int retVal = WorkerImports.WrkrSetObjectAttributeBool(NotateId,LayerId,ElementId, 37,value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int retVal = WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, 37, out lclTextLocked);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclTextLocked;
			}
		}
		/// <summary>
		/// This property sets the color of the text in the note.
		/// </summary>
		public Color TextColor
		{
			set
			{
				lclTextColor = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// ToWin32 packs the colour as 0x00BBGGRR; for example Color.Yellow becomes
					// 0x0000FFFF. FromOle in the getter reads the same layout back.
					int lclWin32Color = ColorTranslator.ToWin32(lclTextColor);

					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,2,lclWin32Color);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				//Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					long lclWin32Color;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,2, out lclWin32Color );

					// The colour is converted before retVal is checked, so a failed read still
					// overwrites the cache before the error is handled.
					lclTextColor = ColorTranslator.FromOle((int)lclWin32Color);

					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclTextColor;
			}
		} // End of the TextColor property

		/// <summary>
		/// Sets the BackColor of the note
		/// </summary>
		public Color BackColor
		{
			set
			{
				lclBackColor = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int lclWin32Color = ColorTranslator.ToWin32(lclBackColor);

					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,3,lclWin32Color);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				//Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					long lclWin32Color;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,3, out lclWin32Color);

					lclBackColor = ColorTranslator.FromOle((int)lclWin32Color);

					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclBackColor;
			}
		} // End of the BackColor

		/// <summary>
		/// Sets the justification of the text inside a note.
		/// </summary>
		public TextJustification TextJustification
		{
			set
			{
				lclTextJustify = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 41, (int)value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				// The cached enum is the fallback; the out parameter below replaces it only while
				// connected.
				long lclTextJustification = (int) lclTextJustify;

				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					lclTextJustification = (int)lclTextJustify;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,41, out lclTextJustification);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}

				// The native value is cast back with no range check, so an unknown number becomes
				// an undefined enum value.
				lclTextJustify = (TextJustification)(int) lclTextJustification;
				return lclTextJustify;
			}
		} // End of the TextJustification property

		/// <summary>
		/// Sets the WangType of a note
		/// <para>This specifies what type of note is placed on an image.</para>
		/// </summary>
		public WangType WangType
		{
			set
			{
				lclWangType = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// Attribute 36719 holds the WangType; it must match the id used in
					// SetSpecificElement and the defaults class.
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,36719,(int)value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				long lclWangTypeConstant = (int) lclWangType;

				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					lclWangTypeConstant = (int)lclWangType;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,36719, out lclWangTypeConstant);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}

				lclWangType = (WangType)(int) lclWangTypeConstant;
				return lclWangType;
			}
		} // End of the WangType property

		/// <summary>
		/// Cannot be used with NoteTool -  Throws an invalid method exception
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public bool Sizeable
		{
			set 
			{
				// The property has only a setter, and that setter always throws, so Sizeable
				// cannot be used on a note.
				throw new System.InvalidOperationException("Sizable is not a valid method on a NoteTool");
			}
		}

		string     lclText = "";
		Font      lclLogFont = new Font("Arial", 12, FontStyle.Bold);
		bool       lclTextLocked;
		Color      lclTextColor;
		Color      lclBackColor;
		TextJustification lclTextJustify = TextJustification.Left;
		WangType  lclWangType = WangType.TypedText;

		/// <summary>
		/// Copies every cached setting onto a newly created native element; this is called with the
		/// notate id before the element's own NotateId is live.
		/// </summary>
		protected internal override void SetSpecificElement(IntPtr internalNotateId)
		{
			int retVal = WorkerImports.WrkrPrgSetElementAttributeString(internalNotateId, ElementId, 10, lclText);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

			// Unlike the setter, a failed font call throws before DeleteObject runs, so the handle
			// is freed only on success.
			IntPtr nativeFont = lclLogFont.ToHfont();
			retVal = WorkerImports.WrkrElementSetFont(internalNotateId, ElementId, nativeFont);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
			WorkerImports.DeleteObject(nativeFont);

			retVal = WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, ElementId, 37, lclTextLocked);
			if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
			
			// Text Color
			int lclWin32Color = ColorTranslator.ToWin32(lclTextColor);

			// A negative int would sign-extend when cast to ulong, but ToWin32 results are
			// non-negative because the top byte is zero.
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId,2,(ulong)lclWin32Color);
			if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
			
			// Back Color
			lclWin32Color = ColorTranslator.ToWin32(lclBackColor);

			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId,3,(ulong)lclWin32Color);
			if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);

			// Text Justify
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId,41,(ulong)(int)lclTextJustify);
			if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
			
			// Wang Type
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId,36719,(ulong)(int)lclWangType);
			if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);

		} // End of the SetSpecificElement Method

		/// <summary>
		/// Only the managed Font is released; there is no finalizer path, so a false disposing
		/// value does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing) {
				return;
			}

			lclLogFont.Dispose();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	} // End of the NoteTool

} // End of the namespace
