/*
 * Finds the executor for a processor stage by closing the generic executor interface over the
 * stage's runtime type and resolving it from Autofac.
 */
using System;
using Autofac;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Indexing.Processing.Processing {
    [Obsolete("Replaced with Processing V2")]
    public class DefaultProcessorStageExecutorFactory : IProcessorStageExecutorFactory {
        private readonly IComponentContext _scope;
        public DefaultProcessorStageExecutorFactory(IComponentContext scope) {
            _scope = scope;
        }

        public IProcessorStageExecutor For(IProcessorStage action) {
            // An AddDeleteEventStage, for example, resolves
            // IProcessorStageExecutor<AddDeleteEventStage>. Autofac throws if that type is not
            // registered.
            return (IProcessorStageExecutor)_scope.Resolve(typeof(IProcessorStageExecutor<>).MakeGenericType(action.GetType()));
        }
    }
}
