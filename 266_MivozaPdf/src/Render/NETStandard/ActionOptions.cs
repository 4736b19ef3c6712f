namespace Mivoza.Pdf.Render.NetStandard
{
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;

	internal class ActionOptions
	{
		internal string captionHandle;
		
		internal SelectionScope lastColor;
		
		internal PdfBlendMode filterSet;

		internal ActionOptions()
		{
			filterSet = PdfBlendMode.Normal;
		}

		internal ActionOptions(ActionOptions source)
		{
			// The clip is copied so changes in the pushed state do not reach the source state.
			lastColor = new SelectionScope(source.lastColor);
			filterSet = source.filterSet;
		}
	}
}
