// Written for the build (not shipped): hands the TIFF save options of the running job or route to the
// KFI output steps that save redacted or marked-up pages.
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Kfis;

public delegate ImageSaveOptions GetTiffImageSaveOptionsDelegate();
