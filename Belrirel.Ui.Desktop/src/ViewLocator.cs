/*
 * Maps view-model types to view factories for Avalonia data templating. AddView registers one
 * descriptor per pair in DI. ViewLocator turns all injected descriptors into a dictionary. Match
 * checks whether an object's exact runtime type is registered, and Build creates a new view for
 * it.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using CommunityToolkit.Mvvm.DependencyInjection;
using Belrirel.Ui.Desktop.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrirel.Ui.Desktop;

public class ViewLocator(IEnumerable<ViewLocator.ViewLocationDescriptor> descriptors)
    : IDataTemplate
{
    /// <summary>
    /// ToDictionary throws if two descriptors register the same view-model type.
    /// </summary>
    private readonly Dictionary<Type, Func<Control>> _viewFactories = descriptors.ToDictionary(x => x.ViewModel,
        x => x.Factory);

    public Control Build(object param)
    {
        // Lookup uses the exact runtime type, so subclasses of a registered view model do not
        // match, and an unregistered type throws KeyNotFoundException.
        return _viewFactories[param.GetType()]();
    }

    public bool Match(object? param)
    {
        return param != null && _viewFactories.ContainsKey(param.GetType());
    }

    public record ViewLocationDescriptor(Type ViewModel, Func<Control> Factory);
}

public static class ViewLocatorHelpers
{
    public static IServiceCollection AddView<TViewModel, TView>(this IServiceCollection services)
        where TViewModel : ViewModelBase
        where TView : Control, new()
    {
        // Registered as transient, so each resolution of the descriptors yields new instances, and
        // each factory call builds a new view.
        services.AddTransient(_ => new ViewLocator.ViewLocationDescriptor(typeof(TViewModel),
            static () => new TView()));
        return services;
    }
}
