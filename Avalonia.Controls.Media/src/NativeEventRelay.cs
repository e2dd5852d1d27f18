using System;
using System.Collections.Generic;

/// <summary>
/// One native event as it arrives: the event struct and its kind. The pointer is only valid while
/// the handlers run.
/// </summary>
internal unsafe class NativeEventData : EventArgs
{
    public NativeEventData(NativeVariant* nativeEvent, EventKind kind)
    {
        Event = nativeEvent;
        Kind = kind;
    }

    public NativeVariant* Event { get; }

    public EventKind Kind { get; }
}

/// <summary>
/// Attaches one callback to a native event manager for each kind asked for and raises Raised, with
/// the owner as sender, on the native thread that reports the event.
/// </summary>
internal unsafe class NativeEventRelay : IDisposable
{
    private readonly object owner;

    private readonly EventManager* nativeManager;

    /// <summary>
    /// Held in a field so the delegate outlives every registration native code keeps.
    /// </summary>
    private readonly EventCallback callback;

    private readonly List<EventKind> attached = [];

    public event EventHandler<NativeEventData>? Raised;

    public NativeEventRelay(object owner, EventManager* nativeManager)
    {
        this.owner = owner;
        this.nativeManager = nativeManager;
        callback = OnNativeEvent;
    }

    /// <summary>
    /// A kind the native manager refuses (non-zero result) is not recorded, so Dispose does not
    /// detach it.
    /// </summary>
    public void Attach(EventKind kind)
    {
        if (LibVlc.AttachEvent(nativeManager, (EventType)kind, callback, null) == 0)
        {
            attached.Add(kind);
        }
    }

    private void OnNativeEvent(NativeVariant* nativeEvent, void* userData)
    {
        Raised?.Invoke(owner, new NativeEventData(nativeEvent, (EventKind)nativeEvent->Header));
    }

    public void Dispose()
    {
        foreach (var kind in attached)
        {
            LibVlc.DetachEvent(nativeManager, (EventType)kind, callback, null);
        }
        attached.Clear();
    }
}
