using Belrirel.Ui.Shared;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.AvaloniaControls;

/// <summary>
/// The services of one presented view (a page, window or dialog). The scope is set on the view
/// and inherited by its children, so any control finds the services of the view it sits in.
/// </summary>
public sealed class PresentationScope : IPresentationScope
{
    public static readonly AttachedProperty<IPresentationScope?> ScopeProperty =
        AvaloniaProperty.RegisterAttached<PresentationScope, Control, IPresentationScope?>("Scope", inherits: true);

    public static void SetScope(Control control, IPresentationScope? scope) => control.SetValue(ScopeProperty, scope);

    public static IPresentationScope? GetScope(Control control) => control.GetValue(ScopeProperty);

    /// <summary>Resolves a service from the scope the control sits in; throws when there is none.</summary>
    public static T FindRequiredService<T>(Control control) =>
        (GetScope(control) ?? throw new InvalidOperationException($"{control.GetType().Name} has no presentation scope."))
        .GetRequiredService<T>();

    public Control Owner { get; private set; } = null!;

    public IPresentationFactory PresentationFactory { get; private set; } = null!;

    public IServiceProvider ServiceProvider { get; private set; } = null!;

    public IServiceScope ServiceScope { get; private set; } = null!;

    public void Initialize(Control owner, IPresentationFactory factory, IServiceScope serviceScope, IServiceProvider provider)
    {
        Owner = owner;
        PresentationFactory = factory;
        ServiceScope = serviceScope;
        ServiceProvider = provider;
    }

    public T GetRequiredService<T>() => (T)ServiceProvider.GetRequiredService(typeof(T));

    public T GetOptionalService<T>() => ServiceProvider.GetService(typeof(T)) is T service ? service : default!;

    /// <summary>Disposes the service scope when the view owns one.</summary>
    public async ValueTask DisposeAsync()
    {
        switch (ServiceScope)
        {
            case IAsyncDisposable asyncDisposable:
                await asyncDisposable.DisposeAsync();
                break;
            case IDisposable disposable:
                disposable.Dispose();
                break;
        }
    }
}
