/*
 * Translates between the toolkit's PdfVersions enum and the library's PdfVersion enum in both
 * directions, using two Convert overloads that are chosen by argument type. Both switches list the
 * same ten versions, ending with the PDF/X variant of 1.3, and map each one to the member of the
 * same name. Any other value throws ArgumentException naming it. Because the switches are kept in
 * step, any listed version round-trips unchanged through both methods.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza;

internal class PdfVersionConverter
{
    /// <summary>
    /// Maps each PdfVersions value to the Mivoza version with the same name, one to one. A value
    /// with no match throws, so adding a version means adding a case here and in the reverse
    /// method.
    /// </summary>
    public global::Mivoza.Pdf.PdfVersion Convert( PdfVersions version )
    {
        switch (version)
        {
            case PdfVersions.V1R0:
                return global::Mivoza.Pdf.PdfVersion.V1R0;
            case PdfVersions.V1R1:
                return global::Mivoza.Pdf.PdfVersion.V1R1;
            case PdfVersions.V1R2:
                return global::Mivoza.Pdf.PdfVersion.V1R2;
            case PdfVersions.V1R3:
                return global::Mivoza.Pdf.PdfVersion.V1R3;
            case PdfVersions.V1R4:
                return global::Mivoza.Pdf.PdfVersion.V1R4;
            case PdfVersions.V1R5:
                return global::Mivoza.Pdf.PdfVersion.V1R5;
            case PdfVersions.V1R6:
                return global::Mivoza.Pdf.PdfVersion.V1R6;
            case PdfVersions.V1R7:
                return global::Mivoza.Pdf.PdfVersion.V1R7;
            case PdfVersions.V2R0:
                return global::Mivoza.Pdf.PdfVersion.V2R0;
            case PdfVersions.V1R3PdfX:
                return global::Mivoza.Pdf.PdfVersion.V1R3PdfX;
                // Reached by any value outside the ten cases, including integers cast to the enum
                // that name no member.
                default:
                    throw new ArgumentException( $"PDF specification version '{version}' is not supported" );
        }
    }
   /// <summary>
   /// Reverse of the method above: takes the library's value and returns the toolkit's, with the
   /// same ten cases and the same exception for anything else.
   /// </summary>
   public PdfVersions Convert( global::Mivoza.Pdf.PdfVersion version )
   {
       switch (version)
       {
           case global::Mivoza.Pdf.PdfVersion.V1R0:
               return PdfVersions.V1R0;
           case global::Mivoza.Pdf.PdfVersion.V1R1:
               return PdfVersions.V1R1;
           case global::Mivoza.Pdf.PdfVersion.V1R2:
               return PdfVersions.V1R2;
           case global::Mivoza.Pdf.PdfVersion.V1R3:
               return PdfVersions.V1R3;
           case global::Mivoza.Pdf.PdfVersion.V1R4:
               return PdfVersions.V1R4;
           case global::Mivoza.Pdf.PdfVersion.V1R5:
               return PdfVersions.V1R5;
           case global::Mivoza.Pdf.PdfVersion.V1R6:
               return PdfVersions.V1R6;
           case global::Mivoza.Pdf.PdfVersion.V1R7:
               return PdfVersions.V1R7;
           case global::Mivoza.Pdf.PdfVersion.V2R0:
               return PdfVersions.V2R0;
           case global::Mivoza.Pdf.PdfVersion.V1R3PdfX:
               return PdfVersions.V1R3PdfX;
               default:
                   throw new ArgumentException( $"PDF specification version '{version}' is not supported" );
       }
   }
}
