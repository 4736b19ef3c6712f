/*
 * Registers the settings store and its migrations with Autofac. One SettingsManager owns the
 * settings file, its backup folder and the defaults file, and resolving it requires an IFileSystem
 * registration. SettingsMigrator shares that same manager and settings path. Classes marked with
 * SettingsMigrationAttribute are found by scanning the assembly that defines
 * ISettingsMigrationRunner and are made per dependency.
 */
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using Autofac;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.SettingsMigration;

namespace PriraTor.WebApps.Web.Injection
{
    public class SettingsModule : Module
    {
        private const string SettingsFilePath = @"~/App_Data/settings.xml";
        private const string SettingsBackupPath = @"~/App_Data/Backups/Settings";
        private const string DefaultSettingsPath = @"~/App_Data/default-settings.xml";

        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(context => new SettingsManager(SettingsFilePath, SettingsBackupPath, context.Resolve<IFileSystem>(), DefaultSettingsPath)).SingleInstance();
            
            // Each resolve returns whatever Cached holds at that moment. A consumer that keeps the
            // model keeps the value it got when it was built, while later resolves see any newer
            // value.
            builder.Register(context => context.Resolve<SettingsManager>().Cached).As<SettingsModel>().InstancePerDependency();

            builder.Register(context =>
                    new SettingsMigrator(SettingsFilePath, context.Resolve<IFileSystem>(),
                        context.Resolve<IComponentContext>(), context.Resolve<SettingsManager>()))
                .As<ISettingsMigrator>().SingleInstance();

            //scans dlls for settings migrations
            builder.RegisterAssemblyTypes(Assembly.GetAssembly(typeof(ISettingsMigrationRunner)))
                .Where(y => y.CustomAttributes.Any(data => data.AttributeType == typeof(SettingsMigrationAttribute)))
                .InstancePerDependency();
        }

    }
}
