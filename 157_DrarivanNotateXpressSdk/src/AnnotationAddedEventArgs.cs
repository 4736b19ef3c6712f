using System;

namespace Drarivan.NotateXpressSdk
{   
    /// <summary>Represents the event argument for the OnAnnotationAdded.</summary>
	public class AnnotationAddedEventArgs : EventArgs
	{
		/// <summary>
		/// Plain carriers filled in by the raiser. Every property is settable and nothing is
		/// validated, so handlers can receive null.
		/// </summary>
		private Element lclElement;
		private Layer lclLayer;
		
		/// <summary>Returns/sets a reference to an object that represents the Layer containing the added Element.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Layer Layer
		{
			get {return this.lclLayer;}
			set {this.lclLayer = value;}
		}

		/// <summary>Returns/sets a reference to the added Element object.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Element Element
		{
			get {return this.lclElement;}
			set {this.lclElement = value;}
		}
	}

    /// <summary>Represents the event argument for a change of the annotations.</summary>
	public class AnnotationsChangedEventArgs : EventArgs
	{
    }

    /// <summary>Represents the event argument for the OnAnnotationDeleted.</summary>
	public class AnnotationDeletedEventArgs : EventArgs
	{
		/// <summary>
		/// The Element may already have been removed from the Layer when the handler sees it.
		/// </summary>
		private Element lclElement;
		private Layer lclLayer;
		
		/// <summary>Returns/sets a reference to an object that represents the Layer that contained the deleted Element.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Layer Layer
		{
			get {return this.lclLayer;}
			set {this.lclLayer = value;}
		}

		/// <summary>Returns/sets a reference to the deleted Element object.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Element Element
		{
			get {return this.lclElement;}
			set {this.lclElement = value;}
		}
	}

    /// <summary>Represents the event argument for the OnAnnotationMoved.</summary>
	public class AnnotationMovedEventArgs : EventArgs
	{
		private Element lclElement;
		private Layer lclLayer;

		/// <summary>Returns/sets the moved Element's parent Layer.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Layer Layer
		{
			get {return this.lclLayer;}
			set {this.lclLayer = value;}
		}

		/// <summary>A reference to the moved Element object.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Element Element
		{
			get {return this.lclElement;}
			set {this.lclElement = value;}
		}
	}

    /// <summary>Represents the event argument for the OnAnnotationSelected.</summary>
	public class AnnotationSelectedEventArgs : EventArgs
	{
		private Element lclElement;
		private Layer lclLayer;
		
		/// <summary>Returns/sets a reference to an object that represents the Layer containing the selected Element.</summary>
		/// <remarks>The returned Layer object provides access to the Element's parent Layer except in the case that the document has no layers defined. When the document has no layers defined, the currently selected tool type defines the Element type passed as contained in the Layer returned. For example, if no layers are defined and the current tool is a highlight tool, selecting any Element returns an event that contains a Layer that is a sticky note layer.</remarks>
		public Layer Layer
		{
			get {return this.lclLayer;}
			set { this.lclLayer = value;}
		}

		/// <summary>Reference to the selected Element object.</summary>
		/// <remarks>This property is read/write.</remarks>
		public Element Element
		{
			get {return this.lclElement;}
			set { this.lclElement  = value;}
		}
	}
}
