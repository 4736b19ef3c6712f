using System;

namespace Drarivan.NotateXpressSdk {
	/// <summary>
	/// Carries the group for a group-selected event; the value is set after construction.
	/// </summary>
	public class GroupSelectedEventArgs : EventArgs
	{
		private Group lclGroup;

		/// <summary>
		/// Gets or sets the current Group property.
		/// </summary> 
		/// <returns>The current Group property.</returns>
		public Group Group {
			get {
				return lclGroup;
			}
			set {
				lclGroup = value;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public GroupSelectedEventArgs() {}
	}
}
