using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Provides data for the image status notification events.
	/// </summary>
	public class ImageStatusEventArgs : EventArgs
	{
		private ImageStatusEventInfo _eventInfo;
		private ImageX _image;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageStatusEventArgs"/> class.
		/// </summary>
		public ImageStatusEventArgs()
		{
			// Gives the parameterless form defined values: no image, Operation.None and
			// ImageStatus.Empty.
			this.Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageStatusEventArgs"/> class.
		/// </summary>
		/// <param name="image">The image raising the status notification event.</param>
		/// <param name="eventInfo">A <see cref="ImageStatusEventInfo"/> that contains information about status notification events.</param>
		internal ImageStatusEventArgs(ImageX image, ImageStatusEventInfo eventInfo)
		{
			// The internal constructor skips Initialize; every value comes from the engine's event
			// info.
			_image = image;
			_eventInfo = eventInfo;
		}
		
		/// <summary>
		/// Initializes the status event values.
		/// </summary>
		private void Initialize()
		{
			// Image is null for instances that were not raised by an image, so handlers must allow
			// for null.
			_image = null;
			_eventInfo.operation = Operation.None;
			_eventInfo.status = ImageStatus.Empty;
		}

		/// <summary>
		/// Gets the <see cref="ImageX"/> raising the <see cref="ImageStatus"/>.
		/// </summary>
		/// <value>The <see cref="ImageX"/> raising the <see cref="ImageStatus"/>.</value>
		public ImageX Image { get { return _image; } }

		/// <summary>
		/// Gets the <see cref="ImageStatus"/>'s relative <see cref="Operation"/> value.
		/// </summary>
		/// <value>A <see cref="Operation"/> specifying whether it is a Read or Save operation.</value>
		public Operation Operation { get { return _eventInfo.operation; } }

		/// <summary>
		/// Gets the <see cref="ImageStatus"/> value.
		/// </summary>
		/// <value>One of the <see cref="ImageStatus"/> values.</value>
		public ImageStatus Status { get { return _eventInfo.status; } }
	}
}
