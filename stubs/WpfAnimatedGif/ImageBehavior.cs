// Stand-in for the animated-GIF library for WPF images (NuGet WpfAnimatedGif, not served here), with only what the
// desktop client's (210) views use: the ImageBehavior.AnimatedSource attached property on an Image. The stand-in
// shows the image (its first frame) as the image's Source; it plays no animation. The XAML namespace is the
// library's own, so the views stay as written.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://wpfanimatedgif.codeplex.com", "WpfAnimatedGif")]

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
            "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
            new PropertyMetadata(null, AnimatedSourceChanged));

        public static ImageSource GetAnimatedSource(Image image) => (ImageSource)image.GetValue(AnimatedSourceProperty);

        public static void SetAnimatedSource(Image image, ImageSource value) => image.SetValue(AnimatedSourceProperty, value);

        private static void AnimatedSourceChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            if (element is Image image)
            {
                image.Source = e.NewValue as ImageSource;
            }
        }
    }
}
