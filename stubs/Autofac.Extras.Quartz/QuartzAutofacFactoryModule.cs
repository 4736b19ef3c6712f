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

    /// <summary>Resolves each job of a firing trigger from the container; a job the container holds no registration for fails to start.</summary>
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
            try
            {
                return (IJob)_scope.Resolve(jobType);
            }
            catch (Exception e)
            {
                throw new SchedulerException($"The job {jobType.FullName} could not be made by the container.", e);
            }
        }

        public void ReturnJob(IJob job)
        {
            (job as IDisposable)?.Dispose();
        }
    }
}
