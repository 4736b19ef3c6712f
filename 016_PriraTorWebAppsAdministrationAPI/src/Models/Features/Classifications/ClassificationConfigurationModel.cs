/*
 * Classification training settings: local training (on by default), an optional schedule with a
 * time string and day names, and an optional external connection for remote training. TrainingDays
 * starts as an empty array. TrainingTime holds text in the short time format that the
 * classification mapping profile parses.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Classifications;

public class ClassificationConfigurationModel
{
    public bool LocalTraining { get; set; } = true;

    public bool ScheduleEnabled { get; set; }

    public string TrainingTime { get; set; }
    public string[] TrainingDays { get; set; } = Array.Empty<string>();

    public Guid? RemoteTrainingExternalConnectionId { get; set; }
}
