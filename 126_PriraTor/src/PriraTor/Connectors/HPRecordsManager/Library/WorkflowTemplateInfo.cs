using System;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
	using Interop = Interop.TRIMSDK;

	/// <summary>
	/// Represents info about a workflow template defined in HP RM.
	/// </summary>
	public class WorkflowTemplateInfo : IWorkflowTemplateInfo
	{
		public string Name { get; set; }

        public int Uri { get; set; }

        /// <summary>
        /// A null template yields null; the Uri is narrowed to int and overflow throws.
        /// </summary>
        internal static WorkflowTemplateInfo FromWorkflowTemplate(Interop.IWorkflowTemplate template)
		{
			if (template == null)
				return null;

			return new WorkflowTemplateInfo()
			{
				Name = template.Name,
				Uri = Convert.ToInt32(template.Uri)
			};
		}
	}
}
