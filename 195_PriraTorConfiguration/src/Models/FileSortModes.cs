namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Explicit values; each of name and date has an ascending and a descending form.
    /// </summary>
    public enum FileSortModes
    {
        SortByDateAscending = 0,
        SortByDateDescending = 1,
        SortByNameAscending = 2,
        SortByNameDescending = 3,
    }
}
