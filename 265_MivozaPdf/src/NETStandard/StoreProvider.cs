/*
 * Scans a PDF content stream and records whether it uses RGB, CMYK or gray device colour, in three
 * flags read through UncheckBuilder, FindAction and ChangeDomain. Colour-space operators set a
 * flag by the colour space's name. The rg/RG, k/K and g/G operators set their flag directly. A
 * form XObject painted with Do is scanned by a new scanner, and its flags are OR-ed into this
 * one's. Inline image data is read byte by byte up to its EI marker, so it is not parsed as
 * operators. The flags only ever change from false to true.
 */
using FormInvoker = Mivoza.Pdf.NETStandard.FormInvoker;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using System.Collections.Generic;


namespace Mivoza.Pdf.NetStandard
{
  internal partial class StoreProvider : PdfContentParser
  {
    private bool filterSet = false;
    private bool userDataCollection = false;
    private bool line = false;

    internal StoreProvider() { }

    internal bool UncheckBuilder => filterSet;

    internal bool FindAction => userDataCollection;

    internal bool ChangeDomain => line;

    public override void HandleOperator(PdfContentStreamOperatorType op, double[] doubleOperands, List<PdfCosObject> objectOperands)
    {

      if (op == PdfContentStreamOperatorType.DisplayXObject)
      {
        PdfCosName key = objectOperands[0] as PdfCosName;

        // Looks the operand name up under /XObject in the current context. A result that is not a
        // stream becomes null and is skipped.
        PdfCosStream xObject = PdfContentStreamContainer.ResolveCommand(context as PdfCosDictionary, PdfNames.XObject, key) as PdfCosStream;

        if (xObject != null)
        {
          var subType = xObject.EnableReference("/Subtype", "");

          if (subType == "/Form")
          {
            StoreProvider scanner = new StoreProvider();
            // /Parent links the form to the current context only while the nested parse runs, and
            // is cleared right after it.
            xObject[PdfNames.Parent] = context as PdfCosDictionary;
            scanner.Context = xObject;
            scanner.ParseContent(xObject.DecodedStream, false, true);
            xObject[PdfNames.Parent] = null;


            filterSet = filterSet || scanner.UncheckBuilder;
            userDataCollection = userDataCollection || scanner.FindAction;
            line = line || scanner.ChangeDomain;
          }
        }
      }
      else if (op == PdfContentStreamOperatorType.BeginImage)
      {
        // Reading the BI parameter dictionary first moves the stream forward, so the byte loop
        // below starts at the image data.
        PdfCosDictionary imageParameters = pathToken.ParseDictionary(workBuffer, 0L, 0);
        //skip content
        int c = pathToken.Stream.ReadByte();

        // A CR followed by an LF counts as one separator, so both bytes are skipped before the
        // data.
        if (c == (int)'\r')
        {
          if (pathToken.Stream.Peek() == (int)'\n')
          {
            //skip'\n'
            c = pathToken.Stream.ReadByte();
          }
        }

        // Holds the byte read before the current one; it starts at 0 before any data byte.
        int maxWidth = 0;

        // A value of -1 means end of stream, which stops the scan when no EI is found.
        for (; c != -1; c = pathToken.Stream.ReadByte())
        {

          if (c == 'E')
          {
            c = pathToken.Stream.ReadByte();

            if (c == 'I')
            {
              // EI counts as the end only when it is followed by the character class
              // FormInvoker.IsWhiteSpace tests and preceded by that class or by '>' or '~', so an
              // "EI" pair inside the image bytes is not taken as the end.
              if (FormInvoker.IsWhiteSpace(pathToken.Stream.Peek()))
              {
                if (FormInvoker.IsWhiteSpace(maxWidth) || maxWidth == '>' || maxWidth == '~')
                {
                  // We found EI, not inline image data
                  break;
                }
              }
            }
          }
          // For example, with the bytes '\n', 'E', 'I', ' ', this stores '\n'. The loop then reads
          // 'E' and 'I', sees the ' ' ahead and stops just after the I.
          maxWidth = c;

        }
      }
      else if (op == PdfContentStreamOperatorType.SetStrokeColorSpace)
      {
        PdfCosName colorKey = objectOperands[0] as PdfCosName;

        // Only the three device colour-space names match. Any other name, such as a resource key,
        // sets no flag.
        filterSet = filterSet || colorKey.Value == "/DeviceRGB";

        userDataCollection = userDataCollection || colorKey.Value == "/DeviceCMYK";

        line = line || colorKey.Value == "/DeviceGray";

      }
      else if (op == PdfContentStreamOperatorType.SetFillColorSpace)
      {
        PdfCosName colorKey = objectOperands[0] as PdfCosName;

        filterSet = filterSet || colorKey.Value == "/DeviceRGB";

        userDataCollection = userDataCollection || colorKey.Value == "/DeviceCMYK";

        line = line || colorKey.Value == "/DeviceGray";
      }
      else if (op == PdfContentStreamOperatorType.SetRgbStroke || op == PdfContentStreamOperatorType.SetRgbFill)
      {
        // rg and RG set the RGB flag whatever colour space is currently set.
        filterSet = true;
      }
      else if (op == PdfContentStreamOperatorType.SetCmykStroke || op == PdfContentStreamOperatorType.SetCmykFill)
      {
        userDataCollection = true;
      }
      else if (op == PdfContentStreamOperatorType.SetGrayStroke || op == PdfContentStreamOperatorType.SetGrayFill)
      {
        line = true;
      }
    }
  }
}
