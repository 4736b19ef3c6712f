/*
 * Builds a standard attribute dictionary whose owner O is Artifact and exposes its Type, Subtype
 * and BBox entries. The enum properties read a stored string and parse it, falling back to a
 * default. They write the enum member's name as a slash-prefixed COS name.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfStandardArtifactAttribute : PdfStructureElementAttribute
  {
    public PdfStandardArtifactAttribute()
    {
      CosDictionary[PdfNames.O] = PdfNames.Artifact;
    }

    public PdfStandardArtifactType Type
    {
      get
      {
        var type = CosDictionary.GetKeyValueAsString(PdfNames.Type, "");
        // A missing or unparseable Type reads as Layout.
        return (EditorInfo.ParseEnum(type, PdfStandardArtifactType.Layout));
      }
      set
      {
        CosDictionary[PdfNames.Type] = new PdfCosName("/" + value.ToString());
      }
    }

    public PdfStandardArtifactSubtype Subtype
    {
      get
      {
        var subtype = CosDictionary.GetKeyValueAsString(PdfNames.Subtype, "");
        // A missing or unparseable Subtype reads as Unknown.
        return (EditorInfo.ParseEnum(subtype, PdfStandardArtifactSubtype.Unknown));
      }
      set
      {
        CosDictionary[PdfNames.Subtype] = new PdfCosName("/" + value.ToString());
      }
    }

    public PdfStandardRectangle BoundingBox
    {
      get
      {
        PdfStandardRectangle box = null;
        var array = CosDictionary[PdfNames.BBox] as PdfCosArray;

        // Only a four-element array becomes a rectangle; any other form reads as null.
        if (array != null && array.Length == 4)
        {
          array.UnregisterDirectory();
          box = new PdfStandardRectangle(array.UnregisterDirectory());
        }

        return (box);
      }
      set
      {
        // Null writes a null BBox entry; otherwise the rectangle's SortCommand object is stored.
        CosDictionary[PdfNames.BBox] = value == null ? null : value.SortCommand;
      }
    }
  }
}
