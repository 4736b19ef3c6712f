using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.HPRecordsManager.Library;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
    /// <summary>
    /// Settings that configure the workflow start form: where its position is stored, whether
    /// multiple selection is allowed, and the defaults for template, title and next assignee.
    /// </summary>
    internal class WorkflowFormSettings
    {
        public ISetting PositionSetting { get; set; }
        public bool AllowMulti { get; set; }
        public string DefaultWorkflowName { get; set; }
        public string DefaultWorkflowTitle { get; set; }
        public string DefaultNextAssignee { get; set; }
        public LocationDialogOptions LocationOptions { get; set; }
    }
}
