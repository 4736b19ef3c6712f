using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents collection of colorants and additional, optional attributes of a DeviceN color space. 
    /// </summary>
    public class PdfDeviceNAttributes
    {
        /// <summary>
        /// The attributes dictionary this object reads and writes. The public constructor supplies
        /// an empty one.
        /// </summary>
        PdfCosDictionary m_cosObject;

        internal PdfDeviceNAttributes(PdfCosDictionary cosObject)
        {
            this.m_cosObject = cosObject;
        }

        /// <summary>
        /// Initializes a new instance of the PdfDeviceNAttributes class.
        /// </summary>
        public PdfDeviceNAttributes()
            : this(new PdfCosDictionaryContainer())
        {
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return m_cosObject;
            }
            set
            {
                m_cosObject = value;
            }
        }
    }

}
