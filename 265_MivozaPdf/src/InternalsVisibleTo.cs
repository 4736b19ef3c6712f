// Missing from the shipped part: the renderer (266_MivozaPdf) uses the library's internal members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Mivoza.Pdf.Rendering")]
