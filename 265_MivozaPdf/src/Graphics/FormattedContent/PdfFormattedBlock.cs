using Mivoza.Pdf.Actions;
using Mivoza.Pdf.LogicalStructure;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
	/// <exclude/>
	public abstract partial class PdfFormattedBlock
	{
		protected PdfStructureElement structureElement;
		protected PdfAction action;
		bool shouldSerializeHeight;

		/// <exclude/>
		public PdfFormattedBlock()
		{
		}

		/// <exclude/>
		public PdfStructureElement StructureElement
		{
			get
			{
				return structureElement;
			}
			set
			{
				structureElement = value;
			}
		}

		/// <exclude/>
		public PdfAction Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
			}
		}

		internal virtual double LineSpacing
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// By default this value follows LineSpacing, so an override of LineSpacing alone also
		/// changes this value.
		/// </summary>
		internal virtual double Height
		{
			get
			{
				return LineSpacing;
			}
		}

		internal virtual double Width
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// The getter falls back to Width, and the default setter throws away the
		/// assigned value.
		/// </summary>
		internal virtual double CurrentX
		{
			get
			{
				return Width;
			}
			set
			{
			}
		}

		/// <summary>
		/// This property is backed by shouldSerializeHeight.
		/// </summary>
		internal bool ConnectProcess
		{
			get
			{
				return this.shouldSerializeHeight;
			}
			set
			{
				shouldSerializeHeight = value;
			}
		}

		internal virtual bool ContainsSpaces
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The base version always returns false. Subclasses decide whether another block applies.
		/// </summary>
		internal virtual bool CanMerge(PdfFormattedBlock other)
		{
			return false;
		}

		/// <summary>
		/// The base version does nothing.
		/// </summary>
		internal virtual void Merge(PdfFormattedBlock other)
		{
		}
	}
}
