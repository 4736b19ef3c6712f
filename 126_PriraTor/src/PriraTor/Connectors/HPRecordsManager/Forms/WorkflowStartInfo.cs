using PriraTor.Connectors.HPRecordsManager.Library;
using System.Reflection;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class WorkflowStartInfo
    {
        public WorkflowStartInfo() { }
        public IWorkflowTemplateInfo Template { get; set; }
        public string TemplateName => Template?.Name;
        public string Title { get; set; }
        public ILocationInfo NextAssignee { get; set; }
        public string NextAssigneeName => NextAssignee?.SortName;
    }
}
