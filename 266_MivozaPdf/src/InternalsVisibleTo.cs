// Missing from the shipped part: the project's PDF toolkit (214_PriraTorPdfToolkits) uses members written for the build.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("PriraTor.Pdf.Toolkits")]
