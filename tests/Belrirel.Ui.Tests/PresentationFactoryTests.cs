using System.ComponentModel;
using System.Reflection;
using Avalonia.Headless.XUnit;
using Belrirel.Ui.Features.Startup;
using Belrirel.Ui.Shared;
using Belrirel.Ui.Shared.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Tests;

public class PresentationFactoryTests
{
    [AvaloniaFact]
    public void Creates_the_registered_view_for_each_routed_view_model()
    {
        GlobalValues.IsHeadlessTesting = true;
        Belrirel.Ui.Shared.UserConfiguration.UserConfig.Settings = new Belrirel.Ui.Shared.Configs.UserSettings();
        var services = new ServiceCollection();
        ServiceRegistry.AddAppServices(services, BootstrapContext.Default);
        using var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        var factory = scope.ServiceProvider.GetRequiredService<IPresentationFactory>();
        // The generic CreateViewFor overload, closed over each view model type below by
        // reflection.
        var createViewFor = typeof(IPresentationFactory).GetMethods()
            .Single(m => m.Name == nameof(IPresentationFactory.CreateViewFor) && m.IsGenericMethod);

        // Every type in the app assembly that carries a page route and notifies property changes;
        // NotEmpty keeps the loop from passing on an empty list.
        var routes = typeof(App).Assembly.GetTypes()
            .Select(t => (ViewModel: t, Route: t.GetCustomAttribute<PageRouteAttribute>()))
            .Where(r => r.Route is not null && typeof(INotifyPropertyChanged).IsAssignableFrom(r.ViewModel))
            .ToList();

        Assert.NotEmpty(routes);
        foreach (var (viewModel, route) in routes)
            Assert.IsType(route!.ViewType, createViewFor.MakeGenericMethod(viewModel).Invoke(factory, null));
    }
}
