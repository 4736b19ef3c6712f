namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  /// <summary>
  /// A structure holding a description and term of a filter query.
  /// </summary>
  public class Filter
  {
    /// <summary>
    /// Description of filter.
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// Filter term OData query string.
    /// </summary>
    public string FilterTerm { get; set; }

    public Filter()
    {

    }

    /// <summary>
    /// Copies the fields one at a time, so changes to the copy do not reach the original; a null
    /// argument throws.
    /// </summary>
    public Filter(Filter old_filter)
    {
      Description = old_filter.Description;
      FilterTerm = old_filter.FilterTerm;
    }
  }
}
