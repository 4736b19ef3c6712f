/*
 * Registers an attached string property that WPF bindings can target on a WebBrowser. Whenever the
 * bound value changes, the callback passes the new string to the browser.
 */
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  /// <summary>
  /// Web browser class to allow binding the source of the web browser in xaml.
  /// </summary>
  public static class WebBrowserUtility
  {
    public static readonly DependencyProperty BindableSourceProperty =
        DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

    public static string GetBindableSource(DependencyObject obj)
    {
      return (string)obj.GetValue(BindableSourceProperty);
    }

    public static void SetBindableSource(DependencyObject obj, string value)
    {
      obj.SetValue(BindableSourceProperty, value);
    }

    /// <summary>
    /// Acts only when the target is a WebBrowser and the new value is not null. When the value
    /// becomes null, the browser keeps the content it last showed.
    /// </summary>
    public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      WebBrowser browser = o as WebBrowser;
      if (browser != null)
      {
        if (e.NewValue != null)
        {
          string path = e.NewValue as string;
          // NavigateToString renders the string itself as HTML content rather than loading it as
          // an address.
          browser.NavigateToString(path);
        }
      }
    }
  }
}
