using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// One entry on the graphics state stack: optional name, clip and blend mode.
	/// </summary>
	internal class SymbolQueue
	{
		internal string addressPosition;
		internal ConditionSite activeWrapper;
		internal PdfBlendMode activeSyncObject;
		internal SymbolQueue() {
			activeSyncObject = PdfBlendMode.Normal;
		}
		internal SymbolQueue(SymbolQueue source) {
			// The clip is copied so changes in a pushed state leave the outer state untouched.
			activeWrapper = new ConditionSite(source.activeWrapper);
			activeSyncObject = source.activeSyncObject;
		}
	}
}
