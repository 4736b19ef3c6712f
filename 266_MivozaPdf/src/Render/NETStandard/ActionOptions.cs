/*
 * Holds one entry of the renderer's state stack: a name matched on restore, a clip scope, and a
 * blend mode that starts as Normal.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;

	internal class ActionOptions
	{
		internal string name;
		
		internal SelectionScope clip;
		
		internal PdfBlendMode blendMode;

		internal ActionOptions()
		{
			blendMode = PdfBlendMode.Normal;
		}

		internal ActionOptions(ActionOptions source)
		{
			clip = new SelectionScope(source.clip);
			blendMode = source.blendMode;
		}
	}
}
