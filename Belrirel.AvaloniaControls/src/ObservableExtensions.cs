using System;
using Avalonia.Reactive;

namespace Belrirel.AvaloniaControls;

/// <summary>Observes an <see cref="IObservable{T}"/> with a delegate callback.</summary>
internal static class ObservableExtensions
{
    /// <summary>
    /// Wraps the action in an AnonymousObserver. Disposing the returned handle stops delivery.
    /// </summary>
    public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> action)
        => source.Subscribe(new AnonymousObserver<T>(action));
}
