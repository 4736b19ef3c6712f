namespace Mivoza.Pdf.Standards
{
    /// <summary>
    /// Possible errors in PDF/A format.
    /// </summary>
    public enum PdfAError
    {
        #region Document errors.

        /// <summary>
        /// Document is not PDF/A.
        /// </summary>
        InvalidPdfADocument,
        /// <summary>
        /// Document attachments are not allowed.
        /// </summary>
        DocumentAttachmentsAreNotAllowed,
        /// <summary>
        /// Optional content is not allowed.
        /// </summary>
        OptionalContentIsNotAllowed,
        /// <summary>
        /// Document additional actions are not allowed.
        /// </summary>
        DocumentAdditionalActionsAreNotAllowed,
        /// <summary>
        /// Document open action type is not allowed.
        /// </summary>
        DocumentOpenActionTypeIsNotAllowed,
        /// <summary>
        /// Document metadata is missing.
        /// </summary>
        DocumentMetadataIsMissing,
        /// <summary>
        /// Document acro form need appearances key is not allowed.
        /// </summary>
        DocumentAcroFormNeedAppearancesKeyIsNotAllowed,

        #endregion

        #region Form field errors.

        /// <summary>
        /// Form field widget action is not allowed.
        /// </summary>
        FieldWidgetActionIsNotAllowed,
        /// <summary>
        /// Form field widget additional actions are not allowed.
        /// </summary>
        FieldWidgetAdditionalActionsAreNotAllowed,
        /// <summary>
        /// Form field widget appearance is missing.
        /// </summary>
        FieldWidgetAppearanceIsMissing,
        /// <summary>
        /// Field additional actions are not allowed.
        /// </summary>
        FieldAdditionalActionsAreNotAllowed,

        #endregion

        #region Annotation errors.

        /// <summary>
        /// Annotation type is not allowed.
        /// </summary>
        AnnotationTypeIsNotAllowed,
        /// <summary>
        /// Annotation additional actions are not allowed.
        /// </summary>
        AnnotationAdditionalActionsAreNotAllowed,
        /// <summary>
        /// Annotation opacity is not allowed.
        /// </summary>
        AnnotationOpacityIsNotAllowed,
        /// <summary>
        /// Annotation F key is missing.
        /// </summary>
        AnnotationFKeyIsMissing,
        /// <summary>
        /// Annotation is not visible.
        /// </summary>
        AnnotationIsNotVisible,
        /// <summary>
        /// Annotation is hidden.
        /// </summary>
        AnnotationIsHidden,
        /// <summary>
        /// Annotation is not printable.
        /// </summary>
        AnnotationIsNotPrintable,
        /// <summary>
        /// Text annotation can be zoomed.
        /// </summary>
        TextAnnotationCanBeZoomed,
        /// <summary>
        /// Text annotation can be rotated.
        /// </summary>
        TextAnnotationCanBeRotated,
        /// <summary>
        /// Annotation color is not RGB.
        /// </summary>
        AnnotationColorIsNotRgb,
        /// <summary>
        /// Annotation interior color is not RGB.
        /// </summary>
        AnnotationInteriorColorIsNotRgb,
        /// <summary>
        /// Annotation normal appearance is missing.
        /// </summary>
        AnnotationNormalAppearanceIsMissing,
        /// <summary>
        /// Annotation appearances are not allowed.
        /// </summary>
        AnnotationAppearancesAreNotAllowed,
        /// <summary>
        /// Annotation appearance is invalid.
        /// </summary>
        AnnotationAppearanceIsInvalid,
        /// <summary>
        /// Annotation action type is not allowed.
        /// </summary>
        AnnotationActionTypeIsNotAllowed,

        #endregion

        #region Graphics errors.

        /// <summary>
        /// XObject soft mask is not allowed.
        /// </summary>
        XObjectSoftMaskIsNotAllowed,
        /// <summary>
        /// XObject transparency group is not allowed.
        /// </summary>
        XObjectTransparencyGroupIsNotAllowed,
        /// <summary>
        /// Extended graphics state soft mask is not allowed.
        /// </summary>
        ExtendedGraphicStateSoftMaskIsNotAllowed,
        /// <summary>
        /// Extended graphics state BM key is not allowed.
        /// </summary>
        ExtendedGraphicStateBlendModeIsNotAllowed,
        /// <summary>
        /// Extended graphics state CA key is not allowed.
        /// </summary>
        ExtendedGraphicStateAlphaChannelIsNotAllowed,
        /// <summary>
        /// Extended graphics state TR key is not allowed.
        /// </summary>
        ExtendedGraphicStateTRKeyIsNotAllowed,
        /// <summary>
        /// Extended graphics state TR2 key is not allowed.
        /// </summary>
        ExtendedGraphicStateTR2KeyIsNotAllowed,
        /// <summary>
        /// Extended graphics state RI key is not allowed.
        /// </summary>
        ExtendedGraphicStateRenderingIntentIsNotAllowed,
        /// <summary>
        /// Image alternates key is not allowed.
        /// </summary>
        ImageAlternatesKeyIsNotAllowed,
        /// <summary>
        /// Image OPI key is not allowed.
        /// </summary>
        ImageOPIKeyIsNotAllowed,
        /// <summary>
        /// Image interpolate key is not allowed.
        /// </summary>
        ImageInterpolateKeyIsNotAllowed,
        /// <summary>
        /// Image ri key is not allowed.
        /// </summary>
        ImageRenderingIntentIsNotAllowed,
        /// <summary>
        /// XObject OPI key is not allowed.
        /// </summary>
        XObjectOPIKeyIsNotAllowed,
        /// <summary>
        /// XObject subtype2 key is not allowed.
        /// </summary>
        XObjectSubtype2KeyIsNotAllowed,
        /// <summary>
        /// XObject PS key is not allowed.
        /// </summary>
        XObjectPSKeyIsNotAllowed,
        /// <summary>
        /// XObject Ref key is not allowed.
        /// </summary>
        XObjectRefKeyIsNotAllowed,
        /// <summary>
        /// PostScript form XObject is not allowed.
        /// </summary>
        PostScriptFormXObjectIsNotAllowed,

        #endregion

        #region Font errors.

        /// <summary>
        /// Standard PDF font is not allowed.
        /// </summary>
        StandardPdfFontIsNotAllowed,
        /// <summary>
        /// Type1 font is not embedded.
        /// </summary>
        Type1FontIsNotEmbedded,
        /// <summary>
        /// TrueType font is not embedded.
        /// </summary>
        TrueTypeFontIsNotEmbedded,
        /// <summary>
        /// Type0 font is not embedded.
        /// </summary>
        Type0FontIsNotEmbedded,

        #endregion

        #region Color spaces connection errors.

        /// <summary>
        /// Document can not contain both RGB and CMYK color spaces.
        /// </summary>
        RgbCmykMixIsNotAllowed,
        /// <summary>
        /// Output color profile does not match document content.
        /// </summary>
        RgbOutputProfileDoesNotMatchDocumentContent,
        /// <summary>
        /// Output color profile does not match document content.
        /// </summary>
        CmykOutputProfileDoesNotMatchDocumentContent,

        #endregion
    }
}
