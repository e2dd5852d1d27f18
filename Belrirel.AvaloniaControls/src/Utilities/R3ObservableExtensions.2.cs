/*
 * Turns PropertyChanged and CollectionChanged events into R3 observables that emit only the event
 * args and drop the sender.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using R3;

namespace Belrirel.AvaloniaControls.Utilities;

public static class R3ObservableExtensions
{
    public static Observable<PropertyChangedEventArgs> ObservePropertyChanged(
        this INotifyPropertyChanged source
    )
    {
        // The handler is attached to source when a subscriber arrives and detached when that
        // subscription is disposed.
        return Observable.FromEvent<PropertyChangedEventHandler, PropertyChangedEventArgs>(
            h => (_, e) => h(e),
            h => source.PropertyChanged += h,
            h => source.PropertyChanged -= h
        );
    }

    public static Observable<NotifyCollectionChangedEventArgs> ObserveCollectionChanged(
        this INotifyCollectionChanged source
    )
    {
        return Observable.FromEvent<
            NotifyCollectionChangedEventHandler,
            NotifyCollectionChangedEventArgs
        >(
            h => (_, e) => h(e),
            h => source.CollectionChanged += h,
            h => source.CollectionChanged -= h
        );
    }
}
