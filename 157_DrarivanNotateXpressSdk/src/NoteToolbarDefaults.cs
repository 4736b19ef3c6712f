using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// This class manages the default behavior of notes in NotateXpress.  These methods
	/// work when LayerBased is true or false.
	/// </summary>
	public class NoteToolbarDefaults : BaseToolbarDefaults
	{
		
		/// <summary>
		/// Reads or sets the font properties of the text inside a note
		/// </summary>
		public Font TextFont
		{
			// Defaults apply to notes drawn later. Without LayerBased they are global to the
			// notate instance; with it they are stored per layer under tool id 4109.
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "TextFont");
				}

				// Live Settings
				if (Connected)
				{
					if (!this.LayerBased) 
					{
						// The handle is deleted after the native call in both branches, so it does
						// not leak even when the call fails.
						IntPtr nativeFont = value.ToHfont();
						int retVal = WorkerImports.WrkrSetDefaultNoteFont(NotateId,nativeFont);
						WorkerImports.DeleteObject(nativeFont);
						if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
					} 
					else 
					{
						IntPtr nativeFont = value.ToHfont();
						int retVal = WorkerImports.WrkrSetLayerFont(NotateId, LayerId, 4109,  nativeFont );

						WorkerImports.DeleteObject(nativeFont);

						if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
					}
				} // End of the stuff we can do if connected
				else
				{
					// Error 3100 is raised whenever the defaults object is not connected; no value
					// is cached, so a change made while detached is lost.
					ErrorHandler.HandleNotateError(3100);
				}
			} // End of the Set method
			get
			{
				// Fallback returned only when not connected and HandleNotateError(3100) returns
				// without throwing.
				Font lclLogFont = new Font("Arial", 9, FontStyle.Bold);
				// Load the default settings if connected
				if (Connected)
				{
					IntPtr nativeFont;
					int retVal;
					
					if (!this.LayerBased) 
					{
						retVal = WorkerImports.WrkrGetDefaultNoteFont(NotateId, out nativeFont);
					} 
					else 
					{
						retVal = WorkerImports.WrkrGetLayerFont(NotateId, LayerId, 4109, out nativeFont);
					}

					// Here the error is checked before FromHfont, unlike the element class, so a
					// failed read never converts a handle.
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
					lclLogFont = System.Drawing.Font.FromHfont(nativeFont);
					// Frees the GDI handle the native call gave back; FromHfont has already copied
					// it into a managed Font.
					WorkerImports.DeleteObject(nativeFont);
					return lclLogFont;
				} // End of the stuff you can only load if you are connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}
				return lclLogFont;
			}
		} // End of the TextLogFont Property

		/// <summary>
		/// Sets or reads the text color inside the note.
		/// </summary>
		public Color TextColor
		{
			set
			{
				// Live Settings
				if (Connected)
				{
					int lclWin32Color = ColorTranslator.ToWin32(value);

					int retVal;
					if (!this.LayerBased) 
					{
						// 4109 is the note tool id and 2 the text-colour attribute; the element
						// class uses the same attribute id.
						retVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId,4109, 2, (ulong)lclWin32Color);
					} 
					else 
					{
						retVal = WorkerImports.WrkrSetToolAttributeLong(NotateId,LayerId,4109, 2, (ulong)lclWin32Color);
					}
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				} // End of the stuff we can do if connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}
			} // End of the set Method
			get
			{
				// Allocate a new color object to store our return value
				Color lclColor = System.Drawing.Color.Black;
				// Zero converts to Color.Black through FromOle, so a failed read that leaves this
				// value unchanged looks like black.
				long lclWin32Color = 0;
				
				// Load the default settings if connected
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						retVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId,4109, 2, out lclWin32Color);
					} 
					else 
					{
						retVal = WorkerImports.WrkrGetToolAttributeLong(NotateId,LayerId,4109, 2, out lclWin32Color);
					}

					// The colour is converted before retVal is checked; when the error handler
					// does not throw, whatever the out parameter held is returned.
					lclColor = ColorTranslator.FromOle((int)lclWin32Color);

					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
					return lclColor;
				} // End of the stuff you can only load if you are connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}

				return lclColor;
			}
		}  // End of the TextColor property

		/// <summary>
		/// Sets or reads the background color of the note
		/// </summary>
		public Color BackColor
		{
			set
			{
				// Live Settings
				if (Connected)
				{
					int lclWin32Color = ColorTranslator.ToWin32(value);

					int retVal;
					if (!this.LayerBased) 
					{
						// Attribute 3 is the back colour, matching NoteTool.BackColor.
						retVal = WorkerImports.WrkrSetToolDefaultAttribute(NotateId,4109, 3, (ulong)lclWin32Color);
					} 
					else 
					{
						retVal = WorkerImports.WrkrSetToolAttributeLong(NotateId,LayerId,4109, 3, (ulong)lclWin32Color);
					}
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				} // End of the stuff we can do if connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}
			} // End of the set Method
			get
			{
				// Allocate a new color object to store our return value
				Color lclColor = System.Drawing.Color.Black;
				long lclWin32Color = 0;
				
				// Load the default settings if connected
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						retVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId,4109, 3, out lclWin32Color);
					} 
					else 
					{
						retVal = WorkerImports.WrkrGetToolAttributeLong(NotateId,LayerId,4109, 3, out lclWin32Color);
					}
					lclColor = ColorTranslator.FromOle((int)lclWin32Color);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
					return lclColor;
				} // End of the stuff you can only load if you are connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}

				return lclColor;
			}
		}  // End of the BackColor property

		/// <summary>
		/// Sets or reads the horizontal justification of the text in the note. Default is TextJustification.Left
		/// </summary>
		public TextJustification TextJustification
		{
			set
			{
				// Live Settings
				if (Connected)
				{   
					int retVal;
					if (!this.LayerBased) 
					{
						retVal =WorkerImports.WrkrSetToolDefaultAttribute(NotateId,4109, 41, (ulong)(int )value);
					} 
					else 
					{
						retVal = WorkerImports.WrkrSetToolAttributeLong(NotateId,LayerId,4109, 41, (ulong)(int)value);
					}
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				} // End of the stuff we can do if connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}
			} // End of the set method
			get
			{
				// Zero is returned when not connected; the summary gives Left as the default,
				// which would match only if Left is 0.
				long lclTextJustif = 0;
				// Load the default settings if connected
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						retVal = WorkerImports.WrkrGetToolDefaultAttribute(NotateId,4109, 41, out lclTextJustif);
					} 
					else 
					{
						retVal = WorkerImports.WrkrGetToolAttributeLong(NotateId,LayerId,4109, 41, out lclTextJustif);
					}
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
					return (TextJustification)(int) lclTextJustif;
				} // End of the stuff you can only load if you are connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}

				return (TextJustification)(int) lclTextJustif;
			}
		} // End of the TextJustification property

		/// <summary>
		/// Sets or reads the wangtype for the note, this specifies what type of note is placed
		/// <para>For full details consult the C Styled documentation</para>
		/// </summary>
		public WangType WangType
		{
			set
			{
				// Live Settings
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						// Both branches use attribute 36719 for WangType; a change to one id must
						// be made in both and in NoteTool.
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetToolDefaultAttribute(NotateId,4109, 36719, (ulong)(int)value);
					} 
					else 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetToolAttributeLong(NotateId,LayerId,4109, 36719, (ulong)(int)value);
					}
					if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
				} // End of the stuff we can do if connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}
			} // End of the set method
			get
			{ 
				// The result is cast with no range check, so an unknown native number becomes an
				// undefined WangType.
				long lclConst = 0;
				// Load the default settings if connected
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetToolDefaultAttribute(NotateId,4109, 36719, out lclConst);
					} 
					else 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetToolAttributeLong(NotateId,LayerId,4109, 36719, out lclConst);
					}
					if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
					return (WangType) (int) lclConst;
				} // End of the stuff you can only load if you are connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}

				return (WangType) (int) lclConst;
			}
		} // End of the WangType property

		/// <summary>
		/// Sets or reads whether the text is locked or not.  This prevents the user from editing the
		/// text thorugh the UI built into Notate. Use this property to read or set the value.
		/// <para>True = The text cannot be changed, False = You can change the text.  Default is false</para>
		/// </summary>
		public bool TextLocked
		{
			set
			{
				// Live Settings
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId,4109, 37, value);
					} 
					else 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetToolAttributeBool(NotateId,LayerId,4109, 37, value);
					}
					if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
				} // End of the stuff we can do if connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}
			} // End of the set method
			get
			{
				// Attribute 37 is the text lock; false is returned when not connected, in line
				// with the documented default.
				bool lclTextLocked = false;
				// Load the default settings if connected
				if (Connected)
				{
					int retVal;
					if (!this.LayerBased) 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId,4109, 37, out lclTextLocked);
					} 
					else 
					{
						retVal = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetToolAttributeBool(NotateId,LayerId,4109, 37, out lclTextLocked);
					}

					if (retVal != 0) Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(retVal);
					return lclTextLocked;
				} // End of the stuff you can only load if you are connected
				else
				{
					ErrorHandler.HandleNotateError(3100);
				}

				return false;
			}
		} // End of the TextLocked property

		/// <summary>
		/// Cannot be used with NoteTool -  Throws an invalid method exception.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		public bool Sizeable
		{
			set 
			{
				// The setter always throws, so Sizeable cannot be set on note defaults.
				throw new System.InvalidOperationException("Sizable is not a valid method on a NoteTool");
			}
		}

		public NoteToolbarDefaults() : base()
		{
		}

	} // End of the NoteToolbarDefaults class
} // End of the namespace declaration
