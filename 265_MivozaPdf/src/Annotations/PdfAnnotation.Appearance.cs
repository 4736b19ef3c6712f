// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfAnnotation
    {
        /// <summary>
        /// Builds the normal appearance from the annotation's properties through the derived class's
        /// generator (UpdateAppearance); the page renderers call it for an annotation that has none.
        /// An annotation type without a generator is left without one, and then is not drawn. With
        /// keepExisting, an appearance already there is kept.
        /// </summary>
        internal void CreateAppearance(bool keepExisting)
        {
            if (keepExisting && appearance != null)
                return;
            UpdateAppearance();
        }
    }
}
