/*
 * Lets code subscribe to an IObservable with a plain lambda by wrapping it in an
 * AnonymousObserver.
 */
using Avalonia.Reactive;
using System;

namespace Belrirel.AvaloniaControls;

internal static class ObservableExtensions
{
    public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> action)
    {
        return source.Subscribe(new AnonymousObserver<T>(action));
    }
}
