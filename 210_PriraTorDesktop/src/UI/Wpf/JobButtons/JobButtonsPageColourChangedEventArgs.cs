/*
 * Carries the new background colour string of a page colour change; the value is set once at
 * construction.
 */
namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
  internal class JobButtonsPageColourChangedEventArgs
  {

    // Construction

    public JobButtonsPageColourChangedEventArgs(string new_colour)
    {
      NewColour = new_colour;
    }


    // Public properties

    public string NewColour { get; }
  }
}
