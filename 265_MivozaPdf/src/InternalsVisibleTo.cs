// Missing from the shipped part: the renderer (266_MivozaPdf) uses the library's internal members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Mivoza.Pdf.Rendering")]
// The project's PDF toolkit (214_PriraTorPdfToolkits) uses members that were written for the build.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PriraTor.Pdf.Toolkits")]
