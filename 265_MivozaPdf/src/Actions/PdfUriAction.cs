using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a URI action.
    /// </summary>
    public class PdfUriAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF URI action.
        /// </summary>
        public PdfUriAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.URI;
        }

        /// <summary>
        /// Initializes new instance of PDF URI action with specified URI.
        /// </summary>
        /// <param name="uri">URI.</param>
        public PdfUriAction(string uri):this() 
        {
            // Setting the URI goes through the property setter, so passing null throws
            // ArgumentNullException.
            this.URI = uri;
        }

        internal PdfUriAction(PdfCosDictionary addressPosition) : base(addressPosition) {}

        /// <summary>
        /// Gets or sets URI action URI.
        /// </summary>
        public string URI
        {
            get
            {
                string uri = "";
                // Reads as an empty string when /URI is missing or is not a string.
                PdfCosString uriString = CosAction[PdfNames.URI] as PdfCosString;
                if (uriString != null)
                {
                    // When raw bytes are present they are decoded as UTF-8, which takes priority
                    // over the string value.
                    if (uriString.BinaryValue != null)
                    {
                        uri = System.Text.Encoding.UTF8.GetString(uriString.BinaryValue,0,uriString.BinaryValue.Length);
                    }
                    else
                    {
                        uri = uriString.Value;
                    }
                }

                return uri;
            }

            set
            {
                if (value == null)
                {
                    // Unlike the other actions, a null value throws instead of being stored as an
                    // empty value.
                    throw new ArgumentNullException("URI");
                }

                CosAction[PdfNames.URI] = new PdfCosString(value);
            }
        }
    }
}
