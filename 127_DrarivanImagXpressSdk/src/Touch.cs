using System;
using System.ComponentModel;
using System.Security.Permissions;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Works with touch-enabled display devices that have panning, zooming, and rotation capabilities for the image.
	/// </summary>
	/// <remarks>
	/// All control gestures involved in panning, zooming, and rotation can be performed directly on an image.
	/// <p>The ImageXView control must be created before using the Touch feature.</p>
	/// </remarks>
	public sealed class Touch
	{
		/// <summary>
		/// The default mode for the Touch interface of the ImageXView control object.
		/// </summary>
		private const TouchMode DefaultTouchMode = TouchMode.GesturesEnabled;
		/// <summary>
		/// The default ImagePanEnabled value of the Touch interface of the ImageXView control object.
		/// </summary>
		private const bool DefaultImagePanEnabled = true;
		/// <summary>
		/// The default SolleVikEnabled value of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const bool DefaultSolleVikEnabled = true;
		/// <summary>
		/// The default ImageRotateEnabled value of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const bool DefaultImageRotateEnabled = true;
		/// <summary>
		/// The default ImageContextMenuEnabled value of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const bool DefaultImageContextMenuEnabled = true;
		/// <summary>
		/// The default RequireTwoFingerPan Mode value of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const bool DefaultRequireTwoFingerPan = false;
		/// <summary>
		/// The denotes whether two fingers is required when panning with touch is enabled for the Touch Interface
		/// of the ImageXView control object.
		/// </summary>
		private bool _requireTwoFingerPan = DefaultRequireTwoFingerPan;

		/// <summary>
		/// The default gesture occurring events firing mode of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const FireGestureOccurringEvent DefaultGestureOccurringEventsFiringMode = FireGestureOccurringEvent.OnlyWhenThereIsFingerMovement;
		/// <summary>
		/// The denotes that the touch events will be filtered when panning, zooming, or rotation is 
		/// interpretted from a touch gesture for the Touch Interface
		/// of the ImageXView control object.
		/// </summary>
		private FireGestureOccurringEvent _gestureOccurringEventsFiringMode = DefaultGestureOccurringEventsFiringMode;

		/// <summary>
		/// The default ImageRotationMinimumAngle value of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const double DefaultMinimumRotationAngle = 10.0;
		/// <summary>
		/// The default ImageRotationTriggerAngle value of the Touch Interface of the ImageXView control object.
		/// </summary>
		private const double DefaultTriggerRotationAngle = 45.0;
		/// <summary>
		/// The current mode of the Touch interface for the ImageXView control object.
		/// </summary>
		private TouchMode _touchMode			= DefaultTouchMode;
		/// <summary>
		/// Stores whether panning is enabled for the Touch interface for the ImageXView control object.
		/// </summary>
		private bool _imagePanEnabled			= DefaultImagePanEnabled;
		/// <summary>
		/// Stores whether zooming is enabled for the Touch interface for the ImageXView control object.
		/// </summary>
		private bool _solleVikEnabled			= DefaultSolleVikEnabled;
		/// <summary>
		/// Stores whether rotation is enabled for the Touch interface for the ImageXView control object.
		/// </summary>
		private bool _imageRotateEnabled		= DefaultImageRotateEnabled;
		/// <summary>
		/// Stores whether context menu is enabled for the Touch interface for the ImageXView control object.
		/// </summary>
		private bool _imageContextMenuEnabled	= DefaultImageContextMenuEnabled;
		/// <summary>
		/// Stores the minimum rotation angle for the Touch interface for the ImageXView control object.
		/// </summary>
		private double _minimumRotationAngle	= DefaultMinimumRotationAngle;
		/// <summary>
		/// Sores the trigger rotation angle for the Touch interface for the ImageXView control object.
		/// </summary>
		private double _triggerRotationAngle		= DefaultTriggerRotationAngle;

		/// <summary>
		/// Stores the pointer to the ImageXView control for the Touch interface.
		/// </summary>
		private IntPtr _viewPointer = IntPtr.Zero;

		/// <summary>
		/// The pointer is kept as given and never validated. IntPtr.Zero produces a detached
		/// instance that only caches settings.
		/// </summary>
		internal Touch(IntPtr viewPointer)
		{
			_viewPointer = viewPointer;
		}

		internal bool IsAttached
		{
			get
			{
				// A zero view pointer means the native view is absent. Every accessor then works
				// only on the cached fields below.
				bool retVal = !( _viewPointer == IntPtr.Zero );
				return retVal;
			}
		}

		/// <summary>
		/// Turns the last native error code into a managed exception. A detached view always raises
		/// ErrorInternalFailure, because no native error state exists to query.
		/// </summary>
		private void CheckError()
		{
			if( IsAttached )
			{
				int error  = WorkerImports.PS_GetIXError( _viewPointer, false );// _viewPointer is safe to use here
				if( error != 0 )
				{
					// The native layer can report an error as a negative code, so it is made
					// positive before being cast to Result.
					if( error < 0 )
						error = -error;

					ErrorHandler.HandleError( typeof( ImageXView ), (Result)error );
				}
			}
			else
			{
				ErrorHandler.HandleError( typeof( ImageXView ), Result.ErrorInternalFailure );
			}

			// Keeps this wrapper reachable until the native calls above have returned, so it
			// cannot be finalized while _viewPointer is still in use.
			GC.KeepAlive( this );
		}

		/// <summary>
		/// Gets whether the operating system is capable of recognizing touch.
		/// </summary>
		/// <remarks>
		/// <b>True</b> = the OS supports touch.<br>
		/// <b>False</b> = the OS does not support touch.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("This property returns whether the operating system supports touch.")]
		public bool DoesOperatingSystemSupport
		{
			get
			{
				bool retVal = false;

				if( IsAttached )
				{
					// When detached the result stays false, so a missing view reads as no touch
					// support.
					WorkerImports.PS_GetTouchCapableOS( _viewPointer, out retVal );
				}

				GC.KeepAlive( this ); 
				return retVal;
			}
		}

		/// <summary>
		/// Returns whether the computer system has a touch device.
		/// </summary>
		/// <remarks>
		/// <b>True</b> = the system has a touch device.<br> 
		/// <b>False</b> = the system does not have a touch device.<br>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("This property returns whether the computer system has a touch device.")]
		public bool IsDeviceAvailable
		{
			get
			{
				bool retVal = false;

				if( IsAttached )
				{
					WorkerImports.PS_GetTouchDeviceAvailable( _viewPointer, out retVal );
				}

				GC.KeepAlive( this ); 
				return retVal;
			}
		}

		/// <summary>
		/// Sets and returns the mode to the Touch interface.
		/// </summary>
		/// <remarks>
		/// Enumerated TouchMode are as follows:<br>
		/// <b>TouchDisabled</b> = Touch events are not processed <br>
		/// <b>AllEventsPassedToParent</b> = All events are passed to the parent of the ImageXView control (ie. the form).<br>
		/// <b>AllEventsPassedToParentSoGesturesWork</b> = Touch gesture events are passed to the parent (useful for gesture processing of a parent control).<br>
		/// <b>GesturesEnabled</b> = native mouse messages are not generated when using a non-mouse touch device.<br>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(TouchMode.GesturesEnabled)]
		[Description("This property returns and sets the mode to the Touch interface.")]
		public TouchMode Mode
		{
			get
			{
				if( IsAttached )
				{
					// The native value replaces the cached copy so later reads stay correct if the
					// view is detached.
					_touchMode = WorkerImports.PS_GetTouchMode( _viewPointer );
				}

				GC.KeepAlive( this );
				return _touchMode;
			}
			set
			{
				// Checked against the first and last enum members, so a cast integer outside that
				// span is rejected before anything reaches native code. This relies on the
				// TouchMode members being contiguous and in this order.
				if (value< TouchMode.TouchDisabled || value > TouchMode.GesturesEnabled )
					throw new ArgumentOutOfRangeException( "Mode", "Value must be a valid TouchMode enumeration value.");
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchMode( _viewPointer, value );
					// CheckError runs only after a native call. A detached setter never throws for
					// native reasons and just records the value.
					CheckError();
				}
				// The value is cached even when detached, so it can be read back later. Nothing in
				// this class pushes cached values to a view that attaches afterwards.
				_touchMode = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Panning operation using touch allows the image to be panned when the user drags the touch device.
		/// </summary>
		/// <remarks>
		/// When Touch mode is enabled, the panning gesture performed on the image causes the ImageXView control to pan the current image
		/// according to the coordinates supplied to the ImageXView control by the touch device.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultImagePanEnabled)]
		[Description("This property sets and returns whether the built-in touch panning operation is performed on the current image.")]
		public bool ImagePanningEnabled
		{
			get
			{
				if( IsAttached )
				{
					// Pan, zoom, rotate and context menu all go through the same native get/set
					// pair, keyed by TouchOperation.
					_imagePanEnabled = WorkerImports.PS_GetTouchOperationEnabled( _viewPointer, TouchOperation.Pan );
				}

				GC.KeepAlive( this );
				return _imagePanEnabled;
			}
			set
			{
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchOperationEnabled( _viewPointer, TouchOperation.Pan, value );
					CheckError();
				}
				_imagePanEnabled = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Zooming operation using touch allows the image to be zoomed when the user performs a pinching touch action on the image of the device.
		/// </summary>
		/// <remarks>
		/// When Touch mode is enabled, the zooming gesture performed on the image causes the ImageXView control to zoom the current image
		/// according to the defined zoom mode and the defined zoom factor.
		/// When the ImageXView control cannot zoom any further to enlarge the image, the image is panned towards the direction of the 
		/// touch device movement.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultSolleVikEnabled)]
		[Description("This property sets and returns whether the built-in touch zooming operation is performed on the current image.")]
		public bool SolleVikingEnabled
		{
			get
			{
				if( IsAttached )
				{
					_solleVikEnabled = WorkerImports.PS_GetTouchOperationEnabled( _viewPointer, TouchOperation.Zoom );
				}

				GC.KeepAlive( this );
				return _solleVikEnabled;
			}
			set
			{
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchOperationEnabled( _viewPointer, TouchOperation.Zoom, value );
					CheckError();
				}
				_solleVikEnabled = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Rotating the image by 90 degrees when performing gestures or displaying the menu using the touch device.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultImageRotateEnabled)]
		[Description("This property sets and returns the built-in touch rotate operation is performed on the current image.")]
		public bool ImageRotationEnabled
		{
			get
			{
				if( IsAttached )
				{
					_imageRotateEnabled = WorkerImports.PS_GetTouchOperationEnabled( _viewPointer, TouchOperation.Rotate );
				}

				GC.KeepAlive( this );
				return _imageRotateEnabled;
			}
			set
			{
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchOperationEnabled( _viewPointer, TouchOperation.Rotate, value );
					CheckError();
				}
				_imageRotateEnabled = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Displaying the context menu when the user right-clicks will be performed when using the touch device
		/// if the value of this property is true.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultImageContextMenuEnabled)]
		[Description("Gets and sets whether the built-in touch operation to display the context menu is enabled for the current image.")]
		public bool ImageContextMenuEnabled
		{
			get
			{
				if( IsAttached )
				{
					_imageContextMenuEnabled = WorkerImports.PS_GetTouchOperationEnabled( _viewPointer, TouchOperation.ContextMenu );
				}

				GC.KeepAlive( this );
				return _imageContextMenuEnabled;
			}
			set
			{
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchOperationEnabled( _viewPointer, TouchOperation.ContextMenu, value );
					CheckError();
				}
				_imageContextMenuEnabled = value;
				GC.KeepAlive( this );
			}
		}


		/// <summary>
		/// Gets or sets whether the image is panned with 2 fingers. If false, a single finger pan will work.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultRequireTwoFingerPan)]
		[Description("Gets and sets whether the panning requires two fingers.")]
		public bool RequireTwoFingerPanning
		{
			get
			{
				if( IsAttached )
				{
					_requireTwoFingerPan = WorkerImports.PS_GetTouchRequireTwoFingerPanEnabled( _viewPointer );
				}

				GC.KeepAlive( this );
				return _requireTwoFingerPan;
			}
			set
			{
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchRequireTwoFingerPanEnabled( _viewPointer, value );
					CheckError();
				}
				_requireTwoFingerPan = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Gets or sets the mode for Touch to fire gesture occurring events.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultGestureOccurringEventsFiringMode)]
		[Description("Gets and sets the mode for Touch to fire gesture occurring events.")]
		public FireGestureOccurringEvent GestureOccurringEventsFiringMode
		{
			get
			{
				if( IsAttached )
				{
					// Native code stores this mode as a single filter flag. True maps to
					// OnlyWhenThereIsFingerMovement and false to
					// ContinuouslyThroughoutTheLifetimeOfTheGesture. Any new enum member would
					// need a different native representation.
					_gestureOccurringEventsFiringMode = WorkerImports.PS_GetTouchFilterEvents(  _viewPointer ) ? FireGestureOccurringEvent.OnlyWhenThereIsFingerMovement : FireGestureOccurringEvent.ContinuouslyThroughoutTheLifetimeOfTheGesture;
				}

				GC.KeepAlive( this );
				return _gestureOccurringEventsFiringMode;
			}
			set
			{
				// The bounds depend on OnlyWhenThereIsFingerMovement being the lowest member and
				// Continuously… the highest.
				if (value < FireGestureOccurringEvent.OnlyWhenThereIsFingerMovement || value > FireGestureOccurringEvent.ContinuouslyThroughoutTheLifetimeOfTheGesture )
					throw new ArgumentOutOfRangeException( "GestureOccurringEventsFiringMode", "Value must be a valid FireGestureOccurringEvent enumeration value.");
				if( IsAttached )
				{
					// This is the inverse of the getter's mapping. Continuous firing turns the
					// filter off, and every other valid value turns it on.
					bool enableMode = true;
					if( value == FireGestureOccurringEvent.ContinuouslyThroughoutTheLifetimeOfTheGesture )
						enableMode = false;

					WorkerImports.PS_SetTouchFilterEvents( _viewPointer, enableMode );
					CheckError();
				}
				_gestureOccurringEventsFiringMode = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Gets and sets the minimum angle required to rotate the image at the end of a rotation gesture.
		/// </summary>
		/// <remarks>
		/// Defaults to 10 degrees; must be between 0 and 90.  If the rotation gesture does not report a full 90 degrees of rotation before the fingers
		/// are lifted averaging more than the MinimumRotationAngle degrees on the x and y line between centers of rotation,
		/// the image will be rotated 90 degrees based on the gesture rotation direction.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultMinimumRotationAngle)]
		[Description("Gets and sets the minimum angle that will trigger a rotation if no image rotation has occurred when a rotation gesture has ended.")]
		public double ImageRotationMinimumAngle
		{
			get
			{
				if( IsAttached )
				{
					_minimumRotationAngle = WorkerImports.PS_GetTouchMinimumRotationAngle( _viewPointer );
				}

				GC.KeepAlive( this );
				return _minimumRotationAngle;
			}
			set
			{
				// The range is inclusive, so 0 and 90 are both accepted. NaN fails both
				// comparisons and passes this check unrejected.
				if( value<0 || value > 90 )
					throw new ArgumentOutOfRangeException( "ImageRotationMinimumAngle", "Value must be between 0.0 and 90.0, inclusive" );
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchMinimumRotationAngle( _viewPointer, value );
					CheckError();
				}
				_minimumRotationAngle = value;
				GC.KeepAlive( this );
			}
		}

		/// <summary>
		/// Gets and sets the minimum angle required to rotate the image during a rotation gesture.
		/// </summary>
		/// <remarks>
		/// Defaults to 45 degrees; must be between 0 and 90.  If a rotation gesture reports this angle of rotation related to the x and y
		/// line while the fingers are still touching, the image will be rotated 90 degrees based on the gesture 
		/// rotation direction.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(DefaultTriggerRotationAngle)]
		[Description("Gets and sets the angle that will trigger a rotation of the current image during a rotation gesture.")]
		public double ImageRotationTriggerAngle
		{
			get
			{
				if( IsAttached )
				{
					_triggerRotationAngle = WorkerImports.PS_GetTouchTriggerRotationAngle( _viewPointer );
				}

				GC.KeepAlive( this );
				return _triggerRotationAngle;
			}
			set
			{
				// Same inclusive 0–90 rule as the minimum angle. The two angles are not checked
				// against each other, so a trigger below the minimum is accepted.
				if( value<0 || value > 90 )
					throw new ArgumentOutOfRangeException( "ImageRotationTriggerAngle", "Value must be between 0.0 and 90.0, inclusive" );
				if( IsAttached )
				{
					WorkerImports.PS_SetTouchTriggerRotationAngle( _viewPointer, value );
					CheckError();
				}
				_triggerRotationAngle = value;
				GC.KeepAlive( this );
			}
		}

	}

	/// <summary>
	/// Provides data for the TwoFingerTap event of the ImageXView control.
	/// </summary>
	public class TwoFingerTapEventArgs : System.EventArgs
	{
		private System.Drawing.Point _finger1 = new System.Drawing.Point( 0, 0 );
		private System.Drawing.Point _finger2 = new System.Drawing.Point( 0, 0 );

		/// <summary>
		/// Default constructor for the TwoFingerTapEventArgs Class.
		/// </summary>
		public TwoFingerTapEventArgs()
		{
		}


		internal TwoFingerTapEventArgs( TouchTwoFingerTapEventInfo eventInfo )
		{
			// Native values are copied into the two Points. The public constructor leaves both
			// fingers at (0, 0).
			_finger1.X = eventInfo.fingerX1;
			_finger1.Y = eventInfo.fingerY1;
			_finger2.X = eventInfo.fingerX2;
			_finger2.Y = eventInfo.fingerY2;
		}
	

		/// <summary>
		/// The Point in image coordinates that the first finger was touching when the event was triggered
		/// by the two-finger-tap gesture.
		/// </summary>
		public System.Drawing.Point FirstFingerLocation
		{
			get
			{
				return _finger1;
			}
		}

		/// <summary>
		/// The Point in image coordinates that the second finger was touching when the event was triggered
		/// by the two-finger-tap gesture.
		/// </summary>
		public System.Drawing.Point SecondFingerLocation
		{
			get
			{
				return _finger2;
			}
		}


	} // TwoFingerTapEventArgs

}
