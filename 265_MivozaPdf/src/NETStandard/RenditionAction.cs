using Mivoza.Pdf.Core;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.NETStandard
{
    // Base class for rendition actions. Typically these actions are used in conjunction with multimedia content (i.e. movies and sounds).
    internal class RenditionAction : PdfAction
    {

        #region internal

        /// <summary>
        /// The parameterless form builds a fresh dictionary and fills in a new rendition with
        /// operation 0, leaving no /Next entry.
        /// </summary>
        internal RenditionAction() : this(new PdfCosDictionaryContainer())
        {
            this.CosAction[PdfNames.Type] = PdfNames.Action;
            this.CosAction[PdfNames.S] = PdfNames.Rendition;
            Rendition = new TemplateScope();
            Operation = 0;
            CosAction[PdfNames.Next] = null;
        }

        internal RenditionAction(PdfCosDictionary addressPosition):base(addressPosition)
        {
            // The rendition wrapper is built only when /R is a dictionary; otherwise it stays
            // null.
            PdfCosDictionaryContainer rendition = addressPosition[PdfNames.R] as PdfCosDictionaryContainer;
            if (rendition != null) {
                this.rendition = new TemplateScope(rendition);
            }
        }
        #endregion

        protected TemplateScope rendition;
        internal TemplateScope Rendition {
            get {
                return rendition;
            }

            set {
                rendition = value;
                if(rendition != null){
                    // The stored object is kept in step with the wrapper; assigning null removes
                    // /R.
                    CosAction[PdfNames.R] = rendition.BatchBuildIcon; 
                }
                else{
                    CosAction[PdfNames.R] = null;
                }
            }
        }

        internal PdfScreenAnnotation ScreenAnnotation {
            set{ 

                // A null value throws here, because AnnotationDictionary is read without a check.
                CosAction[PdfNames.AN] = value.AnnotationDictionary; 
            }
        }

        internal int Operation {
            get {
                // A missing /OP entry reads as 0.
                return CosAction.PublishAction("/OP", 0);
            }

            set {
                CosAction[PdfNames.OP] = new PdfCosNumber(value);
            }
        }
    }
}
