/*
 * Builds views and view models and ties them into presentation scopes. A scope holds an owner
 * control, the factory, and a dependency injection service scope with its provider, set together
 * through Initialize, and resolves required or optional services from them. Being
 * IAsyncDisposable, a scope is released with DisposeAsync. Views can be created by view type, by
 * view model type, or for an existing view model instance.
 */
using Avalonia.Controls;

using Microsoft.Extensions.DependencyInjection;

using System.ComponentModel;

namespace Belrirel.Ui.Shared;

public interface IPresentationFactory
{
    TView CreateView<TView>() where TView : class;

    TViewModel CreateViewModel<TViewModel>() where TViewModel : class, INotifyPropertyChanged;

    Control CreateViewFor<TViewModel>();

    Control CreateViewFor(INotifyPropertyChanged viewModel);

    IPresentationScope ConfigurePresentationScopeFor<TViewModel>() where TViewModel : class, INotifyPropertyChanged;

    IPresentationScope CreateNewPresentationScopeFor<TViewModel>() where TViewModel : class, INotifyPropertyChanged;

    IPresentationScope CreateNewPresentationScopeWith<TViewModel>(TViewModel viewModel) where TViewModel : class, INotifyPropertyChanged;
}

public interface IPresentationScope : IAsyncDisposable
{
    Control Owner { get; }

    IPresentationFactory PresentationFactory { get; }

    IServiceProvider ServiceProvider { get; }

    IServiceScope ServiceScope { get; }

    void Initialize(Control owner, IPresentationFactory factory, IServiceScope serviceScope, IServiceProvider provider);

    T GetRequiredService<T>() where T : notnull;

    T? GetOptionalService<T>() where T : notnull;
}
