/*
 * Recycles a fixed pool of three frames between one producer and one consumer. The producer calls
 * Requester.Request to get a slot and fills the returned frame. It then disposes the returned
 * handle, which publishes the frame with a rising order stamp and keeps the list sorted by that
 * stamp. The consumer calls Cursor.Advance to take the oldest published frame not yet claimed,
 * dropping its hold on the previous one. A shared lock guards the slot flags, while Acquire and
 * Release of frame instances run outside it.
 */
using System;
using System.Collections.Generic;

#pragma warning disable CA1031 // Do not catch general exception types

internal abstract class FrameChain<TFrameType, TCodecSelector>
    where TFrameType : class
    where TCodecSelector : struct, IEquatable<TCodecSelector>
{
    private List<Frame> _frames;
    private readonly IFrameRequester _giver;
    private readonly IFrameCursor _consumer;
    protected abstract TFrameType Acquire(TCodecSelector codec);
    protected abstract void Release(TFrameType instance);

    /// <summary>
    /// inUse marks the consumer's current frame, pending marks a slot held by the producer, and
    /// claimed marks a frame the consumer has taken that has not been republished; order 0 means
    /// never published.
    /// </summary>
    private class Frame
    {
        public TFrameType? Instance;
        public TCodecSelector key;
        public long order;
        public bool inUse;
        public bool pending;
        public bool claimed;
    }

    public interface IFrameRequester : IDisposable
    {
        IDisposable Request(TCodecSelector format, out TFrameType frame);
    }

    public interface IFrameCursor : IDisposable
    {
        TFrameType? Value { get; }

        bool Advance();
    }

    private class FrameRequester : IFrameRequester
    {
        private FrameChain<TFrameType,TCodecSelector>? _owner;

        public FrameRequester(FrameChain<TFrameType,TCodecSelector> owner)
        {
            this._owner = owner;
        }

        public IDisposable Request(TCodecSelector format, out TFrameType frame)
        {
            if (_owner == null)
            {
                throw new InvalidOperationException("Frame Chain is disposed");
            }

            Frame entry;
            // Sweep queue to find a frame to update.
            lock (_owner._lock)
            {
                // Prefers a slot the consumer took and has since moved off, then the first slot
                // not currently shown; if no slot qualifies, the request throws.
                entry = _owner._frames.Find(f => f is { claimed: true, inUse: false })
                        ?? _owner._frames.Find(f => f is { inUse: false })
                        ?? throw new InvalidOperationException();

                entry.pending = true;
            }

            // The instance is rebuilt only when the slot is empty or was built for a different
            // format; otherwise the existing frame is reused as is.
            if (entry.Instance == null
                || !entry.key.Equals(format))
            {
                var allUpdatePerformed = false;
                try
                {
                    if (entry.Instance != null)
                    {
                        // Destroy old frame
                        _owner!.Release(entry.Instance);
                    }

                    // Cleared before Acquire so that, if Acquire throws, the slot never keeps a
                    // reference to an instance that was already released.
                    entry.Instance = null;
                    entry.Instance = _owner!.Acquire(format);
                    entry.key = format;
                    allUpdatePerformed = true;
                }
                finally
                {
                    // On failure the pending mark is dropped so the slot can be picked again; the
                    // exception still propagates.
                    if (!allUpdatePerformed)
                    {
                        lock (_owner._lock)
                        {
                            entry.pending = false;
                        }
                    }
                }
            }

            frame = entry.Instance;
            // Disposing the handle publishes the frame: its flags are cleared, it gets the next
            // order stamp, and the list is re-sorted oldest first. For example, on the first
            // publish _processIndex goes from 1 to 2, so the frame gets order 2 and moves behind
            // the unpublished slots with order 0.
            return Disposable.Create(() =>
            {
                if (_owner != null)
                {
                    lock (_owner._lock)
                    {
                        entry.pending = false;
                        entry.claimed = false;
                        var nextProcessOrderStamp = ++_owner._processIndex;
                        entry.order = nextProcessOrderStamp;
                        _owner._frames.Sort((l, r) => l.order
                            .CompareTo(r.order));
                    }
                }
            });
        }

        public void Dispose()
        {
            if (_owner == null)
            {
                return;
            }
            // Marks every slot the consumer is not showing as pending, so the loop below releases
            // it; the consumer's current frame is left to the cursor's own Dispose.
            lock (_owner._lock)
            {
                foreach (var frame in _owner._frames)
                {
                    if (!frame.inUse)
                    {
                        // Should your updating thread makes concession,
                        // You must give lease on it for safety.
                        frame.pending = true;
                    }
                }
            }
            foreach (var frame in _owner._frames)
            {
                if (frame is { pending: true, Instance: not null })
                {
                    _owner.Release(frame.Instance);
                    frame.Instance = null;
                }
            }

            _owner._frames.Clear();
            // Once the owner is null, every later Request throws.
            _owner = null;
        }
    }

    private class FrameCursor : IFrameCursor
    {
        private Frame? _currentFrame;
        private FrameChain<TFrameType,TCodecSelector> _owner;

        public FrameCursor(FrameChain<TFrameType,TCodecSelector> owner)
        {
            _owner = owner;
        }

        public bool Advance()
        {
            lock (_owner._lock)
            {
                // Because the list is sorted by order, this finds the oldest published frame that
                // the producer is not holding and the consumer has not already taken; unpublished
                // slots are skipped. For example, with orders [0, 2, 3] and the frame with order 2
                // already claimed, it picks the frame with order 3.
                var target = _owner._frames.Find(f => f is { claimed: false, pending: false } && f.order != 0);
                if (target == null)
                {
                    return false;
                }

                // The previous frame stays claimed but is no longer inUse, which makes it the
                // producer's first choice for reuse.
                if (_currentFrame != null)
                {
                    _currentFrame.inUse = false;
                }

                _currentFrame = target;
                target.claimed = true;
                target.inUse = true;
            }

            return true;
        }

        public void Dispose()
        {
            // Releases only the frame this cursor currently holds.
            if (_currentFrame != null
                && _currentFrame.Instance != null)
            {
                _owner.Release(_currentFrame.Instance);
                _currentFrame.Instance = null;
            }

            _currentFrame = null;
        }

        public TFrameType? Value => _currentFrame?.Instance;
    }

    private object _lock = new();

    /// <summary>
    /// Starts at 1 and is pre-incremented, so the first stamp is 2 and a published frame never
    /// carries order 0.
    /// </summary>
    private long _processIndex = 1;

    public FrameChain()
    {
        _frames = new();
        // Three slots let the producer fill one while the consumer shows another and a third
        // waits.
        for (var i=0;i < 3; i++)
        {
            _frames.Add(new Frame());
        }

        _giver = new FrameRequester(this);
        _consumer = new FrameCursor(this);
    }

    public IFrameRequester Requester => this._giver;

    public IFrameCursor Cursor => this._consumer;
}
