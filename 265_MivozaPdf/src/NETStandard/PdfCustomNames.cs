/*
 * Holds static PdfCosName fields, each created once through DomainSerializer from a fixed name
 * string when the class is first used; instances carry no state.
 */
using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
	internal class PdfCustomNames
	{
		public PdfCustomNames()
		{ }

		internal static PdfCosName structElems = new DomainSerializer("/XFSPDF:StructureElements");

		internal static PdfCosName nType = new DomainSerializer("/XFSPDF:Type");

		internal static PdfCosName rt = new DomainSerializer("/XFSPDF:TrueTypeParser");

		internal static PdfCosName iKey = new DomainSerializer("/XFSPDF:SessionID");

		internal static PdfCosName nAnots = new DomainSerializer("/AnnotationsLayer");

		internal static PdfCosName nWidget = new DomainSerializer("/FormFieldsLayer");
	}
}
