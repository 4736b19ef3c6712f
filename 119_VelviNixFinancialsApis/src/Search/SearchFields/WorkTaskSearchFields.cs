/*
 * Lists the fields for SearchTaskListAsync, one per IWorkTaskDetails property, in alphabetical
 * order from 0 (Description) to 11 (WorkSystem), with no aliases.
 */
namespace VelviNix.FinancialsApis.Search.SearchFields
{
    public enum WorkTaskSearchFields
    {
        Description,
        EditedTaskNumber,
        Narration,
        PercentComplete,
        StageCode,
        StageDescription,
        Status,
        StatusDescription,
        TaskNumber,
        TypeCode,
        TypeDescription,
        WorkSystem
    }
}
