/*
 * Builds the app's Autofac container. Build makes a fresh ContainerBuilder, passes it to the
 * virtual RegisterDependencies and then builds it, so an override's registrations and the shared
 * ones end up in one container.
 */
using Autofac;
using Monitor.MobileG5.Shared.Controls;
using Monitor.MobileG5.Shared.Services;
using Monitor.MobileG5.Shared.ViewModels;

namespace Monitor.MobileG5.Shared
{
    /// <summary>
    /// Builds the container that App resolves from; platform bootstrappers add their own
    /// registrations and then call RegisterDependencies here.
    /// </summary>
    public class Bootstrapper
    {
        public virtual void RegisterDependencies(ContainerBuilder containerBuilder)
        {
            // No lifetime is given, so under Autofac's default each Resolve of these services
            // creates a new instance.
            containerBuilder.RegisterType<MessageService>().As<IMessageService>();
            containerBuilder.RegisterType<RuntimePlatformService>().As<IRuntimePlatformService>();
            containerBuilder.RegisterType<ScriptInjector>().As<IScriptInjector>();
            containerBuilder.RegisterType<MonitorMainPageViewModel>().As<IMonitorMainPageViewModel>();
            containerBuilder.RegisterType<MonitorMainPage>();
        }

        public IContainer Build()
        {
            var containerBuilder = new ContainerBuilder();
            // Each Build call starts from a new builder, so two calls give two independent
            // containers.
            RegisterDependencies(containerBuilder);
            return containerBuilder.Build();
        }
    }
}
