using System.Collections.Specialized;
using System.ComponentModel;
using R3;

namespace Belrirel.AvaloniaControls.Utilities;

/// <summary>
/// Convenience extensions that expose INotifyPropertyChanged and INotifyCollectionChanged instances as Observables.
/// </summary>
public static class R3ObservableExtensions
{
    /// <summary>
    /// Creates an observable that emits the PropertyChangedEventArgs whenever the underlying INotifyPropertyChanged instance raises the PropertyChanged event.
    /// </summary>
    /// <param name="source">The object to observe.</param>
    /// <returns>An observable stream of PropertyChangedEventArgs.</returns>
    public static Observable<PropertyChangedEventArgs> ObservePropertyChanged(
        this INotifyPropertyChanged source)
    {
        // The conversion lambda drops the sender and emits only the args. The handler is attached
        // on subscribe and detached when the subscription is disposed, so the source holds a
        // reference only while subscribed. Each subscription adds its own handler.
        return Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
            h => (_, e) => h(e),
            h => source.PropertyChanged += h,
            h => source.PropertyChanged -= h);
    }

    /// <summary>
    /// Creates an observable that emits the NotifyCollectionChangedEventArgs whenever the underlying INotifyCollectionChanged instance raises the CollectionChanged event.
    /// </summary>
    /// <param name="source">The object to observe.</param>
    /// <returns>An observable stream of NotifyCollectionChangedEventArgs.</returns>
    public static Observable<NotifyCollectionChangedEventArgs> ObserveCollectionChanged(
        this INotifyCollectionChanged source)
    {
        // Same pattern as ObservePropertyChanged: sender dropped, handler removed on dispose.
        return Observable.FromEvent<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
            h => (_, e) => h(e),
            h => source.CollectionChanged += h,
            h => source.CollectionChanged -= h);
    }
}
