using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PriraTor.Desktop.Properties
{
   [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
   [System.Diagnostics.DebuggerNonUserCode]
   internal class Resources
   {
      private static ResourceManager resourceMan;
      private static CultureInfo resourceCulture;

      internal Resources()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Advanced)]
      internal static ResourceManager ResourceManager
      {
         get
         {
            if (resourceMan == null)
               resourceMan = new ResourceManager("PriraTor.Desktop.Properties.Resources", typeof(Resources).Assembly);
            return resourceMan;
         }
      }

      [EditorBrowsable(EditorBrowsableState.Advanced)]
      internal static CultureInfo Culture
      {
         get { return resourceCulture; }
         set { resourceCulture = value; }
      }

      private static Bitmap GetBitmap(string name)
      {
         return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
      }

      internal static Bitmap Add => GetBitmap("Add");
      internal static Bitmap Align => GetBitmap("Align");
      internal static Bitmap ArrowDown => GetBitmap("ArrowDown");
      internal static Bitmap ArrowDown16 => GetBitmap("ArrowDown16");
      internal static Bitmap ArrowLeft => GetBitmap("ArrowLeft");
      internal static Bitmap ArrowLeft16 => GetBitmap("ArrowLeft16");
      internal static Bitmap ArrowRight => GetBitmap("ArrowRight");
      internal static Bitmap ArrowRight16 => GetBitmap("ArrowRight16");
      internal static Bitmap ArrowUp => GetBitmap("ArrowUp");
      internal static Bitmap ArrowUp16 => GetBitmap("ArrowUp16");
      internal static Bitmap BreadcrumbDivider16 => GetBitmap("BreadcrumbDivider16");
      internal static Bitmap BreadcrumbHome24 => GetBitmap("BreadcrumbHome24");
      internal static Bitmap Brightness_Transparent => GetBitmap("Brightness_Transparent");
      internal static Bitmap Clone => GetBitmap("Clone");
      internal static Bitmap Critical => GetBitmap("Critical");
      internal static Bitmap Crop => GetBitmap("Crop");
      internal static Bitmap CropBorder => GetBitmap("CropBorder");
      internal static Bitmap EditNotes => GetBitmap("EditNotes");
      internal static Bitmap Exclamation => GetBitmap("Exclamation");
      internal static Bitmap Folder => GetBitmap("Folder");
      internal static Bitmap Information => GetBitmap("Information");
      internal static Bitmap Link => GetBitmap("Link");
      internal static Bitmap Question => GetBitmap("Question");
      internal static Bitmap Remove => GetBitmap("Remove");
      internal static Bitmap Resize => GetBitmap("Resize");
      internal static Bitmap Rotate180 => GetBitmap("Rotate180");
      internal static Bitmap Rotate270 => GetBitmap("Rotate270");
      internal static Bitmap Rotate90 => GetBitmap("Rotate90");
      internal static Bitmap Rulers => GetBitmap("Rulers");
      internal static Bitmap Stop => GetBitmap("Stop");
      internal static Bitmap Undo => GetBitmap("Undo");
      internal static Bitmap ZoomIn => GetBitmap("ZoomIn");
      internal static Bitmap ZoomOut => GetBitmap("ZoomOut");
   }
}
