/*
 * Read-only record of one problem met while rendering a page: a page number, an error type and a
 * message. Instances are created only inside the library.
 */
namespace Mivoza.Pdf.Rendering
{
	public class PdfRenderingError
	{
		private int m_pageNumber;
		private PdfRenderingErrorType m_errorType;
		private string m_message;

		internal PdfRenderingError(int pageNumber, PdfRenderingErrorType errorType, string message)
		{
			this.m_pageNumber = pageNumber;
			this.m_errorType = errorType;
			this.m_message = message;
		}

		public int PageNumber
		{
			get
			{
				return this.m_pageNumber;
			}
		}

		public PdfRenderingErrorType ErrorType
		{
			get
			{
				return this.m_errorType;
			}
		}

		public string Message
		{
			get
			{
				return this.m_message;
			}
		} 
	}
}
