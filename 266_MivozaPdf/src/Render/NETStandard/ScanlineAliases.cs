// Missing from the shipped part: the pixel blenders take the scanline (Scanline, Scanline.cs)
// under two other names.
global using PageDesigner = Mivoza.Pdf.Render.NetStandard.Scanline;
global using ImageList = Mivoza.Pdf.Render.NetStandard.Scanline;
