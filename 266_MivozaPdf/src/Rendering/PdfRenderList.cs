/*
 * Holds the root render node built from a page's content and the page rotation, so a page renderer
 * can later draw that list onto a surface turned by the same rotation.
 */
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering
{
	public partial class PdfRenderList
	{
		private PdfRenderNode m_rootRenderNode;
		private int m_rotation;

		internal PdfRenderList(PdfRenderNode rootRenderNode)
		{
			this.m_rootRenderNode = rootRenderNode;
		}

		internal PdfRenderNode RootRenderNode
		{
			get
			{
				return this.m_rootRenderNode;
			}

			set
			{
				this.m_rootRenderNode = value;
			}
		}

		internal int Rotation
		{
			get
			{
				return this.m_rotation;
			}

			set
			{
				this.m_rotation = value;
			}
		}
	}
}
