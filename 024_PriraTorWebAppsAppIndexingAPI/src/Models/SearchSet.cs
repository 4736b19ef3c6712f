/*
 * A set of search subjects, each telling its kind through Type.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class SearchSet
    {
        public SearchSubject[] Subjects { get; set; }
    }
}
