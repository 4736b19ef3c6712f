/*
 * Classification training schedule: the days, a local time (midnight by default), local or remote
 * training through an optional connection id, and a schedule switch.
 */
using NodaTime;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Classification;

public class ClassificationConfiguration
{
    public string[] TrainingDays { get; set; } = [];
    public LocalTime TrainingTime { get; set; } = new LocalTime();
    public bool LocalTraining { get; set; } = true;
    public Guid? RemoteTrainingExternalConnectionId { get; set; }
    public bool ScheduleEnabled { get; set; } = false;
}
