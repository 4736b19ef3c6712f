/*
 * One graphics-state stack entry: an optional name, a clip and a blend mode that defaults to
 * Normal.
 */
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NETStandard
{
	internal class SymbolQueue
	{
		internal string name;
		internal ConditionSite clip;
		internal PdfBlendMode blendMode;
		internal SymbolQueue() {
			blendMode = PdfBlendMode.Normal;
		}
		/// <summary>
		/// The copy duplicates the clip through ConditionSite's constructor and leaves name null.
		/// </summary>
		internal SymbolQueue(SymbolQueue source) {
			clip = new ConditionSite(source.clip);
			blendMode = source.blendMode;
		}
	}
}
