using System;

using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Defines a base class for PdfVisualObject classes.
	/// </summary>
	public abstract partial class PdfVisualObject
	{

		#region Fields

		/// <summary>
		/// Indicates type of the PdfVisualObject.
		/// </summary>
		protected PdfVisualObjectType type;

		/// <summary>
		/// Contains owner PdfContentStreamContainer.
		/// </summary>
		protected PdfContentStreamContainer owner;

		#endregion


		#region Fields

		private PdfMatrix ctm;
		private PdfVisualObjectGraphicsState graphicsState;
		private int markedContentIdentifier;
		private PdfStructureElement structureElement;

		#endregion


		#region Constructor

		/// <summary>
		/// -1 means no marked content identifier. The StructureElement lookup treats it as out of
		/// range.
		/// </summary>
		internal PdfVisualObject(PdfContentStreamContainer owner)
		{
			this.owner = owner;
			this.markedContentIdentifier = -1;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the visual object type.
		/// </summary>
		public PdfVisualObjectType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// Gets visual object current transformation matrix.
		/// </summary>
		public PdfMatrix CTM
		{
			get
			{
				return ctm;
			}
			internal set
			{
				ctm = value;
			}
		}

		/// <summary>
		/// Gets bounds of the visual object.
		/// </summary>
		public virtual PdfVisualRectangle VisualBounds
		{
			get
			{
				return new PdfVisualRectangle();
			}
		}

		/// <summary>
		/// Gets graphics state of the visual object.
		/// </summary>
		public PdfVisualObjectGraphicsState GraphicsState
		{
			get
			{
				return graphicsState;
			}
			internal set
			{
				graphicsState = value;
			}
		}

		/// <summary>
		/// Gets marked content identifier of the visual object.
		/// </summary>
		public int MarkedContentIdentifier
		{
			get
			{
				return markedContentIdentifier;
			}
			internal set
			{
				markedContentIdentifier = value;
			}
		}

		/// <summary>
		/// Gets structure element associated with the visual object's marked content identifier.
		/// </summary>
		public PdfStructureElement StructureElement
		{
			get
			{
				// The result is cached in the field. A lookup that finds nothing leaves the field
				// null, so it is tried again on the next read.
				if (structureElement == null)
				{
					PdfContentStreamContainer container = owner;
					// The structure tree is reached through the outermost container, which is
					// expected to be the page.
					while (container.parent != null)
					{
						container = container.parent;
					}

					PdfPage page = container as PdfPage;

					PdfStructureTree structureTree = page.Document.StructureTree;

					if (structureTree != null)
					{
						int structureContentParentTreeKey = owner.structureContentParentTreeKey;
						PdfNumberTree parentTree = structureTree.ParentTree;
						// -1 marks a container without a structure parent tree key.
						if (parentTree != null && structureContentParentTreeKey != -1)
						{
							PdfCosObject parentTreeFoundObject = parentTree.FindAssociatedObject(structureContentParentTreeKey);
							PdfCosDictionary parentDictionary = parentTreeFoundObject as PdfCosDictionary;
							PdfCosArray parentArray = parentTreeFoundObject as PdfCosArray;
							// An array entry is indexed by the marked content identifier. A
							// dictionary entry is used as it is.
							if (parentArray != null)
							{
								if (markedContentIdentifier >= 0 && markedContentIdentifier < parentArray.Length)
								{
									parentDictionary = parentArray[markedContentIdentifier] as PdfCosDictionary;
								}
							}

							if (parentDictionary != null)
							{
								// Structure elements are looked up by their dictionary in the
								// document cache. If no element is cached for it, the result stays
								// null.
								page.Document.visualObjectToStructureElementCache.TryGetValue(parentDictionary, out structureElement);
							}
						}
					}
				}
				return this.structureElement;
			}
		}

		/// <summary>
		/// Gets optional content group which controls whether this visual object is visible.
		/// </summary>
		public PdfOptionalContentGroup OptionalContentGroup
		{
			get;
			internal set;
		}

		#endregion

	}
}
