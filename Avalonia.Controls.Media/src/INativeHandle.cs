/*
 * Disposable wrapper that exposes a raw native pointer through Handle.
 */
using System;

internal interface INativeHandle : IDisposable
{
    unsafe void* Handle { get; }
}
