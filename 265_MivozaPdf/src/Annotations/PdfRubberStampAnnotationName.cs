/*
 * Names the predefined rubber-stamp types as string constants, each equal to its own identifier
 * through nameof. IsPredefined tells the stamp annotation whether a name is one of these 14. The
 * stamp regenerates its appearance only for such names, and stores other names escaped.
 */
namespace Mivoza.Pdf.Annotations
{
    public class PdfRubberStampAnnotationName
    {
        public const string Approved = nameof(Approved);
        public const string AsIs = nameof(AsIs);
        public const string Confidential = nameof(Confidential);
        public const string Departmental = nameof(Departmental);
        public const string Draft = nameof(Draft);
        public const string Experimental = nameof(Experimental);
        public const string Expired = nameof(Expired);
        public const string Final = nameof(Final);
        public const string ForComment = nameof(ForComment);
        public const string ForPublicRelease = nameof(ForPublicRelease);
        public const string NotApproved = nameof(NotApproved);
        public const string NotForPublicRelease = nameof(NotForPublicRelease);
        public const string Sold = nameof(Sold);
        public const string TopSecret = nameof(TopSecret);

        /// <summary>
        /// The private constructor leaves the type as a holder of constants and the static check
        /// only.
        /// </summary>
        private PdfRubberStampAnnotationName()
        {
            
        }

        /// <summary>
        /// An exact, case-sensitive match against the 14 constants. For example "draft" or null
        /// returns false, while "Draft" returns true.
        /// </summary>
        internal static bool IsPredefined(string addressPosition)
        {
            return addressPosition == Approved
                   || addressPosition == AsIs
                   || addressPosition == Confidential
                   || addressPosition == Departmental
                   || addressPosition == Draft
                   || addressPosition == Experimental
                   || addressPosition == Expired
                   || addressPosition == Final
                   || addressPosition == ForComment
                   || addressPosition == ForPublicRelease
                   || addressPosition == NotApproved
                   || addressPosition == NotForPublicRelease
                   || addressPosition == Sold
                   || addressPosition == TopSecret;
        }
    }
}
