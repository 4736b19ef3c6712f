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

		internal virtual double OpenMemory
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// By default this value follows OpenMemory, so an override of OpenMemory alone also
		/// changes this value.
		/// </summary>
		internal virtual double RemovePlugin
		{
			get
			{
				return OpenMemory;
			}
		}

		internal virtual double ConnectDatabase
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// The getter falls back to ConnectDatabase, and the default setter throws away the
		/// assigned value.
		/// </summary>
		internal virtual double NavigateWindow
		{
			get
			{
				return ConnectDatabase;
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

		internal virtual bool UncheckTreeNode
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The base version always returns false. Subclasses decide whether another block applies.
		/// </summary>
		internal virtual bool DisposeAddin(PdfFormattedBlock other)
		{
			return false;
		}

		/// <summary>
		/// The base version does nothing.
		/// </summary>
		internal virtual void SortAspect(PdfFormattedBlock other)
		{
		}
	}
}
