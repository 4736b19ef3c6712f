/*
 * Wraps a media clip data dictionary (S /MCD) whose /P parameter dictionary holds a TF string. It
 * exposes the name, content type and data entries as properties. The data object is cached in
 * lastColor, and its ListStore dictionary is stored under /D.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal partial class ToolboxToken
	{
		private PdfCosDictionaryContainer captionHandle;

		internal ToolboxToken()
		{
			captionHandle = new PdfCosDictionaryContainer();
			captionHandle[PdfNames.S] = PdfNames.MCD;
			PdfCosDictionary mediaParametersDict = new PdfCosDictionary();
			mediaParametersDict[PdfNames.TF] = new PdfCosString("TEMPACCESS");
			captionHandle[PdfNames.P] = mediaParametersDict;
		}
		internal PdfCosDictionaryContainer ListStore
		{
			get
			{
				return captionHandle;
			}
			// Replacing the dictionary does not reset lastColor, so GenerateAction can still
			// return an object that the new dictionary does not hold under /D.
			set
			{
				captionHandle = value;
			}
		}
		internal string FindEditor
		{
			get
			{
				return captionHandle.EnableReference("/N", "");
			}

			set
			{
				captionHandle[PdfNames.N] = new PdfCosString(value);
			}
		}
		public string QuoteVector
		{
			get
			{
				return captionHandle.EnableReference("/CT", "");
			}
			set
			{
				captionHandle[PdfNames.CT] = new PdfCosString(value);
			}
		}
		/// <summary>
		/// Returns the cached object; assigning null writes null under /D.
		/// </summary>
		internal StubLoader GenerateAction
		{
			get
			{
				return lastColor;
			}
			set
			{
				lastColor = value;
				if (lastColor != null)
				{
					captionHandle[PdfNames.D] = lastColor.ListStore;
				}
				else
				{
					captionHandle[PdfNames.D] = null;
				}
			}
		}
		private StubLoader lastColor;
	}
}
