// Stand-in for Aspose.BarCode (paid, licence file required, not served for use here): the licence.
// The licence check stays in force: no licence is accepted, so SetLicense always refuses.
using System;
using System.IO;

namespace Aspose.BarCode
{
    public class License
    {
        public void SetLicense(Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.BarCode: the licence given as a stream is not valid here.");
        }
    }
}
