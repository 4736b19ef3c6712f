using System;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace PriraTor.WebApps.App.Indexing.API
{
    /// <summary>
    /// Intended to remove value providers that attempt to query form values (which will cause hangs when receiving file streams).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DisableFormValueModelBindingAttribute : Attribute, IResourceFilter
    {
        /// <summary>
        /// Runs before model binding, so form values are never read for this action and the request
        /// body stays unread for the action to consume as a stream.
        /// </summary>
        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            var factories = context.ValueProviderFactories;
            factories.RemoveType<FormValueProviderFactory>();
            factories.RemoveType<FormFileValueProviderFactory>();
            factories.RemoveType<JQueryFormValueProviderFactory>();
        }

        /// <summary>
        /// Nothing to undo after the resource runs; the interface requires this method.
        /// </summary>
        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }
    }
}
