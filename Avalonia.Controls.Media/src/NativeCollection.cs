/*
 * Base for wrappers around a native array of handles. The constructor turns each handle into a
 * managed item through CreateItem, and the items are then exposed by enumeration, Count and
 * ToArray. Subclasses supply item creation and the release of the whole array. Dispose, whether
 * explicit or from the finalizer, releases that array at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Reflection.DefaultMemberAttribute("Item")]
internal abstract class NativeCollection<TItem, TNative> : INativeHandle, IDisposable, IEnumerable<TItem>, IEnumerable where TItem : class where TNative : unmanaged
{
    private readonly TItem[] items;

    private bool disposed;

    private unsafe TNative** nativeHandles;

    public int Count => items.Length;

    public unsafe TNative** NativeHandles
    {
        get
        {
            return nativeHandles;
        }
        private set
        {
            nativeHandles = value;
        }
    }

    unsafe void* INativeHandle.Handle => NativeHandles;

    protected abstract unsafe TItem CreateItem(TNative* handle);

    protected abstract unsafe void ReleaseNative(TNative** handles);

    protected unsafe NativeCollection(TNative** handles, uint count)
    {
        NativeHandles = handles;
        // A null array or a zero count gives no items, but the pointer is still kept. As a result,
        // a non-null array with a count of 0 is still released on dispose.
        if ((nint)handles == 0 || count == 0)
        {
            items = Array.Empty<TItem>();
            return;
        }
        items = new TItem[count];
        for (ulong index = 0uL; index < count; index++)
        {
            items[index] = CreateItem(handles[index]);
        }
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored items.
    /// </summary>
    public TItem[] ToArray()
    {
        return Enumerable.ToArray(items);
    }

    public IEnumerator<TItem> GetEnumerator()
    {
        return ((IEnumerable<TItem>)items).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void IDisposable.Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected unsafe virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        // Items are managed objects, so they are cleared only on explicit disposal and not from
        // the finalizer.
        if (disposing)
        {
            Array.Clear(items);
        }
        if ((nint)NativeHandles != 0)
        {
            ReleaseNative(NativeHandles);
            NativeHandles = null;
        }
        disposed = true;
    }

    ~NativeCollection()
    {
        Dispose(false);
    }
}
