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
        // Names Core (110) uses; new members.
        SortByCreateTimeAscending = 4,
        SortByCreateTimeDescending = 5,
    }
}
