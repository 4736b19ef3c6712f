/*
 * Event data that carries a Layer, an Element and a NotateTrait value in Attribute. All three are
 * plain settable fields with no validation, and any of them may stay null.
 */
using System;

namespace Drarivan.NotateXpressSdk
{
	public class ItemChangedEventArgs : EventArgs
	{
		private NotateTrait lclAttribute;
		private Layer lclLayer;
		private Element lclElement;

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
		public NotateTrait Attribute
		{
			get
			{
				return lclAttribute;
			}
			set
			{
				lclAttribute = value;
			}
		}
	}
}
