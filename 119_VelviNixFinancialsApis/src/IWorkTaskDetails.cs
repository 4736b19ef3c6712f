/*
 * Holds one work task from SearchTaskListAsync as read-only properties matching
 * WorkTaskSearchFields. Status, stage and type each come as a code plus a description, and
 * PercentComplete is a decimal.
 */
namespace VelviNix.FinancialsApis
{
    public interface IWorkTaskDetails
    {
        string WorkSystem { get; }

        string TaskNumber { get; }

        string EditedTaskNumber { get; }

        string Description { get; }

        string Narration { get; }

        string Status { get; }

        string StatusDescription { get; }

        string StageCode { get; }

        string StageDescription { get; }

        string TypeCode { get; }

        string TypeDescription { get; }

        decimal PercentComplete { get; }
    }
}
