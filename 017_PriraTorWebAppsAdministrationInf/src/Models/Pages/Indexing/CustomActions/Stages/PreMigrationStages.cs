namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    // Stage kinds of the earliest custom-action model. CustomActionStage lists them for XmlSerializer so
    // that settings files written then still load; nothing in the current code creates them or reads
    // their settings.
    public class PreProcessingActionStage : CustomActionStage
    {
    }

    public class IndexActionStage : CustomActionStage
    {
    }

    public class FieldOverrideActionStage : CustomActionStage
    {
    }

    public class BarcodeRecognizerActionStage : CustomActionStage
    {
    }

    public class SaveActionStage : CustomActionStage
    {
    }

    public class SendToPackageActionStage : CustomActionStage
    {
    }

    public class RerouteActionStage : CustomActionStage
    {
    }
}
