/*
 * Copies the name and uri of a TRIM.SDK workflow template into a plain object, returning null when
 * the template is null.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class WorkflowTemplateInfo
    {
        internal static WorkflowTemplateInfo? FromWorkflowTemplate(TRIM.SDK.WorkflowTemplate? template)
        {
            if (template == null)
            {
                return null;
            }

            var template_info = new WorkflowTemplateInfo
            {
                Name = template.Name,
                Uri = template.Uri.Value,
            };

            return template_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }
    }
}
