namespace Mivoza.Pdf.Rendering
{
    /// <summary>
    /// Determines how the exceptions thrown during the rendering process are handled.
    /// </summary>
    public enum PdfRenderingErrorHandling
    {
        /// <summary>
        /// Mivoza.Pdf throws the first encountered PDF rendering exception.
        /// </summary>
        ThrowException,

        /// <summary>
        /// Mivoza.Pdf throws any encountered PDF rendering exception.
        /// </summary>
        ThrowExceptionForAnyErrors,

        /// <summary>
        /// Mivoza.Pdf reports the page content errors and rendering stops at the page where the error was encountered.
        /// </summary>
        IgnorePageContentErrors,

        /// <summary>
        /// Mivoza.Pdf reports any encountered error and rendering stops.
        /// </summary>
        IgnoreAllErrors,

        /// <summary>
        /// Mivoza.Pdf ignores the encountered page content errors and continues.
        /// </summary>
        IgnorePageContentErrorsAndContinue,

        /// <summary>
        /// Mivoza.Pdf ignores any encountered error and continues.
        /// </summary>
        IgnoreAllErrorsAndContinue
    ,
        ThrowExceptionForInvalidPageContent,

        IgnoreContent = IgnorePageContentErrorsAndContinue,
}

    /// <summary>
    /// Represents the document and page rendering error types diagnosed by the rendering process.
    /// </summary>
    public enum PdfRenderingErrorType
    {
        /// <summary>
        /// The error type cannot be determined.
        /// </summary>
        GenericError = 0,

        /// <summary>
        /// The required object for rendering the operation is missing, or the operation was to be performed with the object having null a value.
        /// </summary>
        MissingObject = 1,

        /// <summary>
        /// The PDF object is of an invalid type, such as when the image object is missing the required array of decoding values.
        /// </summary>
        InvalidObjectType = 2,

        /// <summary>
        /// The page content contains an invalid token, such as the PDF name object containing an invalid character.
        /// </summary>
        InvalidPageContentToken = 101,

        /// <summary>
        /// The page content contains an unknown operator.
        /// </summary>
        InvalidPageContentOperator = 102,

        /// <summary>
        /// Mivoza.Pdf attempted to restore a graphics state before saving one.<para>
        /// Each page content stream can return the last saved graphics state, but this rendering error type identifies the issue with these instructions, especially when the page content stream has, for example, the following instructions:<para>
        /// g</para><para>
        /// q</para><para>
        /// Q</para><para>
        /// Q</para><para>
        /// Q</para>
        /// </para>
        /// </para>
        /// </summary>
        TooManyGraphicsStateRestores = 103,

        /// <summary>
        /// An image object dictionary is missing the required stream raw data.
        /// </summary>
        MissingImageData = 201,

        /// <summary>
        /// Insufficient data for stream decoding, such as when an image object is initialized with a byte array that contains fewer bytes than expected based on height, width, and bits-per-component parameters.
        /// </summary>
        InsufficientImageData = 202
    }
}
