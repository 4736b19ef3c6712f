// Stand-in for Aspose.HTML (paid, licence file required, not served for use here): the licence.
// The licence check stays in force: no licence is accepted, so SetLicense always refuses.
using System;
using System.IO;

namespace Aspose.Html
{
    public class License
    {
        public void SetLicense(Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.HTML: the licence given as a stream is not valid here.");
        }
    }
}
