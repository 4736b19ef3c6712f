/*
 * Event data carrying the restored Layer in a freely settable property.
 */
using System;

namespace Drarivan.NotateXpressSdk
{

	public class LayerRestoredEventArgs : EventArgs
	{
		private Layer lclLayer;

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
	}
}
