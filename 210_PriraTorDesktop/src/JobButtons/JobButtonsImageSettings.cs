/*
 * Outcomes of adding a job button image, the two image folders, and how a clash with an existing
 * file name is handled.
 */
namespace PriraTor.Desktop.JobButtons
{
  internal enum JobButtonsAddImageResult
  {
    Success,
    FileAlreadyExists,
    UnsupportedType,
    UnknownError
  }

  internal enum JobButtonsImageFolder
  {
    CommonImages,
    ColumnImages
  }

  internal enum JobButtonsImageNamingStratergy
  {
    None,
    Overwrite,
    AppendSuffix
  }
}
