/*
 * Initialize takes the owner control, factory, service scope and provider that the properties
 * expose, and disposal is asynchronous through IAsyncDisposable. IPresentationFactory creates
 * these scopes for view models.
 */
using Avalonia.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace Belrirel.Ui.Shared;

public interface IPresentationScope : IAsyncDisposable
{
    Control Owner { get; }

    IPresentationFactory PresentationFactory { get; }

    IServiceProvider ServiceProvider { get; }

    IServiceScope ServiceScope { get; }

    void Initialize(
        Control owner,
        IPresentationFactory factory,
        IServiceScope serviceScope,
        IServiceProvider provider);

    T GetRequiredService<T>();

    T GetOptionalService<T>();
}
