/*
 * A plain list of content stream operators that adds no members to Collection.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.Operators;

public class PdfContentStreamOperatorCollection : Collection<PdfContentStreamOperator>
{
}
