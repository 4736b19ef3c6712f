// Stand-in for Autofac.Extras.Quartz (not served): the module the web app's SchedulerModule (089) registers so that
// Quartz creates its jobs through the container, with their dependencies injected. Only what that caller uses.
using System;
using Autofac;
using Quartz;
using Quartz.Spi;

namespace Autofac.Extras.Quartz
{
    public class QuartzAutofacFactoryModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AutofacJobFactory>().As<IJobFactory>().SingleInstance();
        }
    }

    /// <summary>
    /// Resolves each job of a firing trigger in a lifetime scope of its own, disposed (with what the job took from it)
    /// when the job returns; a job the container holds no registration for fails to start.
    /// </summary>
    public class AutofacJobFactory : IJobFactory
    {
        private readonly ILifetimeScope _scope;

        public AutofacJobFactory(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            var jobType = bundle.JobDetail.JobType;
            var scope = _scope.BeginLifetimeScope();
            try
            {
                var job = (IJob)scope.Resolve(jobType);
                _jobScopes.AddOrUpdate(job, scope);
                return job;
            }
            catch (Exception e)
            {
                scope.Dispose();
                throw new SchedulerException($"The job {jobType.FullName} could not be made by the container.", e);
            }
        }

        public void ReturnJob(IJob job)
        {
            if (_jobScopes.TryGetValue(job, out var scope))
            {
                _jobScopes.Remove(job);
                scope.Dispose();
            }
            else
            {
                (job as IDisposable)?.Dispose();
            }
        }

        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<IJob, ILifetimeScope> _jobScopes = new();
    }
}
