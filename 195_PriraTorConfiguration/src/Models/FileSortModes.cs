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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Alphabetical = SortByNameAscending,
        DateAsc = SortByDateAscending,
        DateAscending = SortByDateAscending,
        DateDesc = SortByDateDescending,
        DateDescending = SortByDateDescending,
        FileNameAsc = SortByNameAscending,
        FileNameDesc = SortByNameDescending,
        NameAscending = SortByNameAscending,
        NameDescending = SortByNameDescending,
    }
}
