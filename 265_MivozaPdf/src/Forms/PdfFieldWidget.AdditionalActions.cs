// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfFieldWidget
    {
        internal void ExtractQueue(global::Mivoza.Pdf.Core.PdfStream p0, bool p1) { throw new global::System.NotSupportedException("PdfFieldWidget.ExtractQueue is not available in this build."); }
        /// <summary>Sets (or, with null, removes) the widget's additional action under the key (/Fo, /Bl).</summary>
        internal void AddAdditionalAction(string key, global::Mivoza.Pdf.Actions.PdfAction action)
        {
            var additionalActions = this.dictionary[global::Mivoza.Pdf.Core.PdfNames.AA] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
            if (action != null)
            {
                if (additionalActions == null)
                {
                    additionalActions = new global::Mivoza.Pdf.Core.Cos.PdfCosDictionary();
                    this.dictionary[global::Mivoza.Pdf.Core.PdfNames.AA] = additionalActions;
                }
                additionalActions[key] = action.CosAction;
            }
            else if (additionalActions != null)
            {
                additionalActions[key] = null;
                if (additionalActions.Count == 0)
                    this.dictionary[global::Mivoza.Pdf.Core.PdfNames.AA] = null;
            }
        }
        internal void InvalidateAppearance() { throw new global::System.NotSupportedException("PdfFieldWidget.InvalidateAppearance is not available in this build."); }
        /// <summary>Reads the action stored under the key of the additional-actions dictionary, if any.</summary>
        internal void InitAdditionalAction(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary additionalActions, string key, ref global::Mivoza.Pdf.Actions.PdfAction action)
        {
            if (additionalActions[key] is global::Mivoza.Pdf.Core.Cos.PdfCosDictionary actionDictionary)
                action = global::Mivoza.Pdf.Actions.PdfAction.CreateAction(actionDictionary);
        }
    }
}
